/*
 * Runs a five-category weapon shop screen. Each public category handler snaps the weapon on
 * display to hidePos and tweens its own weapon to weaponPos in 0.4 seconds. It also disables its
 * own category button, shows the matching weapnsForHide object, and writes the price and stat
 * bars. Finally it tells the GunSelArrow instance which category is active by showing that
 * category's object and enabling only its arrow buttons. The weapon transforms' positions are the
 * only record of which weapon is shown, and MapScreen toggles a separate map object.
 */
using UnityEngine;
using UnityEngine.UI;

public class weaponSelection : MonoBehaviour
{
    /// <summary>
    /// Weapons are moved and compared by world position, so hidePos and weaponPos are read as world
    /// points.
    /// </summary>
    public Transform hidePos, weaponPos;
    public GameObject WEAPON1, WEAPON2, WEAPON3, WEAPON4, WEAPON5;
    public Button[] categoryButtons;

    /// <summary>
    /// weapnsForHide is read with the categoryButtons indices, so it needs at least as many
    /// elements.
    /// </summary>
    public GameObject[] weapnsForHide;    

    public Button upWeapon, downWeapon;
    public GameObject mapScr;
    public Text GunPrice;

    public Image damageBar, rangeBar;

    /// <summary>
    /// Set in Awake, so other objects can reach it from their Start.
    /// </summary>
    public static weaponSelection insweapSel;

    void Awake()
    {
        insweapSel = this;
    }

    void Start()
    {
        // Only WEAPON1 starts at the display spot, away from the hide spot where the others wait,
        // which lets goHideWeapons find it on the first category switch.
        WEAPON1.transform.position = weaponPos.transform.position;
    }
    void Update()
    {
    }

    /// <summary>
    /// Each category handler follows the same order: hide the shown weapon first, then tween the
    /// new one in, because goHideWeapons finds the shown weapon as the one not at the hide spot.
    /// </summary>
    public void weaponCategoryOne() {
        goHideWeapons();
        // The slide sets x and y only, so the weapon keeps its own z while moving in.
        iTween.MoveTo(WEAPON1.gameObject, iTween.Hash("x", weaponPos.transform.position.x, "y", weaponPos.transform.position.y, "time", 0.4f));
        // Disabling the chosen category's button keeps it from being pressed again while shown; a
        // second press would hide this same weapon and slide it back in.
        deactivateButton(0);
        // Price text and bar fills are fixed per category, and the fills use the Image range 0 to
        // 1, so 0.5 is half full.
        GunPrice.text = "$500";
        damageBar.GetComponent<Image>().fillAmount = 0.5f;
        rangeBar.GetComponent<Image>().fillAmount = 0.7f;

        // CateName is the category string handed to GunSelArrow; Category1 to Category5 match
        // handlers one to five.
        GunSelArrow.insGun.CateName = "Category1";
        GunSelArrow.insGun.Cat1_GO.SetActive(true);
        GunSelArrow.insGun.Cat2_GO.SetActive(false);
        GunSelArrow.insGun.Cat3_GO.SetActive(false);
        GunSelArrow.insGun.Cat4_GO.SetActive(false);
        GunSelArrow.insGun.Cat5_GO.SetActive(false);

        // Only the active category's up and down arrows stay interactable, so the GunSelArrow
        // buttons of hidden categories cannot be used.
        GunSelArrow.insGun.Cat1_UpButton.interactable = true;
        GunSelArrow.insGun.Cat1_DownButton.interactable = true;
        GunSelArrow.insGun.Cat2_UpButton.interactable = false;
        GunSelArrow.insGun.Cat2_DownButton.interactable = false;
        GunSelArrow.insGun.Cat3_UpButton.interactable = false;
        GunSelArrow.insGun.Cat3_DownButton.interactable = false;
        GunSelArrow.insGun.Cat4_UpButton.interactable = false;
        GunSelArrow.insGun.Cat4_DownButton.interactable = false;
        GunSelArrow.insGun.Cat5_UpButton.interactable = false;
        GunSelArrow.insGun.Cat5_DownButton.interactable = false;
    }
    
    public void weaponCategoryTwo()
    {
        goHideWeapons();
        iTween.MoveTo(WEAPON2.gameObject, iTween.Hash("x", weaponPos.transform.position.x, "y", weaponPos.transform.position.y, "time", 0.4f));
        // Index 1 matches WEAPON2's slot in categoryButtons and weapnsForHide; each handler's
        // index is one less than its weapon number.
        deactivateButton(1);
        GunPrice.text = "$1000";
        damageBar.GetComponent<Image>().fillAmount = 0.8f;
        rangeBar.GetComponent<Image>().fillAmount = 0.2f;

        GunSelArrow.insGun.CateName = "Category2";
        GunSelArrow.insGun.Cat1_GO.SetActive(false);
        GunSelArrow.insGun.Cat2_GO.SetActive(true);
        GunSelArrow.insGun.Cat3_GO.SetActive(false);
        GunSelArrow.insGun.Cat4_GO.SetActive(false);
        GunSelArrow.insGun.Cat5_GO.SetActive(false);

        // All ten arrow flags are written on each switch, so the previous category's arrows are
        // turned off without tracking which one it was.
        GunSelArrow.insGun.Cat1_UpButton.interactable = false;
        GunSelArrow.insGun.Cat1_DownButton.interactable = false;
        GunSelArrow.insGun.Cat2_UpButton.interactable = true;
        GunSelArrow.insGun.Cat2_DownButton.interactable = true;
        GunSelArrow.insGun.Cat3_UpButton.interactable = false;
        GunSelArrow.insGun.Cat3_DownButton.interactable = false;
        GunSelArrow.insGun.Cat4_UpButton.interactable = false;
        GunSelArrow.insGun.Cat4_DownButton.interactable = false;
        GunSelArrow.insGun.Cat5_UpButton.interactable = false;
        GunSelArrow.insGun.Cat5_DownButton.interactable = false;
    }
    public void weaponCategoryThree()
    {
        goHideWeapons();
        iTween.MoveTo(WEAPON3.gameObject, iTween.Hash("x", weaponPos.transform.position.x, "y", weaponPos.transform.position.y, "time", 0.4f));
        deactivateButton(2);
        GunPrice.text = "$1500";
        damageBar.GetComponent<Image>().fillAmount = 0.9f;
        rangeBar.GetComponent<Image>().fillAmount = 0.7f;

        GunSelArrow.insGun.CateName = "Category3";
        GunSelArrow.insGun.Cat1_GO.SetActive(false);
        GunSelArrow.insGun.Cat2_GO.SetActive(false);
        GunSelArrow.insGun.Cat3_GO.SetActive(true);
        GunSelArrow.insGun.Cat4_GO.SetActive(false);
        GunSelArrow.insGun.Cat5_GO.SetActive(false);

        GunSelArrow.insGun.Cat1_UpButton.interactable = false;
        GunSelArrow.insGun.Cat1_DownButton.interactable = false;
        GunSelArrow.insGun.Cat2_UpButton.interactable = false;
        GunSelArrow.insGun.Cat2_DownButton.interactable = false;
        GunSelArrow.insGun.Cat3_UpButton.interactable = true;
        GunSelArrow.insGun.Cat3_DownButton.interactable = true;
        GunSelArrow.insGun.Cat4_UpButton.interactable = false;
        GunSelArrow.insGun.Cat4_DownButton.interactable = false;
        GunSelArrow.insGun.Cat5_UpButton.interactable = false;
        GunSelArrow.insGun.Cat5_DownButton.interactable = false;
    }
    public void weaponCategoryFour()
    {
        goHideWeapons();
        iTween.MoveTo(WEAPON4.gameObject, iTween.Hash("x", weaponPos.transform.position.x, "y", weaponPos.transform.position.y, "time", 0.4f));
        deactivateButton(3);
        GunPrice.text = "$2000";
        damageBar.GetComponent<Image>().fillAmount = 0.2f;
        rangeBar.GetComponent<Image>().fillAmount = 0.6f;

        GunSelArrow.insGun.CateName = "Category4";
        GunSelArrow.insGun.Cat1_GO.SetActive(false);
        GunSelArrow.insGun.Cat2_GO.SetActive(false);
        GunSelArrow.insGun.Cat3_GO.SetActive(false);
        GunSelArrow.insGun.Cat4_GO.SetActive(true);
        GunSelArrow.insGun.Cat5_GO.SetActive(false);

        GunSelArrow.insGun.Cat1_UpButton.interactable = false;
        GunSelArrow.insGun.Cat1_DownButton.interactable = false;
        GunSelArrow.insGun.Cat2_UpButton.interactable = false;
        GunSelArrow.insGun.Cat2_DownButton.interactable = false;
        GunSelArrow.insGun.Cat3_UpButton.interactable = false;
        GunSelArrow.insGun.Cat3_DownButton.interactable = false;
        GunSelArrow.insGun.Cat4_UpButton.interactable = true;
        GunSelArrow.insGun.Cat4_DownButton.interactable = true;
        GunSelArrow.insGun.Cat5_UpButton.interactable = false;
        GunSelArrow.insGun.Cat5_DownButton.interactable = false;

    }
    public void weaponCategoryFive()
    {
        goHideWeapons();
        iTween.MoveTo(WEAPON5.gameObject, iTween.Hash("x", weaponPos.transform.position.x, "y", weaponPos.transform.position.y, "time", 0.4f));
        // With fewer than five categoryButtons, index 4 matches none, so every button stays
        // enabled and every hide object off.
        deactivateButton(4);
        GunPrice.text = "$2500";
        damageBar.GetComponent<Image>().fillAmount = 0.5f;
        rangeBar.GetComponent<Image>().fillAmount = 0.9f;

        GunSelArrow.insGun.CateName = "Category5";
        GunSelArrow.insGun.Cat1_GO.SetActive(false);
        GunSelArrow.insGun.Cat2_GO.SetActive(false);
        GunSelArrow.insGun.Cat3_GO.SetActive(false);
        GunSelArrow.insGun.Cat4_GO.SetActive(false);
        GunSelArrow.insGun.Cat5_GO.SetActive(true);

        GunSelArrow.insGun.Cat1_UpButton.interactable = false;
        GunSelArrow.insGun.Cat1_DownButton.interactable = false;
        GunSelArrow.insGun.Cat2_UpButton.interactable = false;
        GunSelArrow.insGun.Cat2_DownButton.interactable = false;
        GunSelArrow.insGun.Cat3_UpButton.interactable = false;
        GunSelArrow.insGun.Cat3_DownButton.interactable = false;
        GunSelArrow.insGun.Cat4_UpButton.interactable = false;
        GunSelArrow.insGun.Cat4_DownButton.interactable = false;
        GunSelArrow.insGun.Cat5_UpButton.interactable = true;
        GunSelArrow.insGun.Cat5_DownButton.interactable = true;

    }

    /// <summary>
    /// The shown weapon is the one not at the hide spot, whatever its depth and even while it is
    /// still sliding in (its slide is stopped). Only the first match is moved.
    /// </summary>
    void goHideWeapons()
    {
        // The stop must come first, because a move tween left running would carry a weapon back
        // toward weaponPos after it was snapped to hidePos.
        foreach (GameObject weapon in new[] { WEAPON1, WEAPON2, WEAPON3, WEAPON4, WEAPON5 }) iTween.Stop(weapon, "move");
        // Unity's Vector3 comparison allows a tiny tolerance, so a weapon only needs to sit within
        // it of hidePos to count as hidden.
        if (WEAPON1.transform.position != hidePos.transform.position)
        {
            WEAPON1.transform.position = hidePos.transform.position;
            print("hide");
        }
        else if (WEAPON2.transform.position != hidePos.transform.position)
        {
            WEAPON2.transform.position = hidePos.transform.position;
        }
        else if (WEAPON3.transform.position != hidePos.transform.position)
        {
            WEAPON3.transform.position = hidePos.transform.position;
        }
        else if (WEAPON4.transform.position != hidePos.transform.position)
        {
            WEAPON4.transform.position = hidePos.transform.position;
        }
        else if (WEAPON5.transform.position != hidePos.transform.position)
        {
            WEAPON5.transform.position = hidePos.transform.position;
        }
    }

    /// <summary>
    /// For index 2, button 2 is disabled and weapnsForHide[2] shown, while every other button is
    /// enabled and its object hidden; a negative or too-large index leaves all buttons enabled and
    /// all objects hidden.
    /// </summary>
    void deactivateButton(int index)
    {
        for (int a = 0; a < categoryButtons.Length; a++)
        {
            if (a == index)
            {
                categoryButtons[a].interactable = false;
                weapnsForHide[a].SetActive(true);
            }
            else
            {
                categoryButtons[a].interactable = true;
                weapnsForHide[a].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles on activeInHierarchy, not activeSelf: while a parent is inactive the map reads as
    /// hidden, so each call sets it active.
    /// </summary>
    public void MapScreen() {
        mapScr.SetActive(!mapScr.activeInHierarchy);
    }
}
