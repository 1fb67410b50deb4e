/*
 * Weapon shop screen. Category toggles pick one of five weapon lists, scrolling picks a weapon in
 * that list, and the screen shows its stats, cost and buy or equip state. Awake maps categories
 * 0–4 to their lists and collects each toggle's outline. Switching category hides the old content
 * and shows the new, which selects item 0 through OnScrollValueChanged. That method swaps the
 * active Weapon, fills in the name and stat bars, computes currentWeaponIndex and calls SetUI,
 * which reads the shared status array of WeaponStatusManager. Buy either spends coins through
 * MainScreenManager or equips an owned weapon, and WeaponInfo is saved when the screen closes or
 * the app pauses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponScreen : UIScreen
{
    [SerializeField] private List<Weapon> handGun = null;
    [SerializeField] private List<Weapon> sMG = null;
    [SerializeField] private List<Weapon> shotGun = null;
    [SerializeField] private List<Weapon> assault = null;
    [SerializeField] private List<Weapon> heavyWeapon = null;

    [SerializeField] private List<Toggle> categories = null;
    [SerializeField] private Text weaponName = null;
    [SerializeField] private Image weaponDamage = null;
    [SerializeField] private Image weaponRange = null;
    [SerializeField] private Text weaponCost = null;

    [SerializeField] private List<GameObject> weaponCategories = null;
    [SerializeField] private List<Transform> weaponContent = null;

    [SerializeField] private float rotationSpeed = 0f;

    [SerializeField] private Image background = null;
    [SerializeField] private Sprite cleanBG = null;
    [SerializeField] private Sprite cutBG = null;

    [SerializeField] private Button buyButton = null;

    [SerializeField] private Text weaponStatus = null;
    [SerializeField] private GameObject coinIcon = null;

    [SerializeField] private MainScreenManager mainScreenManager = null;

    [SerializeField] private Animation playerAnimation = null;
    private Transform playerParent;

    private List<GameObject> outlines;
    private Dictionary<int, List<Weapon>> allWeapons;
    private int currentlyDisplayedCategory;

    private WeaponInfo weaponInfo;

    private float defaultPosition;
    private List<Transform> weapons;

    private WeaponStatusManager weaponStatusManager;

    /// <summary>
    /// Flat index across all categories, also read by WeaponClipsManager to store a clip choice per
    /// weapon.
    /// </summary>
    [HideInInspector] public int currentWeaponIndex;
    private Weapon currentWeapon;

    [HideInInspector] public string currentAnimation;
    private string equip = "EQUIP";
    private string equipped="EQUIPPED";

    private void Awake()
    {
        playerParent = playerAnimation.transform.parent;

        weaponInfo = WeaponInfo.instance;
        weaponStatusManager = WeaponStatusManager.Instance;

        allWeapons = new Dictionary<int, List<Weapon>>()
        {
            {0, handGun },
            {1, sMG },
            {2, shotGun },
            {3, assault },
            {4, heavyWeapon }
        };

        // Taken from the first category's content and reused to reset the scroll position of every
        // category.
        defaultPosition = weaponContent[currentlyDisplayedCategory].localPosition.y;

        outlines = new List<GameObject>();

        foreach (var category in categories)
        {
            // Each toggle needs a child Panel with a child Outline; outlines share their indices
            // with categories.
            outlines.Add(category.transform.Find("Panel").Find("Outline").gameObject);
        }

        InitWeapons();
    }

    private void InitWeapons()
    {
    }

    private void OnEnable()
    {
        background.sprite = cutBG;
        ShowWeapons();
    }

    private void OnDisable()
    {
        weaponInfo.Save();
        background.sprite = cleanBG;
    }

    public void OnWeaponCategoryChanged()
    {
        int index;

        // Takes the first toggle that is on; choosing the category already shown does nothing.
        for (index = 0; index < categories.Count; index++)
        {
            if (categories[index].isOn)
            {
                break;
            }
        }

        if (index != currentlyDisplayedCategory)
        {
            HideWeapons();
            currentlyDisplayedCategory = index;
            ShowWeapons();
        }
    }

    private void HideWeapons()
    {
        outlines[currentlyDisplayedCategory].SetActive(false);
        // The scroll position returns to defaultPosition before hiding, so the category opens
        // there next time.
        weaponContent[currentlyDisplayedCategory].SetLocalPositionY(defaultPosition);
        weaponCategories[currentlyDisplayedCategory].SetActive(false);
    }

    private void ShowWeapons()
    {
        outlines[currentlyDisplayedCategory].SetActive(true);
        weaponContent[currentlyDisplayedCategory].SetLocalPositionY(defaultPosition);
        weaponCategories[currentlyDisplayedCategory].SetActive(true);
        OnScrollValueChanged(0);
    }

    private void PlayAnimation(string animationClip)
    {
        // Skips the crossfade when the clip is already running, so a weapon with the same grip
        // does not restart the idle.
        if (!playerAnimation.IsPlaying(animationClip))
        {
            currentAnimation = animationClip;
            playerAnimation.CrossFade(animationClip);
        }
    }

    private void PlayOneHandedAnimation()
    {
        // Turns the player model to 120 degrees for one-handed weapons and to 170 for two-handed
        // ones.
        playerParent.SetLocalRotationY(120f);
        PlayAnimation("Idle Main");
    }

    private void PlayTwoHandedAnimation()
    {
        playerParent.SetLocalRotationY(170f);
        PlayAnimation("Idle Main Double");
    }

    public override void OnScrollValueChanged(int newValue)
    {
        if (currentWeapon != null)
        {
            // The previous weapon is reset before the next one is set up.
            currentWeapon.Reset();
        }

        currentWeapon = allWeapons[currentlyDisplayedCategory][newValue];
        // Passes both grip handlers to the weapon; Weapon.Set decides which one runs.
        currentWeapon.Set(PlayOneHandedAnimation, PlayTwoHandedAnimation);

        weaponName.text = currentWeapon.name;
        // fillAmount is clamped to 0–1, so damage and range act as fractions.
        weaponDamage.fillAmount = currentWeapon.damage;
        weaponRange.fillAmount = currentWeapon.range;

        // Five slots per category, so category 2, item 3 gives 13; indices stay unique only while
        // each category holds at most five weapons.
        currentWeaponIndex = (currentlyDisplayedCategory * 5) + newValue;

        SetUI();
    }

    private void SetUI()
    {
        // Status -1 shows the cost with buying disabled, 0 shows the cost with buying enabled, and
        // 1 hides the cost and offers EQUIP, or shows EQUIPPED for the weapon already equipped.
        // Any other value leaves the UI unchanged.
        switch (weaponStatusManager.weaponStatus[currentWeaponIndex])
        {
            case -1:
                buyButton.interactable = false;
                weaponCost.text = currentWeapon.cost;
                coinIcon.SetActive(true);
                weaponStatus.text = string.Empty;
                break;

            case 0:
                buyButton.interactable = true;
                weaponCost.text = currentWeapon.cost;
                coinIcon.SetActive(true);
                weaponStatus.text = string.Empty;
                break;

            case 1:
                if(currentWeaponIndex == weaponInfo.weapon)
                {
                    buyButton.interactable = false;
                    weaponStatus.text = equipped;
                }
                else
                {
                    buyButton.interactable = true;
                    weaponStatus.text = equip;
                }
                weaponCost.text = string.Empty;
                coinIcon.SetActive(false);
                break;
        }
    }

    private void Update()
    {
        RotateWeapons();
    }

    public void Buy()
    {
        if (weaponStatusManager.weaponStatus[currentWeaponIndex] == 0)
        {
            // The cost text is parsed as an integer coin amount. Ownership is recorded only when
            // MainScreenManager calls OnWeaponBought, and SetUI shows whatever the status is at
            // that moment.
            mainScreenManager.DecrementCoins(int.Parse(currentWeapon.cost), OnWeaponBought);
            SetUI();
        }
        else if(weaponStatusManager.weaponStatus[currentWeaponIndex] == 1 && weaponInfo.weapon != currentWeaponIndex)
        {
            // Equipping changes WeaponInfo only in memory; Save writes it in OnDisable or on
            // pause.
            weaponInfo.weapon = currentWeaponIndex;
            weaponStatus.text = equipped;
            SetUI();
        }
    }

    private void OnWeaponBought()
    {
        weaponStatusManager.BuyWeapon(currentWeaponIndex);
    }

    private void RotateWeapons()
    {
        // Nothing to spin while no weapons list is set.
        if (weapons == null)
        {
            return;
        }

        foreach (var weaponTransform in weapons)
        {
            // Turns each weapon about world up by rotationSpeed degrees per frame.
            weaponTransform.Rotate(0f, rotationSpeed, 0f, Space.World);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            weaponInfo.Save();
        }
    }
}
