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

/// <summary>
/// Checks the game's shops by building each screen in code and driving it through EngineHost
/// clicks, touches, pointer events and time steps, then asserting on texts, coins, fill bars and
/// saved statuses. Scene and Fill stand in for a scene load: they wire inspector fields, then wake
/// the object. Coins are seeded in the "Coin" pref before a screen wakes and read back through
/// PlayerData, so each fact sets the purse first. Menu creates the camera, audio, purse and popup
/// that the screens look up, so it runs before them. Restart rebuilds the world from saved data, so
/// asserts after it check only what was persisted.
/// </summary>
public class ShopTests : World
{
    /// <summary>What the engine's EventTrigger does for a held button: pointer down and up events.</summary>
    public class HoldTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Two separate events let a fact attach a screen's press handler and release handler on
        /// their own, as AmmoScene does for the plus and minus buttons. Hold fires them through
        /// EngineHost.PointerDown and PointerUp.
        /// </summary>
        public UnityEvent down = new UnityEvent(), up = new UnityEvent();
        public void OnPointerDown(PointerEventData data) { down.Invoke(); }
        public void OnPointerUp(PointerEventData data) { up.Invoke(); }
    }

    // ---- scene building

    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>An object built while inactive, then woken, as a scene loads it with its fields set.</summary>
    static T Scene<T>(string name, Action<T> build) where T : Component
    {
        GameObject go = new GameObject(name);
        // The object stays inactive while the component is added and configured, so its wake-up
        // code cannot run against unset fields. Activating it once build and Fill are done wakes
        // the script with every field already in place.
        go.SetActive(false);
        T script = go.AddComponent<T>();
        build(script);
        // Fill runs after build, so references the builder set are kept and only fields still null
        // get placeholder children.
        Fill(script);
        go.SetActive(true);
        return script;
    }

    /// <summary>Links each engine part (object, transform, text, button...) the script's inspector
    /// fields still lack to an object of its own under the script's.</summary>
    static void Fill(Component script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(Fields))
        {
            Type t = f.FieldType;
            // A field is skipped when it already holds a value, when it is private without
            // SerializeField, when its type is neither a Component nor a GameObject, or when its
            // namespace does not start with UnityEngine. UnityEngine.UI types such as Text and
            // Button pass that last check. Game scripts in the global namespace fail it, so
            // references like weapon lists or other screens must be set by the builder.
            if (f.GetValue(script) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                || !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) || !(t.Namespace ?? "").StartsWith("UnityEngine")) continue;
            // The child is named after the field, so a Text field weaponName becomes a child
            // "weaponName" carrying a Text, and a fact can later find it by that name.
            GameObject part = Child(f.Name, script.transform);
            // A GameObject field gets the child itself and a Transform field gets the child's
            // transform, which cannot be added as a component. Any other component type is added
            // to the child.
            f.SetValue(script, t == typeof(GameObject) ? part : t == typeof(Transform) ? part.transform : (object)part.AddComponent(t));
        }
    }


    /// <summary>
    /// GetField returns null for a field name the type lacks, and the call then throws. The cast
    /// also throws if T does not match the field's runtime value.
    /// </summary>
    static T Get<T>(object target, string field) { return (T)target.GetType().GetField(field, Fields).GetValue(target); }

    /// <summary>
    /// With no parent, the new object sits at the scene root.
    /// </summary>
    static T Ui<T>(string name, Transform parent = null) where T : Component { return Child(name, parent).AddComponent<T>(); }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // Passing false for worldPositionStays keeps the child's local position at zero, so under
        // a parent at the origin the child's world position is also the origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The button sits at the scene root and runs the given action on each click.
    /// </summary>
    static Button ButtonFor(string name, UnityAction action)
    {
        Button b = Ui<Button>(name);
        b.onClick.AddListener(action);
        return b;
    }

    /// <summary>A game restart: a new world reads the prefs back from the file, with the game's statics fresh.</summary>
    static void Restart()
    {
        // Checking for exceptions first makes a fact fail on errors logged by engine code during
        // the run, not only on its own asserts.
        Assert.Empty(EngineHost.Exceptions);
        EngineHost.Reset("Startup");
        EngineHost.DataFolder = EngineHost.DataFolder;
        // ResetGameStatics is a private static method on World, found by reflection and invoked
        // with no instance and no arguments.
        typeof(World).GetMethod("ResetGameStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }

    /// <summary>The menu's services: UI camera, audio, sounds, coin purse and SceneLoader's popup.</summary>
    static SceneLoader Menu()
    {
        GameObject cam = new GameObject("UI Camera");
        // The MainCamera tag is what Camera.main looks up.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        // AudioController, sound and MainScreenManager are created first as plain root objects.
        // MainScreenManager is the purse that Purse finds and the screens are handed.
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("Sound").AddComponent<sound>();
        new GameObject("MainScreenManager").AddComponent<MainScreenManager>();
        return Scene<SceneLoader>("SceneLoader", l =>
        {
            // The popup is a child DOTweenAnimation with a second DOTweenAnimation on the same
            // object serving as its scale animation. It starts hidden so a fact can see a screen
            // open it, for example with the not-enough-coins message.
            l.Popup = Ui<DOTweenAnimation>("Popup", l.transform);
            l.popupScaleAnimation = l.Popup.gameObject.AddComponent<DOTweenAnimation>();
            l.Popup.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// This is null until Menu has created the MainScreenManager.
    /// </summary>
    static MainScreenManager Purse { get { return UnityEngine.Object.FindObjectOfType<MainScreenManager>(); } }

    /// <summary>
    /// Only code that reads the pref after the write sees it, so this is called before the screens
    /// are built.
    /// </summary>
    static void Coins(int coins) { PlayerPrefs.SetInt("Coin", coins); }

    /// <summary>
    /// This reads PlayerData's live data rather than the pref, so it reflects purchases whether or
    /// not they have been saved yet.
    /// </summary>
    static int Coins() { return PlayerData.instance.currentData["Coin"]; }

    // ---- J9 weapon shop

    static Weapon Gun(string name, string cost, bool twoHanded = false)
    {
        // Cost stays a string, as Weapon holds it. Each gun owns its own model object, which the
        // screen shows while that gun is selected.
        return new Weapon { name = name, cost = cost, damage = 0.5f, range = 0.5f, twoHanded = twoHanded, weapon = new GameObject(name) };
    }

    /// <summary>The main menu's weapon screen, two categories (hand guns, SMGs) as tabs, and the cow.</summary>
    static WeaponScreen WeaponScreenScene()
    {
        // The cow sits under a parent object because the screen turns that parent, to 170 degrees
        // for a two-handed gun. The two looping idle clips are the one-handed and two-handed
        // poses.
        Animation cow = Ui<Animation>("Cow", new GameObject("CowParent").transform);
        EngineHost.AddAnimationClip(cow, "Idle Main", 1f, true);
        EngineHost.AddAnimationClip(cow, "Idle Main Double", 1f, true);
        return Scene<WeaponScreen>("WeaponScreen", screen =>
        {
            ToggleGroup group = screen.gameObject.AddComponent<ToggleGroup>();
            // Tab i, page i and content i are appended in the same order, so the screen's three
            // lists stay index-aligned. Only tab 0 starts on, every page starts hidden, and each
            // tab's Outline under its Panel starts inactive.
            for (int i = 0; i < 2; i++)
            {
                Toggle tab = Ui<Toggle>("Tab" + i, screen.transform);
                tab.isOn = i == 0;
                tab.group = group;
                // Every value change of a tab, on or off, calls the screen's category handler.
                tab.onValueChanged.AddListener(on => screen.OnWeaponCategoryChanged());
                Child("Outline", Child("Panel", tab.transform).transform).SetActive(false);
                GameObject page = Child("Page" + i, screen.transform);
                page.SetActive(false);
                Get<List<Toggle>>(screen, "categories").Add(tab);
                Get<List<GameObject>>(screen, "weaponCategories").Add(page);
                Get<List<Transform>>(screen, "weaponContent").Add(Child("Content", page.transform).transform);
            }
            // There are three hand guns at 300, 800 and 500 coins, of which only the revolver is
            // two-handed, and one two-handed SMG at 1000.
            Set(screen, "handGun", new List<Weapon> { Gun("Pistol", "300"), Gun("Revolver", "800", true), Gun("Magnum", "500") });
            Set(screen, "sMG", new List<Weapon> { Gun("Uzi", "1000", true) });
            Set(screen, "playerAnimation", cow);
            Set(screen, "mainScreenManager", Purse);
            // Fill comes after the Set calls so it keeps those references and only adds the
            // remaining texts and the buy button, which is wired on the next line.
            Fill(screen);
            Get<Button>(screen, "buyButton").onClick.AddListener(screen.Buy);
        });
    }

    [Fact]
    public void WeaponScreenBuysTheWeaponUnderTheScrollerAndEquipsItAndARestartKeepsThem()
    {
        // Category 0 is unlocked before the screen wakes. The SMG category stays locked, which the
        // final status list shows as -1 at index 5.
        Coins(1000);
        WeaponStatusManager.Instance.UnlockWeapons(0);
        SceneLoader loader = Menu();
        WeaponScreen screen = WeaponScreenScene();
        Text name = Get<Text>(screen, "weaponName"), cost = Get<Text>(screen, "weaponCost"), status = Get<Text>(screen, "weaponStatus");
        Button buy = Get<Button>(screen, "buyButton");
        Animation cow = Get<Animation>(screen, "playerAnimation");
        // One frame lets the screen show the first hand gun with its price and the one-handed
        // idle.
        EngineHost.Step(0.02f);
        Assert.Equal("Pistol", name.text);
        Assert.Equal("300", cost.text);
        Assert.True(buy.interactable && cow.IsPlaying("Idle Main"));

        // The scroller stops on the revolver: two-handed, held by the cow turned to 170 degrees.
        screen.OnScrollValueChanged(1);
        Assert.Equal("800", cost.text);
        Assert.True(cow.IsPlaying("Idle Main Double") && Get<List<Weapon>>(screen, "handGun")[1].weapon.activeSelf);
        Assert.Equal(170f, cow.transform.parent.localEulerAngles.y, 3);
        // Buying the revolver leaves 1000 - 800 = 200 coins, and the status switches to EQUIP.
        Assert.True(EngineHost.Click(buy));
        Assert.Equal(200, Coins());
        Assert.Equal("EQUIP", status.text);
        // A second click on the same button equips the owned gun, after which the button is
        // disabled.
        EngineHost.Click(buy);
        Assert.Equal("EQUIPPED", status.text);
        Assert.False(buy.interactable);

        // 500 coins are more than the 200 left: the magnum stays unbought and a popup says so.
        screen.OnScrollValueChanged(2);
        EngineHost.Click(buy);
        Assert.Equal(200, Coins());
        Assert.Equal("You don't have enough coins!", loader.PopupMessage.text);

        // The SMG tab: its weapons start at index 5, not available (-1) while the category is locked.
        EngineHost.Click(Get<List<Toggle>>(screen, "categories")[1]);
        Assert.True(screen.transform.Find("Page1").gameObject.activeSelf && !screen.transform.Find("Page0").gameObject.activeSelf);
        Assert.Equal("Uzi", name.text);
        Assert.False(buy.interactable);

        // The screen is closed before the restart, as when a player leaves the menu.
        screen.gameObject.SetActive(false);
        Restart();
        // Per weapon index: the pistol stays 0, the bought revolver is 1, the magnum and indices 3
        // and 4 are 0, and the Uzi at index 5 is still -1. The equipped weapon is index 1, the
        // revolver.
        Assert.Equal(new[] { 0, 1, 0, 0, 0, -1 }, WeaponStatusManager.Instance.weaponStatus.GetRange(0, 6));
        Assert.Equal(1, WeaponInfo.instance.weapon);
        Assert.Equal(200, Coins());
    }

    /// <summary>The gun carousel: n boxes in a vertical list, box i holding gun i at 10 coins a round.</summary>
    static ListPositionCtrl Carousel(int n)
    {
        // The 1920 by 1080 screen puts x 960 at its horizontal centre, where the swipe fact
        // touches.
        EngineHost.SetScreenSize(1920, 1080);
        // weaponActivation is woken with firstCase preset before the carousel is built.
        Scene<weaponActivation>("weaponActivation", a => a.firstCase = new List<int> { 1, 2, 3, 4, 0 });
        ListPositionCtrl ctrl = Scene<ListPositionCtrl>("ListPositionCtrl", c =>
        {
            c.transform.SetParent(new GameObject("Canvas").transform, false);
            // A linear curve makes box positions move in proportion to elapsed transition time.
            c.transitionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            c.listBoxes = new ListBox[n];
            for (int i = 0; i < n; i++)
            {
                ListBox box = c.listBoxes[i] = Ui<ListBox>("Box" + i, c.transform);
                // Each box's ID and gun number equal its index. An increment factor of 10 makes
                // each round cost 10 coins, as the ammo facts check: 3 rounds cost 30.
                box.listBoxID = box.gunNumber = i;
                box.incrementFactor = 10;
            }
        });
        // Advancing 0.04 s lets the boxes reach their starting positions before a fact reads them.
        EngineHost.Advance(0.04f);
        return ctrl;
    }

    [Fact]
    public void CarouselMovesOneStepOnAQuickSwipeAndNotOnASlowDrag()
    {
        Menu();
        ListPositionCtrl ctrl = Carousel(5);
        Func<float[]> heights = () => Array.ConvertAll(ctrl.listBoxes, b => b.transform.localPosition.y);
        float[] before = heights();
        // At the start, the middle of the five boxes, box 2, is the detected one.
        Assert.Same(ctrl.listBoxes[2].gameObject, weaponActivation.instance.findDetected);
        // The unit position's height equals the gap between neighbouring boxes 1 and 2.
        Assert.Equal(before[1] - before[2], ctrl.unitPos_L.y, 3);

        // A finger on the list (ButtonSelect) dragging down 40 px a frame (about 4 units): no swipe.
        ctrl.ButtonSelect();
        EngineHost.TouchDown(0, new Vector2(960f, 800f));
        EngineHost.Step(0.02f);
        for (int i = 1; i <= 5; i++)
        {
            EngineHost.TouchMove(0, new Vector2(960f, 800f - 40f * i));
            EngineHost.Step(0.02f);
        }
        // Five moves of 40 px each leave every box height exactly as it was.
        Assert.Equal(before, heights());

        // A flick of 200 px in a frame moves every box down one step; the box above comes to the middle.
        EngineHost.TouchMove(0, new Vector2(960f, 400f));
        EngineHost.Step(0.02f);
        EngineHost.TouchUp(0);
        // Advancing 0.4 s after release lets the linear transition finish before heights are read.
        EngineHost.Advance(0.4f);
        // Every box ends one movementDelta lower than before the flick.
        for (int i = 0; i < 5; i++) Assert.Equal(before[i] - ctrl.movementDelta, heights()[i], 3);
        Assert.Same(ctrl.listBoxes[1].gameObject, weaponActivation.instance.findDetected);

        // Another category orders the boxes anew half a second later: box 1 in the middle, box 4 on top.
        ctrl.firstCase();
        EngineHost.Advance(0.6f);
        // Box 1 sits at height 0, the middle, and box 4 sits two unit steps above it.
        Assert.Equal(0f, heights()[1], 3);
        Assert.Equal(2f * ctrl.unitPos_L.y, heights()[4], 3);
    }

    [Fact]
    public void CategoryButtonsSlideTheirGunInAndTheArrowsStepItsPriceAndBars()
    {
        Menu();
        GunSelArrow arrows = null;
        weaponSelection sel = Scene<weaponSelection>("WeaponSelection", s =>
        {
            // The arrows live on the same object as the selection. Fill runs on them first because
            // the Cat3 up and down buttons it creates are needed before their listeners can be
            // added.
            arrows = s.gameObject.AddComponent<GunSelArrow>();
            Fill(arrows);
            arrows.Cat3_UpButton.onClick.AddListener(arrows.ArrowUp);
            arrows.Cat3_DownButton.onClick.AddListener(arrows.ArrowDown);
            Fill(s);
            // Fill leaves hidePos at the origin, so weaponPos is moved to (10, 2, 0) to tell the
            // shown position apart from the hidden one.
            s.weaponPos.position = new Vector3(10f, 2f, 0f);
            // The five category handlers, in order, each get their own button and their own model
            // group.
            UnityAction[] handlers = { s.weaponCategoryOne, s.weaponCategoryTwo, s.weaponCategoryThree, s.weaponCategoryFour, s.weaponCategoryFive };
            s.categoryButtons = Array.ConvertAll(handlers, h => ButtonFor("Category", h));
            s.weapnsForHide = Array.ConvertAll(handlers, h => Child("Models", s.transform));
            // At speed 4 the gun is expected to turn 90 degrees a second. After 1.02 s (one 0.02 s
            // step plus 1 s) that is 91.8 degrees.
            s.WEAPON3.AddComponent<gunRotate>().speed = 4f;
        });
        EngineHost.Step(0.02f);

        Assert.True(EngineHost.Click(sel.categoryButtons[2]));
        // Category three shows $1500 with a range bar of 0.7 and sends WEAPON1 to the hide
        // position.
        Assert.Equal("$1500", sel.GunPrice.text);
        Assert.Equal(0.7f, sel.rangeBar.fillAmount);
        Assert.Equal(sel.hidePos.position, sel.WEAPON1.transform.position);
        // For every other category, the button stays clickable and its model group is hidden. For
        // category three, its button is disabled or its models are shown.
        for (int i = 0; i < 5; i++) Assert.Equal(i != 2, sel.categoryButtons[i].interactable && !sel.weapnsForHide[i].activeSelf);
        // Only the Cat3 arrow group is shown, and only its up button is clickable.
        Assert.True(arrows.Cat3_GO.activeSelf && !arrows.Cat1_GO.activeSelf && arrows.Cat3_UpButton.interactable && !arrows.Cat1_UpButton.interactable);
        EngineHost.Advance(1f);
        Assert.Equal(sel.weaponPos.position, sel.WEAPON3.transform.position);
        // The shown gun turns a full turn every 4 seconds (1.02 s since it was woken).
        Assert.Equal(1.02f * 90f, sel.WEAPON3.transform.localEulerAngles.y, 1);

        // Models 1 to 5 of the category: the counter is not capped, so past 5 the last price stays
        // until enough presses bring it back into range.
        string[] prices = { "$1520", "$1540", "$1560", "$1580", "$1580", "$1580", "$1560" };
        // Five up presses then two down presses: the damage bar follows the same counter as the
        // price, staying at 0.5 while the price stays at $1580.
        float[] damage = { 0.7f, 0.8f, 0.7f, 0.5f, 0.5f, 0.5f, 0.7f };
        for (int i = 0; i < prices.Length; i++)
        {
            EngineHost.Click(i < 5 ? arrows.Cat3_UpButton : arrows.Cat3_DownButton);
            Assert.Equal(prices[i], sel.GunPrice.text);
            Assert.Equal(damage[i], sel.damageBar.fillAmount);
        }

        // A category chosen while the last gun still slides in sends that gun back into hiding.
        Assert.True(EngineHost.Click(sel.categoryButtons[3]));
        EngineHost.Step(0.02f);
        Assert.True(EngineHost.Click(sel.categoryButtons[4]));
        EngineHost.Advance(1f);
        // WEAPON4 has been sent back to hide, and WEAPON5 has finished sliding into the shown
        // position.
        Assert.Equal(sel.hidePos.position, sel.WEAPON4.transform.position);
        Assert.Equal(sel.weaponPos.position, sel.WEAPON5.transform.position);
    }

    static WeaponTutorial TutorialScene()
    {
        return Scene<WeaponTutorial>("WeaponTutorial", t =>
        {
            // The Shields and PowerUps buttons are the ones the tutorial locks while it runs.
            t.disabledButtons = new[] { Ui<Button>("Shields"), Ui<Button>("PowerUps") };
            Fill(t);
            // Fill creates the finish and buy buttons as bare objects, so Button components are
            // added here. The buy button starts the tutorial at step 2.
            t.finishButton.AddComponent<Button>().onClick.AddListener(t.FinishTutorial);
            t.buyButton.AddComponent<Button>().onClick.AddListener(() => t.StartTutorial(2));
            // The description, the finish button and micOFF start hidden, so their showing proves
            // the tutorial opened them.
            foreach (GameObject hidden in new[] { t.descriptionText.gameObject, t.finishButton, t.micOFF }) hidden.SetActive(false);
        });
    }

    [Fact]
    public void WeaponShopTutorialLeadsAPlayerWith100CoinsToTheFinishOnce()
    {
        // 100 coins is the least that starts the tutorial; the 99-coin fact leaves it off.
        Coins(100);
        WeaponTutorial t = TutorialScene();
        EngineHost.Step(0.02f);
        Assert.Equal("Welcome to Weapon Selection Screen", t.descriptionText.text);
        Assert.True(t.micOFF.activeSelf && t.firstBtn.activeSelf);
        // On the first step, buy and ammo are hidden and the back and locked buttons are disabled.
        Assert.False(t.buyButton.activeSelf || t.IncAmmo.activeSelf || t.backButton.interactable || t.disabledButtons[0].interactable);

        // After 3 s the tutorial moves on to the buy prompt with its arrow.
        EngineHost.Advance(3f);
        Assert.True(t.buyButton.activeSelf && t.arrow.activeSelf);
        Assert.Equal("Press On Buy Button for Buy Weapon", t.descriptionText.text);
        EngineHost.Click(t.buyButton.GetComponent<Button>());
        Assert.Equal("Now press Again to Equip the Weapon", t.descriptionText.text);
        // lastStep is called directly, and a second later it asks for the finish button.
        t.lastStep();
        EngineHost.Advance(1f);
        Assert.Equal("Press on Finish Button", t.descriptionText.text);

        Assert.True(EngineHost.Click(t.finishButton.GetComponent<Button>()));
        // Finishing saves "yes" under the WeaponTutorial pref and releases every lock.
        Assert.Equal("yes", PlayerPrefs.GetString("WeaponTutorial"));
        Assert.True(t.IncAmmo.activeSelf && t.backButton.interactable && t.disabledButtons[1].interactable);
        Assert.False(t.descriptionText.gameObject.activeSelf || t.micOFF.activeSelf || t.finishButton.activeSelf || t.firstBtn.activeSelf);

        // Once done, the next visit locks nothing.
        Restart();
        t = TutorialScene();
        // After the restart the saved "yes" is read back, so after 3.1 s nothing is locked and
        // micOFF stays hidden.
        EngineHost.Advance(3.1f);
        Assert.True(t.backButton.interactable && t.buyButton.activeSelf && !t.micOFF.activeSelf);
    }

    [Fact]
    public void WeaponShopTutorialDoesNotStartBelow100Coins()
    {
        Coins(99);
        WeaponTutorial t = TutorialScene();
        EngineHost.Advance(3.1f);
        // Below 100 coins the screen is left unlocked, with buy and ammo shown.
        Assert.True(t.backButton.interactable && t.buyButton.activeSelf && t.IncAmmo.activeSelf && !t.micOFF.activeSelf);
    }

    // ---- J10 ammo shop

    /// <summary>The ammo panel over the 25-gun carousel (the middle box, box 12, holds gun 0), with the
    /// selection screen's notice popup and SceneLoader's confirmation popup (and its OK button).</summary>
    static (AmmoBuy, HoldTrigger, HoldTrigger, Button, Button) AmmoScene()
    {
        SceneLoader loader = Menu();
        // The OK button sits under SceneLoader's popup, so it is shown and hidden with it.
        Button ok = ButtonFor("Ok", loader.OnOkPressed);
        ok.transform.SetParent(loader.Popup.transform, false);
        // With 25 boxes the middle one is box 12, which is the detected box when the panel opens.
        ListPositionCtrl carousel = Carousel(25);
        Scene<PopupManagerSelection>("PopupManagerSelection", p =>
        {
            Fill(p);
            // A frame with six parts is built under the notice popup, which then starts hidden.
            GameObject frame = Child("Frame", Get<GameObject>(p, "popup").transform);
            for (int i = 0; i < 6; i++) Child("Part" + i, frame.transform);
            Get<GameObject>(p, "popup").SetActive(false);
        });
        HoldTrigger plus = null, minus = null;
        AmmoBuy ammo = Scene<AmmoBuy>("AmmoPanel", a =>
        {
            // The panel is its own buyAmmoPanel. The carousel is what the panel hides while a
            // purchase waits for confirmation.
            a.buyAmmoPanel = a.gameObject;
            a.allGuns = carousel.gameObject;
            plus = Ui<HoldTrigger>("Plus", a.transform);
            plus.down.AddListener(a.OnIncrementAmmo);
            plus.up.AddListener(a.CancelUpdateAmmo);
            minus = Ui<HoldTrigger>("Minus", a.transform);
            minus.down.AddListener(a.OnDecrementAmmo);
            minus.up.AddListener(a.CancelUnUpdateAmmo);
        });
        EngineHost.Step(0.02f);
        // The Buy button is created after the first frame and calls OnClickBuy.
        return (ammo, plus, minus, ButtonFor("Buy", ammo.OnClickBuy), ok);
    }

    static void Hold(HoldTrigger button, float seconds)
    {
        // The pointer is held down for the given time, so the screen's repeat on hold is counted
        // against that span.
        Assert.True(EngineHost.PointerDown(button.gameObject));
        EngineHost.Advance(seconds);
        EngineHost.PointerUp(button.gameObject);
    }

    /// <summary>
    /// Index 12 is the middle box of the 25.
    /// </summary>
    static ListBox Gun0(AmmoBuy ammo) { return ammo.allGuns.GetComponent<ListPositionCtrl>().listBoxes[12]; }

    [Fact]
    public void AmmoShopStepsRoundsWhileHeldAndChargesThemAfterConfirmation()
    {
        Coins(100);
        var (ammo, plus, minus, buy, ok) = AmmoScene();
        Assert.Same(Gun0(ammo).gameObject, weaponActivation.instance.findDetected);
        // The detected box starts with 100 bullets.
        Assert.Equal(100, Gun0(ammo).totalBullets);

        Hold(plus, 0.35f);
        // After a 0.35 s hold, another 0.5 s passes with no further steps, showing that the
        // release stopped the counting at 3 rounds, or 30 coins.
        EngineHost.Advance(0.5f);
        Assert.Equal("3", ammo.buyAmmo.text);
        Assert.Equal("30", ammo.totalCostTxt.text);
        // A 0.15 s hold on minus removes one round: 2 rounds, 20 coins.
        Hold(minus, 0.15f);
        Assert.Equal("2", ammo.buyAmmo.text);
        Assert.Equal("20", ammo.totalCostTxt.text);

        EngineHost.Click(buy);
        // Buy only asks for confirmation: the carousel hides and no coins move yet.
        Assert.False(ammo.allGuns.activeSelf);
        Assert.Equal("Confirm purchase?", SceneLoader.instance.PopupMessage.text);
        Assert.Equal("Buy", SceneLoader.instance.OkPopup.text);
        Assert.Equal(100, Coins());

        Assert.True(EngineHost.Click(ok));
        // OK charges the 20 coins, leaving 80, and adds the 2 rounds to 100 for 102. The panel
        // then closes, the carousel returns and the counter resets.
        Assert.Equal(80, Coins());
        Assert.Equal("102", ammo.currentAmmo.text);
        Assert.True(ammo.allGuns.activeSelf && !ammo.gameObject.activeSelf);
        Assert.Equal("0", ammo.buyAmmo.text);
        Restart();
        // 102 rounds and 80 coins are read back after the restart.
        Assert.Equal(102, WeaponsStatus.getInstance().GetAmmo(0));
        Assert.Equal(80, Coins());
    }

    [Fact]
    public void AmmoShopRefusesNoRoundsAGunNotOwnedAndACostAboveThePurse()
    {
        Coins(25);
        // Only gun 3 is owned, so the detected gun cannot take rounds yet.
        WeaponsStatus.getInstance().weaponsBought = new List<int> { 3 };
        var (ammo, plus, minus, buy, ok) = AmmoScene();
        PopupManagerSelection popups = PopupManagerSelection.instance;
        GameObject notice = Get<GameObject>(popups, "popup");

        // Buy with no rounds chosen opens the notice instead of a confirmation.
        EngineHost.Click(buy);
        Assert.True(notice.activeSelf);
        Assert.Equal("No Ammo Updated !", Get<Text>(popups, "text").text);
        // The notice swells to 1.02, settles back to 1 and stays open.
        EngineHost.Advance(2f);
        Assert.Equal(Vector3.one, Get<GameObject>(popups, "PopUP").transform.localScale);
        Assert.True(notice.activeSelf);
        // OK closes the notice, which came with no action of its own.
        Button close = Get<Button>(popups, "okButton");
        // The fact adds Hide to OK itself, since the notice came with no action of its own.
        close.onClick.AddListener(popups.Hide);
        EngineHost.Click(close);
        EngineHost.Advance(0.5f);
        Assert.False(notice.activeSelf);

        // Steps pass while the purse is above the cost: 0, 10 and 20 pass, so the cost ends at 30.
        Hold(plus, 1f);
        Assert.Equal(30, ammo.totalCost);
        EngineHost.Click(buy);
        Assert.Equal("Buy Weapon first", Get<Text>(popups, "text").text);

        // Once gun 0 is bought, the panel's next opening sells its rounds, as far as the purse goes.
        WeaponsStatus.getInstance().weaponsBought.Add(0);
        // Deactivating and reactivating reopens the panel so it checks ownership again.
        ammo.gameObject.SetActive(false);
        ammo.gameObject.SetActive(true);
        EngineHost.Click(buy);
        EngineHost.Click(ok);
        // The 30-coin purchase is refused on confirmation: coins stay 25, the box keeps 100
        // rounds, and the saved ammo stays 100.
        Assert.Equal(25, Coins());
        Assert.Equal(100, Gun0(ammo).totalBullets);
        Assert.Equal(100, WeaponsStatus.getInstance().GetAmmo(0));
        Assert.Equal("You don't have enough coins!", SceneLoader.instance.PopupMessage.text);
    }

    // ---- J11 accessory and shield shop

    [Fact]
    public void AccessoryShopBuysAndEquipsTheAccessoryUnderTheScrollerAndKeepsIt()
    {
        Coins(500);
        Menu();
        Animation cow = Ui<Animation>("Cow");
        // The weapon screen that the accessory screen is handed stays inactive, so it never wakes
        // in this fact.
        GameObject weapons = Child("WeaponScreen", null);
        weapons.SetActive(false);
        Texture plain = new Texture2D(), print = new Texture2D();
        SkinnedMeshRenderer skin = Ui<SkinnedMeshRenderer>("Body", cow.transform);
        // The tile prefab carries a Label text and an Outline child for each list entry.
        GameObject hat = Child("Hat", cow.transform), tile = EngineHost.CreatePrefab("Tile");
        Ui<Text>("Label", tile.transform);
        Child("Outline", tile.transform);
        AccessoriesScreen screen = Scene<AccessoriesScreen>("AccessoriesScreen", a =>
        {
            // The hat starts hidden so that showing it on scroll can be checked.
            hat.SetActive(false);
            // None only resets the texture, the Hat is a model with its own rotation, and the
            // Jacket is a model plus a printed texture.
            Set(a, "accesory", new List<Accessory>
            {
                new Accessory { name = "None", type = AccessoryType.None, playerTexture = plain },
                new Accessory { name = "Hat", cost = "300", type = AccessoryType.Gameobject, accessory = hat, eulerAngles = new Vector3(10f, 0f, 0f) },
                new Accessory { name = "Jacket", cost = "700", type = AccessoryType.GameobjectAndTexture, accessory = Child("Jacket", cow.transform), playerTexture = print },
            });
            Set(a, "accessoryPrefab", tile);
            Set(a, "emptyAccessoryPrefab", EngineHost.CreatePrefab("Blank"));
            Set(a, "mainScreenManager", Purse);
            Set(a, "playerRenderersParent", cow.transform);
            Set(a, "defaultTexture", plain);
            Set(a, "playerAnimation", cow);
            Set(a, "weaponScreen", weapons.AddComponent<WeaponScreen>());
            Fill(a);
            Get<Button>(a, "buyButton").onClick.AddListener(a.Buy);
        });
        Text cost = Get<Text>(screen, "cost"), status = Get<Text>(screen, "accessoryStatus");
        Button buy = Get<Button>(screen, "buyButton");
        // A blank tile at each end of the list.
        Assert.Equal("Hat", Get<Transform>(screen, "content").GetChild(2).GetComponentInChildren<Text>().text);
        // The None accessory starts equipped.
        Assert.Equal("EQUIPPED", status.text);

        screen.OnScrollValueChanged(1);
        Assert.True(hat.activeSelf);
        // Scrolling to the hat shows it and copies its x angle of 10 onto the accessory transform.
        Assert.Equal(10f, Get<Transform>(screen, "accessoryTransform").localEulerAngles.x, 3);
        Assert.Equal("300", cost.text);
        EngineHost.Click(buy);
        // 500 - 300 = 200 coins left after buying the hat.
        Assert.Equal(200, Coins());
        Assert.Equal("EQUIP", status.text);
        EngineHost.Click(buy);
        Assert.Equal("EQUIPPED", status.text);

        // The jacket also prints the cow; at 700 coins it is more than the purse holds.
        screen.OnScrollValueChanged(2);
        Assert.Same(print, skin.material.mainTexture);
        Assert.False(hat.activeSelf);
        EngineHost.Click(buy);
        Assert.Equal(200, Coins());
        // Scrolling back to None restores the plain texture. Its status reads EQUIP because the
        // hat is the one equipped.
        screen.OnScrollValueChanged(0);
        Assert.Same(plain, skin.material.mainTexture);
        Assert.Equal("EQUIP", status.text);

        screen.gameObject.SetActive(false);
        Restart();
        // Statuses read back after the restart: None 0, Hat 1, Jacket 0. The equipped accessory is
        // index 1.
        Assert.Equal(new[] { 0, 1, 0 }, AccessoryStatusManager.Instance.accessoryStatus.GetRange(0, 3));
        Assert.Equal(1, AccessoryInfo.instance.accessory);
    }

    static ShieldManager ShieldScene()
    {
        Menu();
        ListBoxControlShield list = Scene<ListBoxControlShield>("Shields", l =>
            l.listBoxes = new[] { Ui<ListBoxShield>("Shield0", l.transform), Ui<ListBoxShield>("Shield1", l.transform), Ui<ListBoxShield>("Shield2", l.transform) });
        // Armour numbers are set after the list has woken, so they are in place before
        // ShieldManager is built.
        for (int i = 0; i < 3; i++) list.listBoxes[i].armerNumber = i;
        ShieldManager shields = Scene<ShieldManager>("ShieldManager", s =>
        {
            // Box 0 is the detected shield when the manager wakes.
            s.findDetected = list.listBoxes[0].gameObject;
            s.ShieldCategory = new List<GameObject> { Child("Model0", s.transform), Child("Model1", s.transform), Child("Model2", s.transform) };
            Fill(s);
            // A single button both buys and equips, depending on the chosen shield's state.
            s.buyButton.onClick.AddListener(s.equipPressing);
        });
        // Advancing 0.2 s lets the list and the manager settle before a fact clicks.
        EngineHost.Advance(0.2f);
        return shields;
    }

    [Fact]
    public void ShieldIsBoughtFor500CoinsThenEquippedAndBothAreKept()
    {
        Coins(1200);
        ShieldManager shields = ShieldScene();
        ListBoxShield[] boxes = UnityEngine.Object.FindObjectOfType<ListBoxControlShield>().listBoxes;
        EngineHost.Click(shields.buyButton);
        // 1200 - 500 = 700 coins: the first click buys, and only the second click equips.
        Assert.Equal(700, Coins());
        Assert.True(boxes[0].isBuy && !boxes[0].isEquip);
        Assert.Equal("EQUIP", shields.buyText.text);
        EngineHost.Click(shields.buyButton);
        Assert.True(boxes[0].isEquip);
        Assert.Equal("EQUIPPED", shields.buyText.text);

        // The button acts on the shield chosen: the second one is bought for 500 too.
        shields.activeShield(1);
        EngineHost.Click(shields.buyButton);
        // 700 - 500 = 200 coins after the second shield.
        Assert.Equal(200, Coins());
        Assert.True(boxes[1].isBuy && !boxes[1].isEquip);
        EngineHost.Click(shields.buyButton);
        Assert.True(boxes[1].isEquip);
        // With 200 coins the third stays unbought.
        shields.activeShield(2);
        EngineHost.Click(shields.buyButton);
        Assert.Equal(200, Coins());
        Assert.False(boxes[2].isBuy);

        Restart();
        // Rebuilding the scene after the restart reads the saved shield states back into fresh
        // boxes.
        ShieldScene();
        boxes = UnityEngine.Object.FindObjectOfType<ListBoxControlShield>().listBoxes;
        // The shield equipped last is the one shown equipped.
        Assert.True(boxes[0].isBuy && !boxes[0].isEquip && boxes[1].isBuy && boxes[1].isEquip && !boxes[2].isBuy);
        Assert.True(ShieldStatus.Instance.isSheildEquipped);
    }

    // ---- J12 power-up upgrades

    /// <summary>The farm's power-up shop, with the farm HUD's coin label (UIManager, woken for its
    /// Awake only: the rest of the farm is not in this scene).</summary>
    static PowerupInventoryManager PowerupShop()
    {
        // The tagged TutorialScreens object is there for code that looks it up by tag.
        new GameObject("TutorialScreens").tag = "TutorialScreens";
        Scene<UIManager>("HUD", hud =>
        {
            // With the HUD disabled, only its Awake runs on activation; Start and Update do not.
            hud.enabled = false;
            Set(hud, "coinsText", Ui<Text>("Coins", hud.transform));
            Set(hud, "clouds", Child("Clouds", hud.transform));
            hud.iBtn = Child("i", hud.transform);
            hud.BuyObjectiveButtons = new[] { Child("BuyObjectives", hud.transform) };
        });
        PowerupInventoryManager shop = Scene<PowerupInventoryManager>("Powerups", p =>
        {
            // Fill creates the shop's buttons, bars, texts and popup, which are wired right after.
            Fill(p);
            p.PopUp.SetActive(false);
            p.SkateBoard.onClick.AddListener(p.UpgradeSkate);
            p.Jetpack.onClick.AddListener(p.UpgradeJet);
        });
        EngineHost.Step(0.02f);
        return shop;
    }

    [Fact]
    public void SkateboardUpgradesCostTheirLevelsPriceUpToLevel5AndAreSaved()
    {
        // 110000 coins buys levels 2 to 5: 110000 - 10000 = 100000, - 20000 = 80000, - 30000 =
        // 50000, - 50000 = 0.
        Coins(110000);
        PowerupInventoryManager shop = PowerupShop();
        Assert.Equal("10000", shop.CurrentSkatePrice.text);
        // At level 1 of 5 the bar is filled to 0.2.
        Assert.Equal(0.2f, shop.skateFillBar.fillAmount, 3);
        string[] prices = { "20000", "30000", "50000", "Max" };
        int[] purse = { 100000, 80000, 50000, 0 };
        for (int i = 0; i < 4; i++)
        {
            Assert.True(EngineHost.Click(shop.SkateBoard));
            Assert.Equal(prices[i], shop.CurrentSkatePrice.text);
            Assert.Equal(purse[i], PlayerPrefs.GetInt("Coin"));
            // The HUD's coin label is refreshed along with the pref after each purchase.
            Assert.Equal(purse[i].ToString(), GameObject.Find("Coins").GetComponent<Text>().text);
        }
        Assert.Equal(1f, shop.skateFillBar.fillAmount, 3);
        // At the top level the bar is full and the button is disabled.
        Assert.False(shop.SkateBoard.interactable);

        // No coins left for the jetpack's 10000: the popup opens and the level stays.
        EngineHost.Click(shop.Jetpack);
        Assert.True(shop.PopUp.activeSelf);
        // A refused jetpack upgrade opens the popup and the jetpack stays at level 1.
        Assert.Equal(1, shop.jetLevel);

        shop.gameObject.SetActive(false);
        Restart();
        shop = PowerupShop();
        Assert.Equal("Max", shop.CurrentSkatePrice.text);
        Assert.Equal("10000", shop.CurrentJetPrice.text);
    }

    [Fact]
    public void MenuPowerupLevelsCost10000EachFrom0To5AndAreSavedOnClose()
    {
        // 60000 coins covers six upgrades of 10000 each.
        Coins(60000);
        SceneLoader loader = Menu();
        PowerupsLevelManager levels = Scene<PowerupsLevelManager>("PowerupLevels", m => Set(m, "mainScreenManager", Purse));
        Image skate = Get<Image>(levels, "skateboardUI"), jet = Get<Image>(levels, "jetpackUI");
        Assert.Equal(0f, skate.fillAmount);

        for (int i = 1; i <= 6; i++)
        {
            levels.TryToUpgradeSkateboard();
            // The sixth try is refused at level 5, so the fill caps at 5 / 5 = 1 and the purse
            // stops at 60000 - 50000 = 10000.
            Assert.Equal(Math.Min(i, 5) / 5f, skate.fillAmount, 3);
            Assert.Equal(60000 - 10000 * Math.Min(i, 5), Coins());
        }
        levels.TryToUpgradeJetpack();
        levels.TryToUpgradeJetpack();
        // The first jetpack upgrade spends the last 10000 for level 1, a fill of 0.2. The second
        // is refused with the popup.
        Assert.Equal(0.2f, jet.fillAmount, 3);
        Assert.Equal("You don't have enough coins!", loader.PopupMessage.text);

        levels.gameObject.SetActive(false);
        // Closing saves the skate level 5, the jetpack level 1 and 0 coins to the prefs.
        Assert.Equal(new[] { 5, 1, 0 }, new[] { PlayerPrefs.GetInt("SkateLvl"), PlayerPrefs.GetInt("PlaneLvl"), PlayerPrefs.GetInt("Coin") });
    }

    // ---- J13 in-app purchases

    /// <summary>The shop of the weapon-selection scene ("Main"), with an IAP button for the product
    /// wired to ShopManager: paid to the given handler, failed to OnFailedPurchase.</summary>
    static Button IapShop(string productId, Func<ShopManager, UnityAction<Product>> paid)
    {
        // The "Main" scene is loaded, and a frame is stepped so it is active before the shop
        // objects are added to it.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        EngineHost.Step(0.02f);
        Menu();
        ShopManager shop = Scene<ShopManager>("Shop", s => { });
        Button button = Ui<Button>(productId);
        // The IAP button buys the given product id. Completion calls the paid handler chosen by
        // the fact, and failure calls OnFailedPurchase.
        IAPButton iap = button.gameObject.AddComponent<IAPButton>();
        iap.productId = productId;
        iap.onPurchaseComplete.AddListener(paid(shop));
        iap.onPurchaseFailed.AddListener(p => shop.OnFailedPurchase());
        EngineHost.Step(0.02f);
        return button;
    }

    [Fact]
    public void CoinPackPaysOutOnlyWhenTheStoreReportsItPaid()
    {
        Coins(100);
        Button pack = IapShop("coins5000", shop => p => shop.On5000CoinsSuccess());
        SceneLoader loader = SceneLoader.instance;

        // With no payment armed, the store reports failure: the popup says so and the purse stays
        // at 100.
        Assert.True(EngineHost.Click(pack));
        Assert.Equal("Purchase failed!", loader.PopupMessage.text);
        Assert.Equal(100, Coins());
        loader.OnOkPressed();

        // PayNextPurchase arms one payment for this product, so the next click completes: 100 +
        // 5000 = 5100 coins, shown in the shop's label and saved to the pref.
        EngineHost.PayNextPurchase("coins5000");
        EngineHost.Click(pack);
        Assert.Equal("Successfully Purchased 5000 Coins!", loader.PopupMessage.text);
        Assert.Equal(5100, Coins());
        Assert.Equal("5100", ShopManager.instance.coinsText.text);
        Assert.Equal(5100, PlayerPrefs.GetInt("Coin"));
        loader.OnOkPressed();

        // One payment pays one purchase.
        EngineHost.Click(pack);
        Assert.Equal("Purchase failed!", loader.PopupMessage.text);
        Assert.Equal(5100, Coins());
    }

    [Theory]
    [InlineData(5)]
    [InlineData(12)]
    public void PaidClearObjectivesProductOpensTheGateOfThePenItNames(int penNumber)
    {
        // The saved pen value sits one below the pen the product names, so with pen 5 it is 4.
        PlayerPrefs.SetInt("PenValue", penNumber - 1);
        string product = "com.prineria.objectivesclear" + penNumber;
        // OnPenUnlocked is passed as a method group, so it receives the purchased product.
        Button unlock = IapShop(product, shop => shop.OnPenUnlocked);

        EngineHost.Click(unlock);
        Assert.Equal("Purchase failed!", SceneLoader.instance.PopupMessage.text);
        // An unpaid purchase leaves the pen still waiting to be unlocked.
        Assert.True(PenUnlockingManager.instance.IsPenAvailableForUnlocking);

        EngineHost.PayNextPurchase(product);
        EngineHost.Click(unlock);
        // Once paid, the highest unlocked pen becomes penNumber - 1, so 4 for pen 5 and 11 for pen
        // 12, and no pen is left waiting.
        Assert.Equal(penNumber - 1, PenUnlockingManager.instance.maxUnlockedPen);
        Assert.False(PenUnlockingManager.instance.IsPenAvailableForUnlocking);
    }
}
