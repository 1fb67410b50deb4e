/*
 * Runs an ammo purchase panel. Holding the plus or minus control changes a pending bullet count
 * and its cost every 0.1 s through InvokeRepeating, and each bullet costs the selected ListBox's
 * incrementFactor. Buying asks for confirmation, charges the cost through MainScreenManager, adds
 * the bullets to the ListBox and sends the new total to WeaponsStatus. On enable, saved ammo and
 * bought flags are copied into the list boxes, mapping saved indices to list positions with a
 * shift of 12 modulo 25. OnIncrementAmmo or OnDecrementAmmo must run before OnClickBuy, because
 * they set lBox.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoBuy : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance ran Awake last.
    /// </summary>
    public static AmmoBuy instance;

    public int totalCost;
    public int totalBullet;

    public Text totalCostTxt;
    public Text currentAmmo;
    public Text buyAmmo;

    public GameObject buyAmmoPanel;

    MainScreenManager mainScreenManager;

    public GameObject allGuns;

    ListBox lBox;

    void Start()
    {
        buyAmmo.text = totalBullet.ToString();

        mainScreenManager = FindObjectOfType<MainScreenManager>();
    }

    public void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // Saved index i is written to list position GetGunNumber(i), and ListPositionCtrl is
        // looked up again on each access.
        for (int i = 0; i < WeaponsStatus.getInstance().currentAmmo.Length; i++)
        {
            FindObjectOfType<ListPositionCtrl>().listBoxes[GetGunNumber(i)].totalBullets = WeaponsStatus.getInstance().currentAmmo[i];
            FindObjectOfType<ListPositionCtrl>().listBoxes[GetGunNumber(i)].isBuy = WeaponsStatus.getInstance().weaponsBought.Contains(i);
        }
    }

    /// <summary>
    /// Adds one bullet every 0.1 s, starting after 0.1 s, until CancelUpdateAmmo stops it.
    /// </summary>
    public void OnIncrementAmmo()
    {
        lBox = weaponActivation.instance.findDetected.GetComponent<ListBox>();
        InvokeRepeating("CallingUpdateAmmo", 0.1f, 0.1f);

    }
    void CallingUpdateAmmo()
    {
        // A step runs only while coins are strictly greater than the cost built up before this
        // step.
        if (PlayerData.instance.currentData["Coin"] > totalCost)
        {
            totalCost += lBox.incrementFactor;
            totalBullet += 1;
            totalCostTxt.text = totalCost.ToString();
            buyAmmo.text = totalBullet.ToString();

            sound.Instance.Play(0);
        }
    }
    void CallingUnUpdateAmmo()
    {
        // Stops at zero bullets, and each step takes the same incrementFactor back off the cost.
        if (totalBullet > 0)
        {
            totalCost -= lBox.incrementFactor;
            totalBullet -= 1;
            totalCostTxt.text = totalCost.ToString();
            buyAmmo.text = totalBullet.ToString();

            sound.Instance.Play(0);
        }
    }
    public void CancelUpdateAmmo()
    {
        CancelInvoke("CallingUpdateAmmo");
    }

    public void CancelUnUpdateAmmo()
    {
        CancelInvoke("CallingUnUpdateAmmo");
    }

    public void OnDecrementAmmo()
    {
        lBox = weaponActivation.instance.findDetected.GetComponent<ListBox>();

        InvokeRepeating("CallingUnUpdateAmmo", 0.1f, 0.1f);
    }

    public void OnClickBuy()
    {
        if (totalBullet > 0)
        {
            // Ammo can be bought only for a weapon the ListBox marks as bought.
            if (lBox.isBuy)
            {
                allGuns.SetActive(false);
                // OnClickYes runs only if the player picks the Buy option.
                SceneLoader.instance.ShowPopupWithTwoOption("Confirm purchase?", () => {
                    OnClickYes();
                }, "Buy", "Cancel");

                sound.Instance.Play(1);
            }

            else
            {
                PopupManagerSelection.instance.Show("Buy Weapon first", "Okay", null);
            }
        }

        else
        {
            PopupManagerSelection.instance.Show("No Ammo Updated !", "Okay", null);
        }


    }

    public void OnClickYes()
    {
        sound.Instance.Play(1);

        // Closing the panel, adding bullets and clearing the pending order all happen inside the
        // callback given to DecrementCoins.
        mainScreenManager.DecrementCoins(totalCost, () => {

            buyAmmoPanel.SetActive(false);
            lBox.totalBullets += totalBullet;

            currentAmmo.text = lBox.totalBullets.ToString();
            allGuns.SetActive(true);
            totalCost = 0;
            totalBullet = 0;
            totalCostTxt.text = string.Empty;
            buyAmmo.text = "0";

            // Converts the list position back to the saved index before storing the total.
            WeaponsStatus.getInstance().AmmoUpdated(GetGunIndex(lBox.gunNumber), lBox.totalBullets);
        });
    }


    /// <summary>
    /// Reverses GetGunNumber over 0 to 24: gun number 5 gives -7, plus 25 is 18, and
    /// GetGunNumber(18) gives 30 minus 25, which is 5.
    /// </summary>
    int GetGunIndex(int gunNumber)
    {
        int index = gunNumber - 12;

        return (index < 0) ? index += 25 : index;
    }

    /// <summary>
    /// Shifts by 12 and wraps at 25: index 0 gives 12 and index 13 gives 25, which wraps to 0.
    /// </summary>
    int GetGunNumber(int gunIndex)
    {
        int gunNumber = gunIndex + 12;

        return (gunNumber < 25) ? gunNumber : gunNumber -= 25;
    }


    /// <summary>
    /// Throws away the pending order without charging any coins.
    /// </summary>
    public void OnClickExit()
    {
        sound.Instance.Play(1);
        allGuns.SetActive(true);
        buyAmmoPanel.SetActive(false);
        totalCost = 0;
        totalBullet = 0;
        totalCostTxt.text = string.Empty;
        buyAmmo.text = "0";
    }
}
