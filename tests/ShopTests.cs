// Issue 6: the weapon, ammo, accessory, shield and power-up shops (J9-J12) and the in-app purchases (J13).
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : World
{
    /// <summary>What the engine's EventTrigger does for a held button: pointer down and up events.</summary>
    public class HoldTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent down = new UnityEvent(), up = new UnityEvent();
        public void OnPointerDown(PointerEventData data) { down.Invoke(); }
        public void OnPointerUp(PointerEventData data) { up.Invoke(); }
    }

    // ---- scene building ------------------------------------------------------------------------

    /// <summary>An object built while inactive, then woken, as a scene loads it with its fields set.</summary>
    static GameObject Scene(string name, Action<GameObject> build)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        build(go);
        go.SetActive(true);
        return go;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static T Ui<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static Button ButtonFor(string name, UnityAction action)
    {
        Button b = Ui<Button>(name);
        b.onClick.AddListener(action);
        return b;
    }

    static Sprite NewSprite() { return Sprite.Create(new Texture2D(), new Rect(0f, 0f, 1f, 1f), Vector2.zero); }

    /// <summary>A game restart: a new world reads the prefs back from the file, with the game's statics fresh.</summary>
    static void Restart()
    {
        EngineHost.Reset("Startup");
        EngineHost.DataFolder = EngineHost.DataFolder;
        typeof(World).GetMethod("ResetGameStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }

    /// <summary>The menu's services: SceneLoader's popup, the UI camera (main camera, listener),
    /// the audio controller and the selection screen's sounds.</summary>
    static SceneLoader Menu()
    {
        GameObject cam = new GameObject("UI Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("Sound").AddComponent<sound>();
        SceneLoader loader = null;
        Scene("SceneLoader", go =>
        {
            loader = go.AddComponent<SceneLoader>();
            loader.Popup = Ui<DOTweenAnimation>("Popup", go.transform);
            loader.popupScaleAnimation = loader.Popup.gameObject.AddComponent<DOTweenAnimation>();
            loader.SingleOption = Child("Single", loader.Popup.transform);
            loader.DoubleOption = Child("Double", loader.Popup.transform);
            loader.PopupMessage = Ui<Text>("Message", loader.Popup.transform);
            loader.OkPopup = Ui<Text>("Ok", loader.Popup.transform);
            loader.CancelButtonText = Ui<Text>("Cancel", loader.Popup.transform);
            loader.OkSingleText = Ui<Text>("OkSingle", loader.Popup.transform);
            loader.Popup.gameObject.SetActive(false);
        });
        return loader;
    }

    static void Coins(int coins) { PlayerPrefs.SetInt("Coin", coins); }

    static int Purse { get { return PlayerData.instance.currentData["Coin"]; } }

    // ---- J9 weapon shop ------------------------------------------------------------------------

    class WeaponShop
    {
        public WeaponScreen screen;
        public Text name, cost, status;
        public Image damage, range, background;
        public Button buy;
        public GameObject coinIcon;
        public Toggle[] tabs = new Toggle[2];
        public GameObject[] outlines = new GameObject[2], pages = new GameObject[2];
        public Animation cow;
        public Sprite cutBG = NewSprite(), cleanBG = NewSprite();
        public List<Weapon> handGuns, smgs;
    }

    static Weapon Gun(string name, string cost, float damage, float range, bool twoHanded = false)
    {
        return new Weapon { name = name, cost = cost, damage = damage, range = range, twoHanded = twoHanded, weapon = new GameObject(name) };
    }

    /// <summary>The weapon screen of the main menu, with two categories (hand guns and SMGs) as tabs.</summary>
    static WeaponShop WeaponScreenScene()
    {
        WeaponShop s = new WeaponShop();
        MainScreenManager purse = new GameObject("MainScreenManager").AddComponent<MainScreenManager>();
        Transform cowParent = new GameObject("CowParent").transform;
        s.cow = Ui<Animation>("Cow", cowParent);
        EngineHost.AddAnimationClip(s.cow, "Idle Main", 1f, true);
        EngineHost.AddAnimationClip(s.cow, "Idle Main Double", 1f, true);
        s.handGuns = new List<Weapon> { Gun("Pistol", "300", 0.2f, 0.3f), Gun("Revolver", "800", 0.4f, 0.3f, true), Gun("Magnum", "500", 0.5f, 0.4f) };
        s.smgs = new List<Weapon> { Gun("Uzi", "1000", 0.6f, 0.5f, true) };
        Scene("WeaponScreen", go =>
        {
            s.screen = go.AddComponent<WeaponScreen>();
            ToggleGroup group = go.AddComponent<ToggleGroup>();
            List<Toggle> tabs = new List<Toggle>();
            List<GameObject> pages = new List<GameObject>();
            List<Transform> contents = new List<Transform>();
            for (int i = 0; i < 2; i++)
            {
                Toggle tab = s.tabs[i] = Ui<Toggle>("Tab" + i, go.transform);
                tab.isOn = i == 0;
                tab.group = group;
                tab.onValueChanged.AddListener(on => s.screen.OnWeaponCategoryChanged());
                s.outlines[i] = Child("Outline", Child("Panel", tab.transform).transform);
                s.outlines[i].SetActive(false);
                tabs.Add(tab);
                pages.Add(s.pages[i] = Child("Page" + i, go.transform));
                s.pages[i].SetActive(false);
                contents.Add(Child("Content", s.pages[i].transform).transform);
            }
            Set(s.screen, "handGun", s.handGuns);
            Set(s.screen, "sMG", s.smgs);
            Set(s.screen, "categories", tabs);
            Set(s.screen, "weaponCategories", pages);
            Set(s.screen, "weaponContent", contents);
            Set(s.screen, "weaponName", s.name = Ui<Text>("Name", go.transform));
            Set(s.screen, "weaponDamage", s.damage = Ui<Image>("Damage", go.transform));
            Set(s.screen, "weaponRange", s.range = Ui<Image>("Range", go.transform));
            Set(s.screen, "weaponCost", s.cost = Ui<Text>("Cost", go.transform));
            Set(s.screen, "background", s.background = Ui<Image>("Background"));
            Set(s.screen, "cleanBG", s.cleanBG);
            Set(s.screen, "cutBG", s.cutBG);
            Set(s.screen, "buyButton", s.buy = Ui<Button>("Buy", go.transform));
            s.buy.onClick.AddListener(s.screen.Buy);
            Set(s.screen, "weaponStatus", s.status = Ui<Text>("Status", go.transform));
            Set(s.screen, "coinIcon", s.coinIcon = Child("CoinIcon", go.transform));
            Set(s.screen, "mainScreenManager", purse);
            Set(s.screen, "playerAnimation", s.cow);
        });
        return s;
    }

    [Fact]
    public void WeaponScreenBuysTheWeaponUnderTheScrollerAndEquipsItAndARestartKeepsThem()
    {
        Coins(1000);
        WeaponStatusManager.Instance.UnlockWeapons(0);
        SceneLoader loader = Menu();
        WeaponShop s = WeaponScreenScene();
        EngineHost.Step(0.02f);

        Assert.Same(s.cutBG, s.background.sprite);
        Assert.True(s.outlines[0].activeSelf && s.pages[0].activeSelf && !s.pages[1].activeSelf);
        Assert.Equal("Pistol", s.name.text);
        Assert.Equal("300", s.cost.text);
        Assert.Equal(0.2f, s.damage.fillAmount);
        Assert.True(s.buy.interactable && s.coinIcon.activeSelf);
        Assert.True(s.cow.IsPlaying("Idle Main") && s.handGuns[0].weapon.activeSelf);

        // The scroller stops on the revolver: a two-handed gun, held by the cow turned to 170 degrees.
        s.screen.OnScrollValueChanged(1);
        Assert.Equal("Revolver", s.name.text);
        Assert.Equal("800", s.cost.text);
        Assert.True(s.cow.IsPlaying("Idle Main Double") && !s.handGuns[0].weapon.activeSelf && s.handGuns[1].weapon.activeSelf);
        Assert.Equal(170f, s.cow.transform.parent.localEulerAngles.y, 3);

        Assert.True(EngineHost.Click(s.buy));
        Assert.Equal(200, Purse);
        Assert.Equal(1, WeaponStatusManager.Instance.weaponStatus[1]);
        Assert.Equal("EQUIP", s.status.text);
        Assert.Equal("", s.cost.text);
        Assert.False(s.coinIcon.activeSelf);

        EngineHost.Click(s.buy);
        Assert.Equal("EQUIPPED", s.status.text);
        Assert.False(s.buy.interactable);
        Assert.Equal(1, WeaponInfo.instance.weapon);

        // 500 coins are more than the 200 left: the magnum stays unbought and a popup says so.
        s.screen.OnScrollValueChanged(2);
        EngineHost.Click(s.buy);
        Assert.Equal(200, Purse);
        Assert.Equal(0, WeaponStatusManager.Instance.weaponStatus[2]);
        Assert.True(loader.Popup.gameObject.activeSelf);
        Assert.Equal("You don't have enough coins!", loader.PopupMessage.text);
        loader.OnOkPressed();

        // The SMG tab: its weapons start at index 5, locked (-1) until the category is unlocked.
        EngineHost.Click(s.tabs[1]);
        Assert.True(s.tabs[1].isOn && !s.tabs[0].isOn);
        Assert.True(!s.outlines[0].activeSelf && s.outlines[1].activeSelf && !s.pages[0].activeSelf && s.pages[1].activeSelf);
        Assert.Equal("Uzi", s.name.text);
        Assert.Equal(5, s.screen.currentWeaponIndex);
        Assert.Equal("1000", s.cost.text);
        Assert.False(s.buy.interactable);

        s.screen.gameObject.SetActive(false);
        Assert.Same(s.cleanBG, s.background.sprite);

        Restart();
        Assert.Equal(new[] { 0, 1, 0, 0, 0, -1 }, WeaponStatusManager.Instance.weaponStatus.GetRange(0, 6));
        Assert.Equal(1, WeaponInfo.instance.weapon);
        Assert.Equal(200, Purse);
    }

    /// <summary>The gun carousel of the weapon-selection screen: n boxes in a vertical list on a canvas,
    /// box i holding gun i at 10 coins a round; the screen is landscape.</summary>
    static ListPositionCtrl Carousel(int n)
    {
        EngineHost.SetScreenSize(1920, 1080);
        Scene("weaponActivation", go => go.AddComponent<weaponActivation>().firstCase = new List<int> { 1, 2, 3, 4, 0 });
        Transform canvas = new GameObject("Canvas").transform;
        ListPositionCtrl ctrl = null;
        Scene("ListPositionCtrl", go =>
        {
            go.transform.SetParent(canvas, false);
            ctrl = go.AddComponent<ListPositionCtrl>();
            ctrl.direction = ListPositionCtrl.Direction.VERTICAL;
            ctrl.transitionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            ctrl.listBoxes = new ListBox[n];
            for (int i = 0; i < n; i++)
            {
                ListBox box = ctrl.listBoxes[i] = Ui<ListBox>("Box" + i, go.transform);
                box.listBoxID = box.gunNumber = i;
                box.incrementFactor = 10;
            }
        });
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
        return ctrl;
    }

    [Fact]
    public void CarouselMovesOneStepOnAQuickSwipeAndNotOnASlowDrag()
    {
        Menu();
        ListPositionCtrl ctrl = Carousel(5);
        Assert.Same(ctrl.listBoxes[2].gameObject, weaponActivation.instance.findDetected);
        float[] before = Array.ConvertAll(ctrl.listBoxes, b => b.transform.localPosition.y);
        Assert.Equal(before[1] - before[2], ctrl.unitPos_L.y, 3);
        Assert.True(ctrl.movementDelta > 0f);

        // A finger on the list (ButtonSelect) dragging down 40 px a frame (about 4 units): no swipe.
        ctrl.ButtonSelect();
        EngineHost.TouchDown(0, new Vector2(960f, 800f));
        EngineHost.Step(0.02f);
        for (int i = 1; i <= 5; i++)
        {
            EngineHost.TouchMove(0, new Vector2(960f, 800f - 40f * i));
            EngineHost.Step(0.02f);
        }
        Assert.Equal(before, Array.ConvertAll(ctrl.listBoxes, b => b.transform.localPosition.y));

        // A flick of 200 px in one frame moves every box down one step; the box above comes to the middle.
        EngineHost.TouchMove(0, new Vector2(960f, 400f));
        EngineHost.Step(0.02f);
        EngineHost.TouchUp(0);
        EngineHost.Advance(0.4f);
        for (int i = 0; i < 5; i++)
            Assert.Equal(before[i] - ctrl.movementDelta, ctrl.listBoxes[i].transform.localPosition.y, 3);
        Assert.Same(ctrl.listBoxes[1].gameObject, weaponActivation.instance.findDetected);

        // Another category orders the boxes anew half a second later: box 1 takes the middle place, box 4 the top.
        ctrl.firstCase();
        EngineHost.Advance(0.6f);
        Assert.Equal(0f, ctrl.listBoxes[1].transform.localPosition.y, 3);
        Assert.Equal(2f * ctrl.unitPos_L.y, ctrl.listBoxes[4].transform.localPosition.y, 3);
        Assert.Same(ctrl.listBoxes[1].gameObject, weaponActivation.instance.findDetected);
    }

    [Fact]
    public void CategoryButtonsSlideTheirGunInAndTheArrowsStepItsPriceAndBars()
    {
        Menu();
        weaponSelection sel = null;
        GunSelArrow arrows = null;
        Scene("WeaponSelection", go =>
        {
            sel = go.AddComponent<weaponSelection>();
            arrows = go.AddComponent<GunSelArrow>();
            sel.hidePos = Child("HidePos", go.transform).transform;
            sel.hidePos.position = new Vector3(-50f, 0f, 5f);
            sel.weaponPos = Child("WeaponPos", go.transform).transform;
            sel.weaponPos.position = new Vector3(10f, 2f, 5f);
            GameObject[] guns = new GameObject[5];
            UnityAction[] handlers = { sel.weaponCategoryOne, sel.weaponCategoryTwo, sel.weaponCategoryThree, sel.weaponCategoryFour, sel.weaponCategoryFive };
            sel.categoryButtons = new Button[5];
            sel.weapnsForHide = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                guns[i] = Child("Weapon" + (i + 1), go.transform);
                guns[i].transform.position = new Vector3(-50f, 0f, 5f);
                sel.categoryButtons[i] = ButtonFor("Category" + (i + 1), handlers[i]);
                sel.weapnsForHide[i] = Child("Models" + (i + 1), go.transform);
            }
            sel.WEAPON1 = guns[0]; sel.WEAPON2 = guns[1]; sel.WEAPON3 = guns[2]; sel.WEAPON4 = guns[3]; sel.WEAPON5 = guns[4];
            guns[2].AddComponent<gunRotate>().speed = 4f;
            sel.GunPrice = Ui<Text>("Price", go.transform);
            sel.damageBar = Ui<Image>("Damage", go.transform);
            sel.rangeBar = Ui<Image>("Range", go.transform);
            arrows.Cat1_UpButton = Ui<Button>("Up1"); arrows.Cat1_DownButton = Ui<Button>("Down1");
            arrows.Cat2_UpButton = Ui<Button>("Up2"); arrows.Cat2_DownButton = Ui<Button>("Down2");
            arrows.Cat3_UpButton = ButtonFor("Up3", arrows.ArrowUp); arrows.Cat3_DownButton = ButtonFor("Down3", arrows.ArrowDown);
            arrows.Cat4_UpButton = Ui<Button>("Up4"); arrows.Cat4_DownButton = Ui<Button>("Down4");
            arrows.Cat5_UpButton = Ui<Button>("Up5"); arrows.Cat5_DownButton = Ui<Button>("Down5");
            arrows.Cat1_GO = Child("Cat1", go.transform); arrows.Cat2_GO = Child("Cat2", go.transform);
            arrows.Cat3_GO = Child("Cat3", go.transform); arrows.Cat4_GO = Child("Cat4", go.transform);
            arrows.Cat5_GO = Child("Cat5", go.transform);
        });
        EngineHost.Step(0.02f);
        Assert.Equal(sel.weaponPos.position, sel.WEAPON1.transform.position);

        Assert.True(EngineHost.Click(sel.categoryButtons[2]));
        Assert.Equal("$1500", sel.GunPrice.text);
        Assert.Equal(0.9f, sel.damageBar.fillAmount);
        Assert.Equal(0.7f, sel.rangeBar.fillAmount);
        Assert.Equal(sel.hidePos.position, sel.WEAPON1.transform.position);
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(i != 2, sel.categoryButtons[i].interactable);
            Assert.Equal(i == 2, sel.weapnsForHide[i].activeSelf);
        }
        Assert.True(arrows.Cat3_GO.activeSelf && !arrows.Cat1_GO.activeSelf && arrows.Cat3_UpButton.interactable && !arrows.Cat1_UpButton.interactable);
        EngineHost.Advance(1f);
        Assert.Equal(sel.weaponPos.position, sel.WEAPON3.transform.position);
        // The shown gun turns a full turn every 4 seconds (1.02 s since it was woken).
        Assert.Equal(1.02f * 90f, sel.WEAPON3.transform.localEulerAngles.y, 1);

        // Models 1 to 5 of the category: the counter is not capped, so past 5 the last price stays
        // until enough presses bring it back into range.
        string[] prices = { "$1520", "$1540", "$1560", "$1580", "$1580" };
        float[] damage = { 0.7f, 0.8f, 0.7f, 0.5f, 0.5f };
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Click(arrows.Cat3_UpButton);
            Assert.Equal(prices[i], sel.GunPrice.text);
            Assert.Equal(damage[i], sel.damageBar.fillAmount);
        }
        EngineHost.Click(arrows.Cat3_DownButton);
        Assert.Equal("$1580", sel.GunPrice.text);
        EngineHost.Click(arrows.Cat3_DownButton);
        Assert.Equal("$1560", sel.GunPrice.text);
        Assert.Equal(0.8f, sel.rangeBar.fillAmount);
    }

    static WeaponTutorial TutorialScene()
    {
        WeaponTutorial t = null;
        Scene("WeaponTutorial", go =>
        {
            t = go.AddComponent<WeaponTutorial>();
            t.descriptionText = Ui<Text>("Description", go.transform);
            t.descriptionText.gameObject.SetActive(false);
            t.disabledButtons = new[] { Ui<Button>("Shields"), Ui<Button>("PowerUps") };
            t.finishButton = ButtonFor("Finish", t.FinishTutorial).gameObject;
            t.finishButton.SetActive(false);
            t.button = Child("Mic", go.transform);
            t.micOFF = Child("MicOff", go.transform);
            t.micOFF.SetActive(false);
            t.arrow = Child("Arrow", go.transform);
            t.buyButton = ButtonFor("Buy", () => t.StartTutorial(2)).gameObject;
            t.backButton = Ui<Button>("Back");
            t.firstBtn = Child("Step1", go.transform);
            t.secondBtn = Child("Step2", go.transform);
            t.thirdBtn = Child("Step3", go.transform);
            t.IncAmmo = Child("IncAmmo", go.transform);
            t.DcrAmmo = Child("DcrAmmo", go.transform);
            t.BuyAmmo = Child("BuyAmmo", go.transform);
            t.AmmoText = Child("AmmoText", go.transform);
        });
        return t;
    }

    [Fact]
    public void WeaponShopTutorialLeadsAPlayerWith100CoinsToTheFinishOnce()
    {
        Coins(100);
        WeaponTutorial t = TutorialScene();
        EngineHost.Step(0.02f);
        Assert.Equal("Welcome to Weapon Selection Screen", t.descriptionText.text);
        Assert.True(t.descriptionText.gameObject.activeSelf && t.micOFF.activeSelf && t.firstBtn.activeSelf);
        Assert.False(t.buyButton.activeSelf || t.arrow.activeSelf || t.IncAmmo.activeSelf || t.button.activeSelf);
        Assert.False(t.backButton.interactable || t.disabledButtons[0].interactable);

        EngineHost.Advance(3f);
        Assert.True(t.buyButton.activeSelf && t.arrow.activeSelf);
        Assert.Equal("Press On Buy Button for Buy Weapon", t.descriptionText.text);
        EngineHost.Click(t.buyButton.GetComponent<Button>());
        Assert.Equal("Now press Again to Equip the Weapon", t.descriptionText.text);
        t.StartTutorial(3);
        Assert.False(t.arrow.activeSelf);
        t.lastStep();
        EngineHost.Advance(1f);
        Assert.Equal("Press on Finish Button", t.descriptionText.text);

        Assert.True(EngineHost.Click(t.finishButton.GetComponent<Button>()));
        Assert.Equal("yes", PlayerPrefs.GetString("WeaponTutorial"));
        Assert.True(t.IncAmmo.activeSelf && t.AmmoText.activeSelf && t.button.activeSelf && t.backButton.interactable && t.disabledButtons[1].interactable);
        Assert.False(t.descriptionText.gameObject.activeSelf || t.micOFF.activeSelf || t.finishButton.activeSelf || t.firstBtn.activeSelf);

        // Once done, it is over: the next visit hides its step buttons and locks nothing.
        Restart();
        t = TutorialScene();
        EngineHost.Advance(3.1f);
        Assert.False(t.firstBtn.activeSelf || t.thirdBtn.activeSelf || t.micOFF.activeSelf);
        Assert.True(t.backButton.interactable && t.buyButton.activeSelf);
        Assert.Equal("", t.descriptionText.text);
    }

    [Fact]
    public void WeaponShopTutorialDoesNotStartBelow100Coins()
    {
        Coins(99);
        WeaponTutorial t = TutorialScene();
        EngineHost.Advance(3.1f);
        Assert.True(t.backButton.interactable && t.buyButton.activeSelf && t.IncAmmo.activeSelf && t.firstBtn.activeSelf);
        Assert.False(t.descriptionText.gameObject.activeSelf || t.micOFF.activeSelf);
        Assert.Equal("", PlayerPrefs.GetString("WeaponTutorial"));
    }

    // ---- J10 ammo shop -------------------------------------------------------------------------

    class AmmoShop
    {
        public AmmoBuy ammo;
        public ListPositionCtrl carousel;
        public SceneLoader loader;
        public PopupManagerSelection popups;
        public GameObject notice, noticePanel, gunsShown;
        public Text noticeText;
        public HoldTrigger plus, minus;
        public Button buy, ok;
    }

    /// <summary>The ammo panel over the 25-gun carousel (the middle box, box 12, holds gun 0), with the
    /// selection screen's notice popup and SceneLoader's confirmation popup.</summary>
    static AmmoShop AmmoScene()
    {
        AmmoShop s = new AmmoShop();
        s.loader = Menu();
        s.ok = ButtonFor("Ok", s.loader.OnOkPressed);
        s.ok.transform.SetParent(s.loader.Popup.transform, false);
        new GameObject("MainScreenManager").AddComponent<MainScreenManager>();
        s.carousel = Carousel(25);
        Scene("PopupManagerSelection", go =>
        {
            s.popups = go.AddComponent<PopupManagerSelection>();
            s.notice = Child("Notice", go.transform);
            GameObject frame = Child("Frame", s.notice.transform);
            for (int i = 0; i < 6; i++) Child("Part" + i, frame.transform);
            s.noticePanel = Child("Panel", frame.transform);
            s.notice.SetActive(false);
            Set(s.popups, "popup", s.notice);
            Set(s.popups, "PopUP", s.noticePanel);
            Set(s.popups, "PopUP1", Child("QuestionPanel", go.transform));
            Set(s.popups, "text", s.noticeText = Ui<Text>("Text", frame.transform));
            Set(s.popups, "okButton", Ui<Button>("Ok", frame.transform));
        });
        Scene("AmmoPanel", go =>
        {
            s.ammo = go.AddComponent<AmmoBuy>();
            s.ammo.totalCostTxt = Ui<Text>("Cost", go.transform);
            s.ammo.currentAmmo = Ui<Text>("Ammo", go.transform);
            s.ammo.buyAmmo = Ui<Text>("Rounds", go.transform);
            s.ammo.buyAmmoPanel = go;
            s.ammo.allGuns = s.gunsShown = s.carousel.gameObject;
            s.plus = Ui<HoldTrigger>("Plus", go.transform);
            s.plus.down.AddListener(s.ammo.OnIncrementAmmo);
            s.plus.up.AddListener(s.ammo.CancelUpdateAmmo);
            s.minus = Ui<HoldTrigger>("Minus", go.transform);
            s.minus.down.AddListener(s.ammo.OnDecrementAmmo);
            s.minus.up.AddListener(s.ammo.CancelUnUpdateAmmo);
            s.buy = ButtonFor("Buy", s.ammo.OnClickBuy);
            s.buy.transform.SetParent(go.transform, false);
        });
        EngineHost.Step(0.02f);
        return s;
    }

    static void Hold(HoldTrigger button, float seconds)
    {
        Assert.True(EngineHost.PointerDown(button.gameObject));
        EngineHost.Advance(seconds);
        EngineHost.PointerUp(button.gameObject);
    }

    [Fact]
    public void AmmoShopStepsRoundsWhileHeldAndChargesThemAfterConfirmation()
    {
        Coins(100);
        AmmoShop s = AmmoScene();
        ListBox gun0 = s.carousel.listBoxes[12];
        gun0.isBuy = true;
        Assert.Same(gun0.gameObject, weaponActivation.instance.findDetected);
        Assert.Equal(100, gun0.totalBullets);

        Hold(s.plus, 0.35f);
        EngineHost.Advance(0.5f);
        Assert.Equal(3, s.ammo.totalBullet);
        Assert.Equal("30", s.ammo.totalCostTxt.text);
        Hold(s.minus, 0.15f);
        Assert.Equal(2, s.ammo.totalBullet);
        Assert.Equal("2", s.ammo.buyAmmo.text);
        Assert.Equal("20", s.ammo.totalCostTxt.text);

        EngineHost.Click(s.buy);
        Assert.False(s.gunsShown.activeSelf);
        Assert.Equal("Confirm purchase?", s.loader.PopupMessage.text);
        Assert.Equal("Buy", s.loader.OkPopup.text);
        Assert.True(s.loader.DoubleOption.activeSelf);
        Assert.Equal(100, Purse);

        Assert.True(EngineHost.Click(s.ok));
        Assert.Equal(80, Purse);
        Assert.Equal(102, gun0.totalBullets);
        Assert.Equal("102", s.ammo.currentAmmo.text);
        Assert.True(s.gunsShown.activeSelf);
        Assert.False(s.ammo.gameObject.activeSelf);
        Assert.Equal(0, s.ammo.totalBullet);
        Assert.Equal(102, WeaponsStatus.getInstance().GetAmmo(0));

        Restart();
        Assert.Equal(102, WeaponsStatus.getInstance().GetAmmo(0));
        Assert.Equal(80, Purse);
    }

    [Fact]
    public void AmmoCostStopsOnceItReachesThePurseAndAnUnaffordableBuyChangesNothing()
    {
        Coins(25);
        AmmoShop s = AmmoScene();
        s.carousel.listBoxes[12].isBuy = true;

        // Steps pass while the purse is above the cost: 0, 10 and 20 pass, so the cost ends at 30.
        Hold(s.plus, 1f);
        Assert.Equal(3, s.ammo.totalBullet);
        Assert.Equal(30, s.ammo.totalCost);

        EngineHost.Click(s.buy);
        EngineHost.Click(s.ok);
        Assert.Equal(25, Purse);
        Assert.Equal(100, s.carousel.listBoxes[12].totalBullets);
        Assert.Equal(100, WeaponsStatus.getInstance().GetAmmo(0));
        Assert.Equal("You don't have enough coins!", s.loader.PopupMessage.text);
        Assert.True(s.ammo.gameObject.activeSelf);
    }

    [Fact]
    public void AmmoShopSaysSoWhenNoRoundWasAddedOrTheGunIsNotOwned()
    {
        Coins(100);
        AmmoShop s = AmmoScene();

        EngineHost.Click(s.buy);
        Assert.True(s.notice.activeSelf);
        Assert.Equal("No Ammo Updated !", s.noticeText.text);
        Transform frame = s.notice.transform.GetChild(0);
        Assert.True(frame.GetChild(5).gameObject.activeSelf && !frame.GetChild(4).gameObject.activeSelf && !frame.GetChild(3).gameObject.activeSelf);
        // The popup swells to 1.02 and settles back to 1, and stays open.
        EngineHost.Advance(2f);
        Assert.Equal(Vector3.one, s.noticePanel.transform.localScale);
        Assert.True(s.notice.activeSelf);

        // Box 12 (gun 0) is not marked owned in this scene.
        Hold(s.plus, 0.15f);
        EngineHost.Click(s.buy);
        Assert.Equal("Buy Weapon first", s.noticeText.text);
        Assert.True(s.gunsShown.activeSelf);
        Assert.Equal(100, Purse);
        Assert.False(s.loader.Popup.gameObject.activeSelf);
    }

    // ---- J11 accessory and shield shop ---------------------------------------------------------

    [Fact]
    public void AccessoryShopBuysAndEquipsTheAccessoryUnderTheScrollerAndKeepsIt()
    {
        Coins(500);
        Menu();
        WeaponShop weapons = WeaponScreenScene();
        EngineHost.Step(0.02f);
        weapons.screen.gameObject.SetActive(false);
        weapons.cow.Stop();

        Texture plain = new Texture2D(), jacketPrint = new Texture2D();
        SkinnedMeshRenderer cowSkin = Ui<SkinnedMeshRenderer>("Body", weapons.cow.transform);
        GameObject hat = Child("Hat", weapons.cow.transform), jacket = Child("Jacket", weapons.cow.transform);
        hat.SetActive(false);
        jacket.SetActive(false);
        Mesh hatMesh = new Mesh();
        List<Accessory> items = new List<Accessory>
        {
            new Accessory { name = "None", cost = "0", type = AccessoryType.None, playerTexture = plain, materials = new Material[0], scale = Vector3.one },
            new Accessory { name = "Hat", cost = "300", type = AccessoryType.Gameobject, accessory = hat, mesh = hatMesh, materials = new[] { new Material() }, eulerAngles = new Vector3(10f, 0f, 5f), scale = Vector3.one },
            new Accessory { name = "Jacket", cost = "700", type = AccessoryType.GameobjectAndTexture, accessory = jacket, playerTexture = jacketPrint, materials = new Material[0], scale = Vector3.one },
        };
        GameObject tile = EngineHost.CreatePrefab("Tile");
        Ui<Text>("Label", tile.transform);
        Child("Outline", tile.transform).SetActive(false);
        AccessoriesScreen screen = null;
        Text cost = null, status = null;
        Button buy = null;
        MeshFilter model = null;
        Transform content = null;
        Scene("AccessoriesScreen", go =>
        {
            screen = go.AddComponent<AccessoriesScreen>();
            model = Ui<MeshFilter>("Model", go.transform);
            Set(screen, "meshFilter", model);
            Set(screen, "meshRenderer", model.gameObject.AddComponent<MeshRenderer>());
            Set(screen, "accessoryTransform", model.transform);
            Set(screen, "cost", cost = Ui<Text>("Cost", go.transform));
            Set(screen, "accesory", items);
            Set(screen, "content", content = Child("Content", go.transform).transform);
            Set(screen, "accessoryPrefab", tile);
            Set(screen, "emptyAccessoryPrefab", EngineHost.CreatePrefab("Blank"));
            Set(screen, "scale", Vector3.one);
            Set(screen, "buyButton", buy = ButtonFor("Buy", screen.Buy));
            Set(screen, "accessoryStatus", status = Ui<Text>("Status", go.transform));
            Set(screen, "coinIcon", Child("CoinIcon", go.transform));
            Set(screen, "mainScreenManager", UnityEngine.Object.FindObjectOfType<MainScreenManager>());
            Set(screen, "playerRenderersParent", weapons.cow.transform);
            Set(screen, "defaultTexture", plain);
            Set(screen, "playerAnimation", weapons.cow);
            Set(screen, "weaponScreen", weapons.screen);
        });
        // A blank tile at each end of the list; the cow keeps the pose the weapon screen gave it.
        Assert.Equal(5, content.childCount);
        Assert.Equal("Hat", content.GetChild(2).GetComponentInChildren<Text>().text);
        Assert.True(weapons.cow.IsPlaying("Idle Main"));
        Assert.Equal("EQUIPPED", status.text);
        Assert.Equal("", cost.text);

        screen.OnScrollValueChanged(1);
        Assert.True(hat.activeSelf && content.GetChild(2).Find("Outline").gameObject.activeSelf);
        Assert.Same(model.mesh, hatMesh);
        Assert.Equal(10f, model.transform.localEulerAngles.x, 3);
        Assert.Equal("300", cost.text);
        EngineHost.Click(buy);
        Assert.Equal(200, Purse);
        Assert.Equal("EQUIP", status.text);
        EngineHost.Click(buy);
        Assert.Equal("EQUIPPED", status.text);
        Assert.False(buy.interactable);

        // The jacket also prints the cow; at 700 coins it is more than the purse holds.
        screen.OnScrollValueChanged(2);
        Assert.True(!hat.activeSelf && jacket.activeSelf);
        Assert.Same(jacketPrint, cowSkin.material.mainTexture);
        EngineHost.Click(buy);
        Assert.Equal(200, Purse);
        Assert.Equal(0, AccessoryStatusManager.Instance.accessoryStatus[2]);
        screen.OnScrollValueChanged(0);
        Assert.Same(plain, cowSkin.material.mainTexture);
        Assert.Equal("EQUIP", status.text);

        screen.gameObject.SetActive(false);
        Restart();
        Assert.Equal(new[] { 0, 1, 0 }, AccessoryStatusManager.Instance.accessoryStatus.GetRange(0, 3));
        Assert.Equal(1, AccessoryInfo.instance.accessory);
    }

    static ShieldManager ShieldScene()
    {
        Menu();
        new GameObject("MainScreenManager").AddComponent<MainScreenManager>();
        ListBoxControlShield list = null;
        Scene("Shields", go =>
        {
            list = go.AddComponent<ListBoxControlShield>();
            list.listBoxes = new[] { Ui<ListBoxShield>("Shield0", go.transform), Ui<ListBoxShield>("Shield1", go.transform) };
            list.listBoxes[1].armerNumber = 1;
        });
        ShieldManager shields = null;
        Scene("ShieldManager", go =>
        {
            shields = go.AddComponent<ShieldManager>();
            shields.buyText = Ui<Text>("BuyText", go.transform);
            shields.buyButton = ButtonFor("Buy", shields.equipPressing);
            shields.findDetected = list.listBoxes[0].gameObject;
        });
        EngineHost.Advance(0.2f);
        return shields;
    }

    [Fact]
    public void ShieldIsBoughtFor500CoinsThenEquippedAndBothAreKept()
    {
        Coins(700);
        ShieldManager shields = ShieldScene();
        ListBoxShield first = shields.findDetected.GetComponent<ListBoxShield>();

        EngineHost.Click(shields.buyButton);
        Assert.Equal(200, Purse);
        Assert.True(first.isBuy && !first.isEquip);
        Assert.Equal("EQUIP", shields.buyText.text);
        EngineHost.Click(shields.buyButton);
        Assert.True(first.isEquip);
        Assert.Equal("EQUIPPED", shields.buyText.text);

        // The second shield costs 500 too: with 200 coins it stays unbought.
        shields.findDetected = UnityEngine.Object.FindObjectOfType<ListBoxControlShield>().listBoxes[1].gameObject;
        EngineHost.Click(shields.buyButton);
        Assert.Equal(200, Purse);
        Assert.False(shields.findDetected.GetComponent<ListBoxShield>().isBuy);

        Restart();
        ShieldScene();
        ListBoxShield[] boxes = UnityEngine.Object.FindObjectOfType<ListBoxControlShield>().listBoxes;
        Assert.True(boxes[0].isBuy && boxes[0].isEquip && !boxes[1].isBuy);
        Assert.True(ShieldStatus.Instance.isSheildEquipped);
    }

    [Fact]
    public void JacketSlotShowsThePriceAndPictureAndMarksTheChosenJacket()
    {
        Sprite picture = NewSprite(), filled = NewSprite();
        EngineHost.RegisterResource("Jackets/Jacket3", picture);
        accessorySlot slot = null;
        Button jacket = null;
        GameObject on = null, off = null;
        Scene("JacketSlots", go =>
        {
            slot = go.AddComponent<accessorySlot>();
            slot.filledSP = filled;
            slot.recordbutton = ButtonFor("Rec", slot.OnClikRecord);
            slot.childRecord = Ui<Text>("RecText", go.transform);
            slot.JacketSprite = Ui<Image>("Jacket", go.transform);
            slot.JacketPrice = Ui<Text>("Price", go.transform);
            jacket = Ui<Button>("3", go.transform);
            jacket.gameObject.AddComponent<Image>();
            on = Child("On", jacket.transform);
            off = Child("Off", jacket.transform);
            jacket.onClick.AddListener(() => { slot.selectItemOnObj(on); slot.selectItemOffObj(off); slot.selectItemName(jacket); });
            slot.allItems = new[] { jacket };
        });
        EngineHost.Step(0.02f);
        Assert.Equal("REC", slot.childRecord.text);
        Assert.False(slot.recordbutton.interactable);

        EngineHost.Click(jacket);
        Assert.Equal("$1500", slot.JacketPrice.text);
        Assert.Same(picture, slot.JacketSprite.sprite);
        Assert.True(EngineHost.Click(slot.recordbutton));
        Assert.Equal("Recording..", slot.childRecord.text);
        Assert.False(jacket.interactable || slot.recordbutton.interactable);
        Assert.Equal(3, PlayerPrefs.GetInt("recorded"));
        EngineHost.Advance(1.1f);
        Assert.Equal("REC", slot.childRecord.text);
        Assert.True(jacket.interactable);

        // The chosen jacket shows as filled when picked again.
        off.SetActive(false);
        on.SetActive(false);
        EngineHost.Click(jacket);
        Assert.Same(filled, jacket.GetComponent<Image>().sprite);
        Assert.True(on.activeSelf && !off.activeSelf);
        Assert.False(slot.recordbutton.interactable);
    }

    // ---- J12 power-up upgrades -----------------------------------------------------------------

    /// <summary>The farm's power-up shop, with the farm HUD's coin label (UIManager, woken for its
    /// Awake only: the rest of the farm is not in this scene).</summary>
    static PowerupInventoryManager PowerupShop(out Text hudCoins)
    {
        Text coins = null;
        new GameObject("TutorialScreens").tag = "TutorialScreens";
        Scene("HUD", go =>
        {
            UIManager hud = go.AddComponent<UIManager>();
            hud.enabled = false;
            Set(hud, "coinsText", coins = Ui<Text>("Coins", go.transform));
            Set(hud, "clouds", Child("Clouds", go.transform));
            hud.iBtn = Child("i", go.transform);
            hud.BuyObjectiveButtons = new[] { Child("BuyObjectives", go.transform) };
        });
        hudCoins = coins;
        PowerupInventoryManager shop = null;
        Scene("Powerups", go =>
        {
            shop = go.AddComponent<PowerupInventoryManager>();
            shop.skateFillBar = Ui<Image>("SkateBar", go.transform);
            shop.jetSkillBar = Ui<Image>("JetBar", go.transform);
            shop.CurrentSkatePrice = Ui<Text>("SkatePrice", go.transform);
            shop.CurrentJetPrice = Ui<Text>("JetPrice", go.transform);
            shop.PopUp = Child("NotEnoughCoins", go.transform);
            shop.PopUp.SetActive(false);
            shop.SkateBoard = ButtonFor("Skate", shop.UpgradeSkate);
            shop.Jetpack = ButtonFor("Jet", shop.UpgradeJet);
        });
        EngineHost.Step(0.02f);
        return shop;
    }

    [Fact]
    public void SkateboardUpgradesCostTheirLevelsPriceUpToLevel5AndAreSaved()
    {
        Coins(110000);
        Text hudCoins;
        PowerupInventoryManager shop = PowerupShop(out hudCoins);
        Assert.Equal("10000", shop.CurrentSkatePrice.text);
        Assert.Equal(0.2f, shop.skateFillBar.fillAmount, 3);

        string[] prices = { "20000", "30000", "50000", "Max" };
        int[] purse = { 100000, 80000, 50000, 0 };
        for (int i = 0; i < 4; i++)
        {
            Assert.True(EngineHost.Click(shop.SkateBoard));
            Assert.Equal(i + 2, shop.skateLevel);
            Assert.Equal(prices[i], shop.CurrentSkatePrice.text);
            Assert.Equal(purse[i], Purse);
            Assert.Equal(purse[i].ToString(), hudCoins.text);
            Assert.Equal(purse[i], PlayerPrefs.GetInt("Coin"));
        }
        Assert.Equal(1f, shop.skateFillBar.fillAmount, 3);
        Assert.False(shop.SkateBoard.interactable);

        // No coins left for the jetpack's 10000: the popup opens and the level stays.
        EngineHost.Click(shop.Jetpack);
        Assert.True(shop.PopUp.activeSelf);
        Assert.Equal(1, shop.jetLevel);

        shop.gameObject.SetActive(false);
        Restart();
        shop = PowerupShop(out hudCoins);
        Assert.Equal(5, shop.skateLevel);
        Assert.Equal("Max", shop.CurrentSkatePrice.text);
        Assert.False(shop.SkateBoard.interactable);
        Assert.Equal("10000", shop.CurrentJetPrice.text);
    }

    [Fact]
    public void MenuPowerupLevelsCost10000EachFrom0To5AndAreSavedOnClose()
    {
        Coins(60000);
        SceneLoader loader = Menu();
        MainScreenManager purse = new GameObject("MainScreenManager").AddComponent<MainScreenManager>();
        Image skate = null, jet = null;
        Action open = () => Scene("PowerupLevels", go =>
        {
            PowerupsLevelManager m = go.AddComponent<PowerupsLevelManager>();
            Set(m, "skateboardUI", skate = Ui<Image>("Skate", go.transform));
            Set(m, "jetpackUI", jet = Ui<Image>("Jet", go.transform));
            Set(m, "mainScreenManager", purse);
        });
        open();
        PowerupsLevelManager levels = UnityEngine.Object.FindObjectOfType<PowerupsLevelManager>();
        Assert.Equal(0f, skate.fillAmount);

        for (int i = 1; i <= 6; i++)
        {
            levels.TryToUpgradeSkateboard();
            Assert.Equal(Math.Min(i, 5) / 5f, skate.fillAmount, 3);
            Assert.Equal(60000 - 10000 * Math.Min(i, 5), Purse);
        }
        levels.TryToUpgradeJetpack();
        levels.TryToUpgradeJetpack();
        Assert.Equal(0.2f, jet.fillAmount, 3);
        Assert.Equal("You don't have enough coins!", loader.PopupMessage.text);

        levels.gameObject.SetActive(false);
        Restart();
        open();
        Assert.Equal(1f, skate.fillAmount, 3);
        Assert.Equal(0.2f, jet.fillAmount, 3);
        Assert.Equal(0, Purse);
    }

    // ---- J13 in-app purchases ------------------------------------------------------------------

    /// <summary>The shop of the weapon-selection scene ("Main"): IAP buttons wired to ShopManager.</summary>
    static ShopManager CoinShop(out SceneLoader loader)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        EngineHost.Step(0.02f);
        loader = Menu();
        ShopManager shop = null;
        Scene("Shop", go =>
        {
            shop = go.AddComponent<ShopManager>();
            shop.coinsText = Ui<Text>("Coins", go.transform);
        });
        return shop;
    }

    static Button IapButton(string productId, UnityAction<Product> paid, ShopManager shop)
    {
        Button b = Ui<Button>(productId);
        IAPButton iap = b.gameObject.AddComponent<IAPButton>();
        iap.productId = productId;
        iap.onPurchaseComplete.AddListener(paid);
        iap.onPurchaseFailed.AddListener(p => shop.OnFailedPurchase());
        return b;
    }

    [Fact]
    public void CoinPackPaysOutOnlyWhenTheStoreReportsItPaid()
    {
        Coins(100);
        SceneLoader loader;
        ShopManager shop = CoinShop(out loader);
        Button pack = IapButton("coins5000", p => shop.On5000CoinsSuccess(), shop);
        EngineHost.Step(0.02f);

        Assert.True(EngineHost.Click(pack));
        Assert.Equal("Purchase failed!", loader.PopupMessage.text);
        Assert.Equal(100, Purse);
        loader.OnOkPressed();

        EngineHost.PayNextPurchase("coins5000");
        EngineHost.Click(pack);
        Assert.Equal("Successfully Purchased 5000 Coins!", loader.PopupMessage.text);
        Assert.Equal(5100, Purse);
        Assert.Equal("5100", shop.coinsText.text);
        Assert.Equal(5100, PlayerPrefs.GetInt("Coin"));
        loader.OnOkPressed();

        // One payment pays one purchase.
        EngineHost.Click(pack);
        Assert.Equal("Purchase failed!", loader.PopupMessage.text);
        Assert.Equal(5100, Purse);
    }

    [Theory]
    [InlineData(5)]
    [InlineData(12)]
    public void PaidClearObjectivesProductOpensTheGateOfThePenItNames(int penNumber)
    {
        PlayerPrefs.SetInt("PenValue", penNumber - 1);
        SceneLoader loader;
        ShopManager shop = CoinShop(out loader);
        string product = "com.prineria.objectivesclear" + penNumber;
        Button unlock = IapButton(product, shop.OnPenUnlocked, shop);
        EngineHost.Step(0.02f);

        EngineHost.Click(unlock);
        Assert.Equal("Purchase failed!", loader.PopupMessage.text);
        Assert.True(PenUnlockingManager.instance.IsPenAvailableForUnlocking);

        EngineHost.PayNextPurchase(product);
        EngineHost.Click(unlock);
        Assert.Equal(penNumber - 1, PenUnlockingManager.instance.maxUnlockedPen);
        Assert.False(PenUnlockingManager.instance.IsPenAvailableForUnlocking);
    }
}
