// Menu and shop jobs (J1-J9), through scene 0 as the host builds it and the commands a player types.
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    const string Rich = "{\"currency\": 1000}";

    [Fact]
    public void StartUpShowsLoadingThenMenuWithBannerAndSavedData()
    {
        // menuWait is false so the loading popup can be seen before the 0.1 s wait brings up the
        // menu.
        using var play = new Play("{\"currency\": 300, \"healthBar\": 2, \"ration\": 3, \"isBoughtWeapon1\": 1, \"currentRightHand\": 1, \"currentLeftHand\": -1, \"currentArmour\": 1}", menuWait: false);
        Assert.Contains("popup: loading", play.Screen());
        var screen = play.Do("wait 0.1", "screen");
        Assert.Contains("popup: menu", screen);
        Assert.Contains("ad: banner shown", play.All);
        Assert.Contains("Coins: 300", screen);
        // The upgrade prices in these tests fit 25 × (level + 1). For example, healthBar 2 shows
        // 75, stamina 1 to 2 costs 50, and luck 9 to 10 costs 250.
        Assert.Contains("UpgradeHealthText: 75", screen);
        var shop = play.Do("tap Shop", "screen");
        Assert.Contains("Rations: YOU HAVE 3 RATIONS", shop);
        Assert.Contains("RightHandText: SWORD", shop);
        Assert.Contains("ArmourSlotText: LEATHER ARMOUR", shop);
        // A weapon already bought has no buy label in the shop.
        Assert.DoesNotContain("BuyWeapon1Text", shop);
    }

    [Fact]
    public void StartUpAfterTheArenaShopButtonOpensTheShopWithoutBanner()
    {
        using var play = new Play("{\"ToShop\": 1}");
        Assert.Contains("popup: shop", play.Screen());
        // The banner's last state is hidden, since the shop opens straight away.
        Assert.EndsWith("ad: banner hidden", play.All.Split('\n').Last(l => l.StartsWith("ad: banner")));
        // The flag is cleared on use, so the next start goes to the menu.
        Assert.Equal(0, PlayerPrefs.GetInt("ToShop"));
    }

    [Fact]
    public void UpgradeChargesShowsNextPriceAndSendsEventOrOpensNoMoney()
    {
        using var play = new Play("{\"currency\": 100, \"staminaBar\": 1}");
        // At stamina level 1 an upgrade costs 50. That leaves 50 coins and shows the next price of
        // 75.
        var said = play.Do("tap UpgradeStamina", "screen");
        Assert.Contains("Coins: 50", said);
        Assert.Contains("UpgradeStaminaText: 75", said);
        Assert.Contains("Analytics: Upgrade type=1; item=1; level=0,2", said);
        Assert.Equal(2, PlayerPrefs.GetInt("staminaBar"));
        // Only cells whose names start with colorElem's name are counted, so two coloured cells
        // match level 2.
        Assert.Equal(2, Object.FindObjectOfType<MenuController>().stamina.Count(c => c.name.StartsWith(Object.FindObjectOfType<MenuController>().colorElem.name)));
        // With 50 coins the 75 upgrade is refused, the noMoney popup opens and currency stays at
        // 50.
        Assert.Contains("popup: noMoney", play.Do("tap UpgradeStamina", "screen"));
        Assert.Equal(50, PlayerPrefs.GetInt("currency"));
    }

    [Fact]
    public void UpgradePricesRiseByLevelAndStopAtTen()
    {
        using var play = new Play("{\"currency\": 1000, \"luckBar\": 9, \"agilityBar\": 10}");
        var menu = Object.FindObjectOfType<MenuController>();
        // A stat at level 10 hides its button, and PowerUp on it neither charges nor raises it.
        Assert.False(menu.btnAgility.gameObject.activeSelf);
        menu.PowerUp(3);
        Assert.Equal(1000, menu.currency);
        Assert.Equal(10, PlayerPrefs.GetInt("agilityBar"));
        menu.PowerUp(2);
        // Luck goes from 9 to 10 for 250 coins, and then its button hides with 10 cells.
        Assert.Equal(750, menu.currency);
        Assert.False(menu.btnLuck.gameObject.activeSelf);
        Assert.Equal(10, menu.luck.Count);
        menu.PowerUp(0);
        menu.PowerUp(0);
        // Two health upgrades from level 0 cost 25 + 50 = 75.
        Assert.Equal(675, menu.currency);
    }

    [Fact]
    public void BuyWeaponOrArmourChargesHidesBuyButtonSavesAndSendsEvent()
    {
        using var play = new Play("{\"currency\": 150}");
        var said = play.Do("tap Shop", "tap BuyWeapon1", "screen");
        // Weapon 1 costs 100, so 150 drops to 50.
        Assert.Contains("Coins: 50", said);
        Assert.DoesNotContain("BuyWeapon1Text", said);
        Assert.Contains("Analytics: Buy Item type=2; item=2", said);
        Assert.Equal(1, PlayerPrefs.GetInt("isBoughtWeapon1"));
        said = play.Do("tap BuyArmour1", "screen");
        // Armour 1 costs more than the 50 coins left, so nothing is bought or charged.
        Assert.Contains("popup: noMoney", said);
        Assert.Equal(0, PlayerPrefs.GetInt("isBoughtArmour1"));
        Assert.Contains("Coins: 50", said);
    }

    [Fact]
    public void BuyRationChargesAndCounts()
    {
        using var play = new Play("{\"currency\": 100, \"ration\": 1}");
        var said = play.Do("tap Shop", "tap BuyRation", "screen");
        // A ration costs 50 and adds one to the saved count.
        Assert.Contains("Rations: YOU HAVE 2 RATIONS", said);
        Assert.Contains("Coins: 50", said);
        Assert.Contains("Analytics: Buy Item type=3; item=1", said);
        Assert.Equal(2, PlayerPrefs.GetInt("ration"));
    }

    [Fact]
    public void RewardAddsTheSettingsCoins()
    {
        using var play = new Play("{\"currency\": 5}");
        // Reward adds the 100 coins set in the settings and saves the total.
        Assert.Contains("Coins: 105", play.Do("tap Reward", "screen"));
        Assert.Equal(105, PlayerPrefs.GetInt("currency"));
    }

    [Fact]
    public void DragEquipsSwapsAndEmptiesHandsAndSavesIndices()
    {
        using var play = new Play("{\"currency\": 0, \"isBoughtWeapon1\": 1, \"isBoughtWeapon3\": 1, \"isBoughtWeapon4\": 1, \"isBoughtArmour2\": 1}");
        play.Do("tap Shop", "drag WeaponCell1 LeftHand");
        // Equipping the left hand also fills the empty right hand with the initial item, index 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        play.Do("drag LeftHand RightHand");
        // Dragging one hand onto the other swaps their indices.
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        // Dropping a hand's item on Back empties that hand, saved as -1.
        play.Do("drag LeftHand Back");
        Assert.Equal((-1, 1), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        play.Do("drag ArmourCell2 ArmourSlot");
        Assert.Equal(2, PlayerPrefs.GetInt("currentArmour"));
        // A weapon dropped on the armour slot changes nothing, and its ghost goes.
        var said = play.Do("drag WeaponCell1 ArmourSlot", "screen");
        Assert.DoesNotContain("Error", said);
        Assert.Contains("ArmourSlotText: PLATE ARMOUR", said);
        Assert.Equal(2, PlayerPrefs.GetInt("currentArmour"));
        Assert.Empty(Object.FindObjectsOfType<GUIDrag>());
        // The left mouse button (pointer -1) starts a drag as the first touch does.
        GameObject.Find("WeaponCell1").GetComponent<GUIElemCell>().OnBeginDrag(new UnityEngine.EventSystems.PointerEventData { pointerId = -1 });
        Assert.Single(Object.FindObjectsOfType<GUIDrag>());
    }

    [Fact]
    public void HandRulesForTwoHandedShieldAndInitialItem()
    {
        using var play = new Play("{\"isBoughtWeapon1\": 1, \"isBoughtWeapon3\": 1, \"isBoughtWeapon4\": 1}");
        play.Do("tap Shop", "drag WeaponCell1 LeftHand", "drag WeaponCell4 LeftHand");
        // A two-handed weapon goes into the right hand and clears the left.
        Assert.Equal((-1, 4), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        play.Do("drag WeaponCell1 LeftHand");
        // A one-handed weapon beside a two-hander resets it to the initial item.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        play.Do("drag RightHand Back");
        Assert.Equal((1, -1), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        play.Do("drag WeaponCell3 LeftHand");
        // A shield in the left with the right empty brings the initial item back to the right.
        Assert.Equal((3, 0), (PlayerPrefs.GetInt("currentLeftHand"), PlayerPrefs.GetInt("currentRightHand")));
        play.Do("drag WeaponCell3 RightHand");
        Assert.Equal(3, PlayerPrefs.GetInt("currentRightHand"));
        // Unbought items make no ghost and change nothing.
        play.Do("drag WeaponCell2 LeftHand");
        Assert.NotEqual(2, PlayerPrefs.GetInt("currentLeftHand"));
    }

    [Fact]
    public void ShopOpensWithoutBannerAndBackReturnsToMenu()
    {
        using var play = new Play();
        var said = play.Do("tap Shop", "screen");
        Assert.Contains("popup: shop", said);
        Assert.Contains("ad: banner hidden", said);
        Assert.Contains("popup: menu", play.Do("tap Back", "screen"));
    }

    [Theory]
    [InlineData(-1, 0, "1hRDagger", 1)]
    [InlineData(1, -1, "1hLSword", 1)]
    [InlineData(-1, 4, "2hSpear", 1)]
    [InlineData(-1, 5, "2hSword", 1)]
    [InlineData(0, 3, "1hLDaggerAndShield", 1)]
    [InlineData(3, 2, "1hRAxeAndShield", 1)]
    [InlineData(0, 1, "2hDualDaggerSword", 2)]
    public void LoadoutNamesFollowTheHandsAndArmTheArena(int left, int right, string name, int weapons)
    {
        // Each row saves hand indices and expects a loadout name and weapon count. Only the dual
        // pair (0, 1) arms two weapons.
        using var play = new Play($"{{\"currentLeftHand\": {left}, \"currentRightHand\": {right}}}");
        play.Do("tap Play", "wait 0.1");
        Assert.Equal(name, PlayerPrefs.GetString("Weapon"));
        Assert.Contains("popup: loading", play.Screen());
        // HandItemController.Instance is read after the arena starts loading, and its weapons and
        // shield must match the loadout.
        Assert.Equal(weapons, HandItemController.Instance.currentWeapons.Count);
        Assert.Equal(name.Contains("Shield"), HandItemController.Instance.hasShield);
        Assert.DoesNotContain("Error", play.All);
    }

    [Fact]
    public void AdminPanelAddsCoinsAndClearsSavedData()
    {
        using var play = new Play("{\"currency\": 10, \"healthBar\": 3}");
        // AddMoney adds 100 coins to the saved 10.
        Assert.Contains("Coins: 110", play.Do("tap AddMoney", "wait 0.1", "screen"));
        play.Do("tap ClearPrefs", "wait 0.1");
        // ClearPrefs wipes the saved keys, and the menu then shows 0 coins.
        Assert.Equal(0, PlayerPrefs.GetInt("healthBar"));
        Assert.Contains("Coins: 0", play.Screen());
    }
}
