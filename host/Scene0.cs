// Scene 0, the menu and shop, built in code with the fewest objects that make the menu and shop jobs work.
//
// Names a player types:
//   tap   Play, Shop, Reward                       the menu
//         Back, BuyRation, CloseNoMoney            the shop and the no-money popup
//         UpgradeHealth, UpgradeStamina, UpgradeLuck, UpgradeAgility
//         BuyArmour1, BuyArmour2                   (armour 0, CLOTH, is owned from the start)
//         BuyWeapon1 .. BuyWeapon5                 (weapon 0, DAGGER, is owned from the start)
//         ClearPrefs, AddMoney, Report, TestAds    the admin panel
//         YouTube
//   drag  ArmourCell0..2 ArmourSlot
//         WeaponCell0..5 LeftHand | RightHand      0 DAGGER, 1 SWORD, 2 AXE, 3 SHIELD, 4 SPEAR, 5 GREATSWORD
//         LeftHand RightHand, RightHand LeftHand   swap hands
//         LeftHand Back, RightHand Back            drag off (onto anything else) to empty the hand
//
// Layout: a 1920x1080 canvas; positions are relative to its centre. Play and Shop sit where the 4:3 design
// puts them: Resizer stretches their x to the 16:9 screen on start.
using System;
using System.Collections.Generic;
using AdvertisingPack.Ads;
using UIHelpers;
using TELLEREN;
using UnityEngine;
using UnityEngine.UI;
using ExecuteOn = TELLEREN.CallQueueRunner.ExecuteOn;
using ActionType = TELLEREN.CallQueueRunner.ActionType;

public static class Scene0
{
    static readonly (string label, int cost)[] Armours = { ("CLOTH", 0), ("LEATHER", 100), ("PLATE", 250) };

    // MenuController.StartGame's order: 3 is the shield, 4 and 5 are two-handed.
    static readonly (string label, int cost)[] Weapons =
    {
        ("DAGGER", 0), ("SWORD", 100), ("AXE", 150), ("SHIELD", 120), ("SPEAR", 250), ("GREATSWORD", 300),
    };

    static readonly string[] Stats = { "Health", "Stamina", "Luck", "Agility" };

    public static void Build()
    {
        var prefabs = SceneKit.PrefabRoot();

        // Drag ghosts: one per kind is enough, as a drag copies the cell's sprite and label onto it.
        var oneHand = Ghost<GUIWeaponDrag>("OneHandGhost", prefabs);
        var twoHand = Ghost<GUIWeaponDrag>("TwoHandGhost", prefabs);
        twoHand.GetComponent<GUIWeaponDrag>().gripOfArms = Weapon.GripOfArms.TwoHand;
        var shield = Ghost<GUIShieldDrag>("ShieldGhost", prefabs);
        shield.GetComponent<GUIShieldDrag>().IsShield = true;
        var armour = Ghost<GUIArmourDrag>("ArmourGhost", prefabs);

        // The empty slot: a label of one space hides a slot's icon; no prefab, so an empty hand saves as -1.
        var clear = SceneKit.UI("ClearCell", prefabs, 0, 0, 150, 150).gameObject.AddComponent<GUIElemCell>();
        clear.label = SceneKit.Label("ClearCellText", clear.transform, " ");
        clear.isCurrent = true;

        var colorElem = SceneKit.Picture("FilledCell", prefabs, 0, 0, 30, 30).gameObject;
        var nonColorElem = SceneKit.Picture("EmptyCell", prefabs, 0, 0, 30, 30).gameObject;

        // The canvas carries the raycaster that the cells find in Awake, and the scene's managers.
        var canvas = SceneKit.UI("Canvas", null, 960, 540, 1920, 1080);
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        var popupManager = canvas.gameObject.AddComponent<PopupManager>();
        var mc = canvas.gameObject.AddComponent<MenuController>();
        var loading = Popup("PopupLoading", canvas);
        var menu = Popup("PopupMenu", canvas);
        var shop = Popup("PopupShop", canvas);
        var noMoney = Popup("PopupNoMoney", canvas);
        popupManager.popups = new Dictionary<string, GameObject>
        {
            { "loading", loading }, { "menu", menu }, { "shop", shop }, { "noMoney", noMoney },
        };

        // The menu: coins, play, shop, reward.
        mc.textCurrency = SceneKit.Label("Coins", menu.transform, "0", -800, 480);
        var play = SceneKit.Btn("Play", menu.transform, "PLAY", mc.StartGame, -150, 480);
        var shopBtn = SceneKit.Btn("Shop", menu.transform, "SHOP", mc.OnShowShop, -300, 480);
        SceneKit.Btn("Reward", menu.transform, "FREE COINS", mc.GetReward, 300, 480);
        SceneKit.Queue(shopBtn.gameObject, ExecuteOn.ButtonClick, SceneKit.Act(ActionType.SwitchMenu, keys: "Shop"), MenuOpen());
        SceneKit.Queue(menu, ExecuteOn.OnEnable, SceneKit.Act(ActionType.SwitchMenu, keys: "MainMenu"), SceneKit.Act(ActionType.DelayFrames, values: "2"), MenuOpen());
        SceneKit.Queue(shop, ExecuteOn.OnEnable, SceneKit.Act(ActionType.SwitchMenu, keys: "Shop"));
        SceneKit.Queue(shop, ExecuteOn.OnDisable, SceneKit.Act(ActionType.SwitchMenu, keys: "MainMenu"), MenuOpen());

        // The shop: the items for sale, the equipped slots, rations and back.
        mc.gUIAllArmour = Row("Armour", shop.transform, 80, Armours, i => armour);
        mc.gUIAllWeapon = Row("Weapon", shop.transform, -200, Weapons, i => i == 3 ? shield : i >= 4 ? twoHand : oneHand);
        mc.gUIAllWeapon[3].isShield = true;
        mc.initialPrefab = mc.gUIAllWeapon[0];
        mc.clearPrefab = clear;
        mc.gUIArmour = Slot("ArmourSlot", "CurrentArmour", shop.transform, -600, mc.gUIAllArmour[0], " ARMOUR", false);
        mc.gUIWeaponLeftHand = Slot("LeftHand", "CurrentLeftHand", shop.transform, -350, null, "", false);
        mc.gUIWeaponRightHand = Slot("RightHand", "CurrentRightHand", shop.transform, -100, mc.initialPrefab, "", true);

        // The stat bars and their price buttons sit on the canvas itself, not in a popup: MenuController.Start
        // fills them while every popup is still hidden, and GetComponentInChildren skips inactive objects.
        mc.colorElem = colorElem;
        mc.nonColorElem = nonColorElem;
        for (int i = 0; i < Stats.Length; i++)
        {
            int k = i;
            string s = Stats[i], field = s.ToLowerInvariant();
            SceneKit.Set(mc, field + "Parent", SceneKit.UI(s + "Bar", canvas, 450, 340 - 70 * i, 400, 40));
            SceneKit.Set(mc, field, new List<GameObject>());
            SceneKit.Set(mc, "btn" + s, SceneKit.Btn("Upgrade" + s, canvas, "25", () => mc.PowerUp(k), 780, 340 - 70 * i, 120, 50));
        }

        mc.rationCost = 50;
        mc.textRationCount = SceneKit.Label("Rations", shop.transform, "", 450, -20, 300);
        SceneKit.Btn("BuyRation", shop.transform, mc.rationCost.ToString(), mc.BuyRations, 780, -20, 120, 50);
        SceneKit.Btn("Back", shop.transform, "BACK", () => PopupManager.Instance.Hide(), 800, 480);
        SceneKit.Btn("CloseNoMoney", noMoney.transform, "NOT ENOUGH COINS", () => PopupManager.Instance.Hide(), 0, 0, 400, 80);

        mc.BuyEvent = new TELLEREN_BuyEvtsCaller();
        mc.UpgradeEvent = new TELLEREN_BuyEvtsCaller();
        SceneKit.Set(mc.UpgradeEvent, "m_callAction", SceneKit.Act(ActionType.CallEvent, "Upgrade"));
        SceneKit.Set(mc.UpgradeEvent, "m_valuesTemplate", "%type%; %item%; %level%");

        // Shown only while the menu is open (ShowHide): the YouTube button and the admin panel.
        var youTube = SceneKit.Btn("YouTube", canvas, "YOUTUBE", null, 800, -480);
        youTube.onClick.AddListener(youTube.gameObject.AddComponent<YouTubeButton>().OpenUrlYouTube);
        var admin = SceneKit.UI("AdminPanel", canvas, -400, -480, 800, 60).gameObject.AddComponent<AdvertAdmin>();
        SceneKit.Btn("ClearPrefs", admin.transform, "CLEAR PREFS", admin.ClearPrefs, -300, 0);
        SceneKit.Btn("AddMoney", admin.transform, "ADD MONEY", admin.AddMoney, -100, 0);
        SceneKit.Btn("Report", admin.transform, "REPORT", admin.ShowReport, 100, 0);
        admin.testButton = SceneKit.Btn("TestAds", admin.transform, "TEST ADS", null, 300, 0);
        admin.testButtonText = admin.testButton.transform.GetChild(0).GetComponent<Text>();

        var showHide = canvas.gameObject.AddComponent<ShowHide>();
        showHide.menu = new[] { menu };
        showHide.btn1 = youTube.gameObject;
        showHide.btn2 = admin.gameObject;
        canvas.gameObject.AddComponent<Resizer>().btn = new[] { play.gameObject, shopBtn.gameObject };

        SceneKit.Sounds();

        // An interstitial impression runs queue 0 here (TELLEREN_ImpressionCall keeps the first copy).
        var impression = new GameObject("ImpressionCall");
        SceneKit.Queue(impression, ExecuteOn.Never, SceneKit.Act(ActionType.CallEvent, "Interstitial Shown", "menu", "%menu%"));
        impression.AddComponent<TELLEREN_ImpressionCall>();
    }

    static GameObject Popup(string name, Transform canvas)
    {
        var go = SceneKit.UI(name, canvas, 0, 0, 1920, 1080).gameObject;
        go.AddComponent<InfoPopup>();
        go.SetActive(false);
        return go;
    }

    /// <summary>A drag ghost prefab: the GUIDrag with its image and label, neither a raycast target.</summary>
    static GameObject Ghost<T>(string name, Transform prefabs) where T : GUIDrag
    {
        var rt = SceneKit.UI(name, prefabs, 0, 0, 150, 150);
        var drag = rt.gameObject.AddComponent<T>();
        drag.im = rt.gameObject.AddComponent<Image>();
        drag.im.raycastTarget = false;
        drag.label = SceneKit.Label(name + "Text", rt, "");
        return rt.gameObject;
    }

    /// <summary>A cell: its own Image is the raycast target; the icon and label children are not.</summary>
    static GUIElemCell Cell(string name, Transform parent, float x, float y, string text, GameObject prefab)
    {
        var rt = SceneKit.UI(name, parent, x, y, 150, 150);
        rt.gameObject.AddComponent<Image>().sprite = SceneKit.Blank(name);
        var cell = rt.gameObject.AddComponent<GUIElemCell>();
        cell.image = SceneKit.Picture(name + "Icon", rt, 0, 15, 100, 100);
        cell.image.sprite = SceneKit.Blank(text);
        cell.label = SceneKit.Label(name + "Text", rt, text, 0, -55, 150, 30);
        cell.prefab = prefab;
        return cell;
    }

    /// <summary>A shop row: cells with their cost and buy button (the listener comes from InitShop); free items are owned.</summary>
    static List<GUIElemCell> Row(string kind, Transform parent, float y, (string label, int cost)[] items, Func<int, GameObject> ghost)
    {
        var cells = new List<GUIElemCell>();
        for (int i = 0; i < items.Length; i++)
        {
            var cell = Cell(kind + "Cell" + i, parent, -750 + 250 * i, y, items[i].label, ghost(i));
            cell.cost = items[i].cost;
            cell.isBought = items[i].cost == 0;
            cell.buy = SceneKit.Btn("Buy" + kind + i, cell.transform, items[i].cost.ToString(), null, 0, -105, 150, 50);
            cells.Add(cell);
        }
        return cells;
    }

    /// <summary>An equipped slot showing item (empty when null), tagged for the drop checks.</summary>
    static GUIElemCell Slot(string name, string tag, Transform parent, float x, GUIElemCell item, string suffix, bool bought)
    {
        var cell = Cell(name, parent, x, 300, item ? item.label.text + suffix : " ", item ? item.prefab : null);
        if (item)
            cell.image.sprite = item.image.sprite;
        cell.gameObject.tag = tag;
        cell.isCurrent = true;
        cell.isBought = bought;
        return cell;
    }

    static CallQueueRunner.CallAction MenuOpen()
    {
        return SceneKit.Act(ActionType.CallEvent, "Menu Open", "menu", "%menu%");
    }
}
