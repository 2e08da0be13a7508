// Parts both scenes use (J19-J23): TELLEREN queues, ads, UI parts, Crypt and the Android start.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdvertisingPack;
using AppodealAds.Unity.Api;
using Utils;
using TELLEREN;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test that uses Play gets its own temporary prefs file and a fresh host start, and Dispose
/// resets the engine. The assembly turns off parallel runs because Engine.Output is reassigned for
/// each Play.
/// </summary>
public class CommonTests
{
    [Fact]
    public void TelleRenQueueOnButtonClickSwitchesMenuAndSendsEventWithModuleParams()
    {
        // `using var` runs Dispose even when an assertion throws, so the prefs file is deleted and
        // the engine reset before the next test.
        using var play = new Play();
        // Do returns only the text printed after it was called, so start-up output is not part of
        // said.
        var said = play.Do("tap Shop");
        Assert.Contains("TELLEREN MenuSwitch: Shop", said);
        // The module's parameters follow the event's own, and the saved values read as zero on the
        // empty prefs.
        Assert.Contains("Analytics: Menu Open menu=1; money=0; double_speed=0", said);
    }

    [Fact]
    public void TelleRenValuesArePreparedAndPairedWithTheEventKeys()
    {
        using var play = new Play();
        var action = new CallQueueRunner.CallAction { evtName = "Upgrade", evtValues = "2;1.5" };
        // Two steps show here: the decimal point turns into a comma, and the %menu% placeholder is
        // replaced by its current value, which is 0 on a fresh start.
        Assert.Equal("1,5;0", action.PrepareValues("1.5;%menu%"));
        var it = action.Execute();
        // Draining the enumerator by hand runs the action to its end without a coroutine runner.
        while (it.MoveNext()) { }
        // The values "2;1.5" pair in order with Upgrade's keys. The key that has no value (level)
        // is left out, while the module's money=0 is still appended.
        Assert.Contains("Analytics: Upgrade type=2; item=1,5; money=0", play.All);
        Assert.DoesNotContain("level=", play.All);
        // For an event the core doesn't know, evtKeys supplies the keys. The third value has no
        // key, so the log shows only a=1 and b=2.
        var unknown = new CallQueueRunner.CallAction { evtName = "Custom", evtKeys = "a;b", evtValues = "1;2;3" };
        it = unknown.Execute();
        while (it.MoveNext()) { }
        Assert.Contains("Analytics: Custom a=1; b=2;", play.All);
    }

    [Fact]
    public void TelleRenQueueDelaysFramesAndWarnsOnWrongIndex()
    {
        using var play = new Play();
        var runner = new GameObject("Runner").AddComponent<CallQueueRunner>();
        // The DelayFrames count is read from evtValues. Here it has a leading space, and the test
        // passes only if parsing accepts that.
        runner.callActionQueues[0].queue = new List<CallQueueRunner.CallAction>
        {
            new CallQueueRunner.CallAction { aType = CallQueueRunner.ActionType.DelayFrames, evtValues = " 2" },
            new CallQueueRunner.CallAction { evtName = "Level Start", evtValues = "5" }
        };
        runner.ExecuteActionQueue(0);
        // After the first 0.02 s wait the next action has not fired. After the second it has, so
        // the delay holds back the actions that follow it.
        Assert.DoesNotContain("Level Start", play.Do("wait 0.02"));
        Assert.Contains("Analytics: Level Start level=5", play.Do("wait 0.02"));
        // Index 1 is out of range for this runner's queues, so the call logs a warning instead of
        // throwing.
        runner.ExecuteActionQueue(1);
        Assert.Contains("Warning: TELLEREN Warning: wrong queue index", play.All);
    }

    [Fact]
    public void TelleRenCoreFindsEventsModulesAndClosestValue()
    {
        Assert.Equal("%type%;%item%", TELLEREN_Core.EventByName("Buy Item").Keys);
        Assert.Null(TELLEREN_Core.EventByName("Nothing"));
        // Modules are found either by an event name or by type. A module type that isn't
        // registered gives null.
        Assert.IsType<TELLEREN_HelloModule>(TELLEREN_Core.ModuleByEventName("Level Start"));
        Assert.NotNull(TELLEREN_Core.ModuleByType<TELLEREN_HelloModule>());
        Assert.Null(TELLEREN_Core.ModuleByType<TELLEREN_RacingModule>());
        // ClosestValue maps loose words to an event name. For example, "buyweapon" and "shopbtn"
        // map to Buy Item, and "upgradehealth" maps to Upgrade.
        Assert.Equal("Buy Item", TELLEREN_Core.Instance.ClosestValue(new List<string> { "buyweapon", "shopbtn" }));
        Assert.Equal("Upgrade", TELLEREN_Core.Instance.ClosestValue(new List<string> { "upgradehealth", "stats" }));
    }

    [Fact]
    public void InterstitialImpressionRunsQueueZeroAndRewardedVideoPays()
    {
        using var play = new Play();
        var ads = Advertising.Controller;
        int rewards = 0, impressions = 0;
        ads.RewardedVideoSuccess += () => rewards++;
        ads.InterstitialImpression += () => impressions++;
        Assert.True(ads.IsInterstitialReady());
        Assert.True(ads.IsRewardedVideoReady());
        // One interstitial logs the show, raises InterstitialImpression once and sends the
        // Interstitial Shown event with menu=0.
        ads.ShowInterstitial();
        Assert.Contains("ad: interstitial shown", play.All);
        Assert.Contains("Analytics: Interstitial Shown menu=0", play.All);
        Assert.Equal(1, impressions);
        // A video shown while the interstitial's listener is set counts as an interstitial and pays nothing.
        Appodeal.show(Appodeal.REWARDED_VIDEO);
        // The count shows the direct video show landed on the interstitial handler and not the
        // reward handler.
        Assert.Equal(0, rewards);
        Assert.Equal(2, impressions);
        // Going through the controller's own ShowRewardedVideo pays exactly once.
        ads.ShowRewardedVideo();
        Assert.Equal(1, rewards);
        Assert.True(ads.IsBannerReady());
    }

    [Fact]
    public void AdminReportTestScreenAndResumeOnFocus()
    {
        using var play = new Play();
        // Init runs only when no banner object exists yet, so a second BannerAdBehaviour is not
        // created.
        if (!GameObject.Find("BannerAdBehaviour"))
            Advertising.Controller.Init();
        var said = play.Do("tap Report", "tap TestAds", "focus off", "focus on");
        Assert.Contains("SDK report: Appodeal INITED Can Show Banner: True", said);
        Assert.Contains("SDK report: Appodeal INITED SDK Key: local-ad-key", said);
        Assert.Contains("ad: test screen", said);
        // Losing and then regaining focus must produce exactly one resume line.
        Assert.Equal(1, said.Split('\n').Count(l => l == "ad: resume"));
    }

    [Fact]
    public void AdInitWithoutStoredKeyStartsNothingAndTabletNeedsSevenInches()
    {
        using var play = new Play();
        // This reaches KeyStorage's private static cache. Clearing it makes the next Init read the
        // JSON file again instead of reusing a stored instance.
        var cached = typeof(AdvertisingPack.Keys.KeyStorage).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
        var file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "KeyStorage.json");
        // The key file is moved aside so the fresh read finds no key. The finally block moves it
        // back and clears the cache again, so the re-Init and later tests read the real key.
        System.IO.File.Move(file, file + ".away");
        try
        {
            cached.SetValue(null, null);
            // An Init without a stored key creates no banner object.
            new AppodealController().Init();
            Assert.Null(GameObject.Find("BannerAdBehaviour"));
        }
        finally
        {
            System.IO.File.Move(file + ".away", file);
            cached.SetValue(null, null);
            Advertising.Controller.Init();
        }
        var controller = (AppodealController)Advertising.Controller;
        Assert.NotNull(GameObject.Find("BannerAdBehaviour"));
        // IsTablet is private, so reflection calls it before and after the screen change.
        var isTablet = typeof(AppodealController).GetMethod("IsTablet", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.False((bool)isTablet.Invoke(controller, null));
        Engine.SetScreen(1920, 1080, 200);
        Assert.True((bool)isTablet.Invoke(controller, null));
    }

    [Fact]
    public void YouTubeButtonShownByLoadingOpensTheLinkAndResizerStretchesOnKeyU()
    {
        using var play = new Play();
        Assert.Contains("open url: https://www.youtube.com/", play.Do("tap YouTube"));
        // The first Resizer button is tracked because only its x position is compared.
        var button = Object.FindObjectOfType<Resizer>().btn[0].transform;
        float wide = button.position.x;
        Engine.SetScreen(1600, 1200, 400);
        play.Do("wait 0.1");
        // A new screen size alone does not move the button.
        Assert.Equal(wide, button.position.x);
        play.Do("key U");
        // Pressing U repositions it to 0.75 of its earlier x, checked to two decimals.
        Assert.Equal(wide * 0.75f, button.position.x, 2);
    }

    [Fact]
    public void ShowHideFollowsTheMenuAndSoundManagerOutlivesTheScene()
    {
        using var play = new Play();
        var showHide = Object.FindObjectOfType<UIHelpers.ShowHide>();
        Assert.True(showHide.btn1.activeSelf);
        // ShowHide follows menu[0]. One short wait after each change lets it switch btn1 and btn2.
        showHide.menu[0].SetActive(false);
        play.Do("wait 0.02");
        Assert.False(showHide.btn1.activeSelf);
        showHide.menu[0].SetActive(true);
        play.Do("wait 0.02");
        Assert.True(showHide.btn2.activeSelf);
        var sounds = SoundManager.Instance;
        play.Do("tap Play", "wait 0.1");
        // Unity's bool conversion is false for a destroyed object, so this checks that the
        // SoundManager fetched before the scene change survived it.
        Assert.True(sounds);
        // Only one SoundManager exists after the arena loads.
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
        Assert.Contains("sound: musicGame", play.All);
    }

    [Fact]
    public void BarFillsByCellsAndAmountAndColoursByRange()
    {
        using var play = new Play();
        var go = new GameObject("Bar", typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 20);
        var image = go.AddComponent<Image>();
        var dividers = Enumerable.Range(0, 3).Select(i => new GameObject("D" + i, typeof(RectTransform)).transform as RectTransform).ToArray();
        var bar = go.AddComponent<Bar>();
        SceneKit.Set(bar, "image", image);
        SceneKit.Set(bar, "cells", 4);
        SceneKit.Set(bar, "change_color", true);
        SceneKit.Set(bar, "colors", new Dictionary<float, Color> { { 0f, Color.red }, { 0.5f, Color.green }, { 1.5f, Color.black } });
        SceneKit.Set(bar, "dividers", dividers);
        play.Do("wait 0.04");
        // The 200-wide bar has 4 cells, so its 3 dividers sit 200/4 = 50 apart around the centre,
        // at -50, 0 and 50.
        Assert.Equal(new[] { -50f, 0f, 50f }, dividers.Select(d => d.anchoredPosition.x));
        // Colour keys are fill thresholds. The 1.5 key lies above a full bar and is deleted with
        // this log.
        Assert.Contains("1.5 color was deleted in Bar - out of range", play.All);
        bar.Fill(3);
        // Fill(3) on 4 cells sets the amount at once to 3/4 = 0.75. The colour only changes after
        // the wait that follows.
        Assert.Equal(0.75f, image.fillAmount);
        play.Do("wait 0.04");
        // At 0.75 the 0.5 key (green) applies.
        Assert.Equal(Color.green.g, image.color.g);
        bar.Init(0.2f);
        bar.Fill(0.1f);
        play.Do("wait 0.04");
        // After Init(0.2f), Fill(0.1f) gives 0.3. That is below the 0.5 key, so the colour is red,
        // with a green component of 0.
        Assert.Equal(0.3f, image.fillAmount, 3);
        Assert.Equal(0f, image.color.g);
        bar.Fill(5f);
        // An oversized fill is capped at a full bar.
        Assert.Equal(1f, image.fillAmount);
        bar.StartFill(1f);
        play.Do("wait 0.5");
        // StartFill animates over time, so after 0.5 s the amount is only partway up.
        Assert.InRange(image.fillAmount, 0.4f, 0.6f);
        bar.Clear();
        Assert.Equal(0f, image.fillAmount);
    }

    [Fact]
    public void TimerRunsPortionsCallsBackAndEnds()
    {
        using var play = new Play();
        var timer = new GameObject("Clock").AddComponent<Timer>();
        // One short wait lets the new component start before the timer is used.
        play.Do("wait 0.02");
        int triggers = 0, ends = 0, starts = 0;
        timer.CallbackTimeTriggerEnd(() => triggers++);
        timer.CallbackTimeEnd(() => ends++);
        timer.StartTimer(2, () => starts++);
        // A second start on a running timer adds its seconds, so 2 + 1 shows as 00:03. Only the
        // first start's callback runs.
        timer.StartTimer(1, () => starts++);
        Assert.Equal("00:03", timer.ToString());
        Assert.Equal(1, starts);
        Assert.Equal(0.5f, timer.FillPerSec(1));
        play.Do("wait 1.1");
        Assert.Equal(0.5f, timer.LeftToTrigger());
        play.Do("wait 1");
        Assert.Equal(1, triggers);
        // The end of the first portion fires the trigger callback and moves current_portion to 1.
        Assert.Equal(1, timer.current_portion);
        play.Do("wait 1");
        Assert.Equal(1, ends);
        // The last portion's end fires the end callback without another trigger, stops the timer
        // and shows 00:00.
        Assert.Equal(1, triggers);
        Assert.False(timer.go_timer);
        Assert.Equal("00:00", timer.ToString());
        // A start of zero on the stopped timer ends it at once.
        timer.CallbackTimeEnd(() => ends++);
        timer.StartTimer(0);
        // Two end callbacks were registered in all, yet the count rises by one, so only one runs
        // on this end.
        Assert.Equal(2, ends);
        Assert.False(timer.go_timer);
    }

    [Fact]
    public void CryptRoundTripsAndAnswersNullWithoutKeyOrValue()
    {
        var des = Crypt.EncryptTripleDes("coins=300", "secret");
        Assert.NotEqual("coins=300", des);
        Assert.Equal("coins=300", Crypt.DecryptTripleDes(des, "secret"));
        var aes = Crypt.AESEncrypt("coins=300", "secret");
        Assert.Equal("coins=300", Crypt.AESDecrypt(aes, "secret"));
        // A missing key or value gives null instead of ciphertext or plaintext.
        Assert.Null(Crypt.EncryptTripleDes("x", ""));
        Assert.Null(Crypt.DecryptTripleDes("", "secret"));
        Assert.Null(Crypt.AESEncrypt("", "secret"));
        Assert.Null(Crypt.AESDecrypt("x", null));
    }

    [Fact]
    public void AndroidStartHandsTheActivityToThePluginOnTheUiThread()
    {
        using (var desktop = new Play())
            Assert.DoesNotContain("java:", desktop.All);
        using var android = new Play(android: true);
        // On Android the first Java line passes UnityPlayerActivity to a run call.
        Assert.Contains(".run(com.unity3d.player.UnityPlayerActivity)", android.All.Split('\n').First(l => l.StartsWith("java: ")));
    }
}
