// Menu and shop jobs (J1-J9), through scene 0 as the host builds it and the commands a player types.
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartUpShowsLoadingThenMenuWithBannerAndSavedData()
    {
        using var play = new Play("{\"currency\": 300, \"healthBar\": 2, \"ration\": 3, \"isBoughtWeapon1\": 1, \"currentRightHand\": 1, \"currentLeftHand\": -1}", menuWait: false);
        Assert.Contains("popup: loading", play.Screen());
        var screen = play.Do("wait 0.1", "screen");
        Assert.Contains("popup: menu", screen);
        Assert.Contains("ad: banner shown", play.All);
        Assert.Contains("Coins: 300", screen);
        Assert.Contains("UpgradeHealthText: 75", screen);
        var shop = play.Do("tap Shop", "screen");
        Assert.Contains("Rations: YOU HAVE 3 RATIONS", shop);
        Assert.Contains("RightHandText: SWORD", shop);
        Assert.DoesNotContain("BuyWeapon1Text", shop);
    }
}
