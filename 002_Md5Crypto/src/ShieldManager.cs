/*
 * Drives a shield shop screen. It registers itself as the static instance in Awake, restores saved
 * purchases into the shield list boxes a tenth of a second after each enable, switches which
 * shield category object is shown, and buys or equips the selected shield. activeShield sets
 * findDetected, which equipPressing reads, so a selection has to exist before the buy button is
 * pressed. ShieldCategory and the list boxes of ListBoxControlShield are read with the same index.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShieldManager : MonoBehaviour
{
    public static ShieldManager instance;

    public int findID;
    public Sprite selctedCircle;
    public Sprite unselectedCircle;
    public Image armoryStrength;
    public Text armerName;
    public Button buyButton;

    public GameObject findDetected;

    public Text cost;
    public Text buyText;
    /// <summary>
    /// Index into ShieldCategory of the object now shown; it starts at 0, so element 0 is the one
    /// hidden on the first switch.
    /// </summary>
    private int currentShield = 0;
    public List<GameObject> ShieldCategory;
    MainScreenManager mainScreenManager;

    // Start is called before the first frame update
    void Start()
    {
        mainScreenManager = FindObjectOfType<MainScreenManager>();
    }

    public void Awake()
    {
        instance = this;
    }
    public void activeShield(int index)
    {
        ShieldCategory[currentShield].SetActive(false);
        currentShield = index;
        findDetected = FindObjectOfType<ListBoxControlShield>().listBoxes[index].gameObject;
        ShieldCategory[currentShield].SetActive(true);
    }

    public void OnEnable()
    {
        // EnableObj runs 0.1 seconds later rather than inside OnEnable itself.
        Invoke("EnableObj", 0.1f);

    }

    public void EnableObj()
    {
        if (ShieldStatus.Instance.GetShieldStatus() == null)
        {
            ShieldStatus.Instance.shieldStatus = new ShieldStatus();
        }
        else
        {
            ShieldStatus.Instance.shieldStatus = ShieldStatus.Instance.GetShieldStatus();
            foreach (var item in ShieldStatus.Instance.shieldStatus.ShieldBought)
            {
                // Each saved index marks the list box at that position as bought; an index past
                // the end of listBoxes throws.
                FindObjectOfType<ListBoxControlShield>().listBoxes[item].isBuy = true;
            }
            print("status" + ShieldStatus.Instance.shieldStatus.ShieldEquipped);
            if (ShieldStatus.Instance.shieldStatus.ShieldEquipped)
            {
                // The equipped shield is kept first among the bought ones.
                FindObjectOfType<ListBoxControlShield>().listBoxes[ShieldStatus.Instance.shieldStatus.ShieldBought[0]].isEquip = ShieldStatus.Instance.shieldStatus.ShieldEquipped;
            }
        }
    }

    public void equipPressing()
    {
            ListBoxShield lBox = findDetected.GetComponent<ListBoxShield>();
            if (!lBox.isBuy)
            {
            sound.Instance.Play(3);

            // The callback passed here is the only place the box becomes bought; if it is never
            // called, the label and the saved status stay as they were.
            mainScreenManager.DecrementCoins(500, () =>
            {
                // On success condition
                lBox.isBuy = true;

                ShieldStatus.Instance.OnShieldBought(lBox.armerNumber);

                buyText.text = "EQUIP";
            });
            }

            else if (lBox.isBuy && !lBox.isEquip)
            {
            sound.Instance.Play(3);

            lBox.isEquip = true;
                buyText.text = "EQUIPPED";
                ShieldStatus.Instance.OnShieldEquipped(lBox.armerNumber);
        }
    }
}
