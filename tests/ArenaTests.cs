// Arena jobs (J10-J18), through scene 1 as the host builds it, entered from the menu's Play button.
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>Starts the game, taps Play and waits for the first wave to come out of the gate.</summary>
    static Play Fight(string prefs = "{}", float wait = 10f)
    {
        // prefs holds the starting saved values as JSON, keyed as the tests later read them back
        // through PlayerPrefs.
        var play = new Play(prefs);
        play.Do("tap Play", "wait " + wait);
        return play;
    }

    /// <summary>
    /// Expression-bodied, so each use reads Instance afresh instead of holding one object across
    /// the test.
    /// </summary>
    static HandItemController Player => HandItemController.Instance;
    static BotController Bots => BotController.Instance;

    /// <summary>Attacks until the bots are gone or the tries run out; AdminWin first leaves each at health 1.</summary>
    static void KillWave(Play play)
    {
        play.Do("tap AdminWin");
        // At most 30 rounds of one attack and one second each; the loop stops as soon as the list
        // is empty, and Assert.Empty fails if 30 rounds were not enough.
        for (int i = 0; i < 30 && Bots.bots.Count > 0; i++)
            play.Do("tap Attack", "wait 1");
        Assert.Empty(Bots.bots);
    }

    /// <summary>Runs frames until the screen shows the text, for at most the given seconds.</summary>
    static bool Until(Play play, string text, float seconds)
    {
        // Checks before each 0.2 s step, so seconds 2 gives up to 10 checks over 2 s of frames.
        for (float t = 0; t < seconds; t += 0.2f)
        {
            if (play.Screen().Contains(text))
                return true;
            play.Do("wait 0.2");
        }
        return false;
    }

    [Fact]
    public void FightStartCountsDownOpensTheGateAndSpawnsFromTheUpgradesAndLoadout()
    {
        using var play = new Play("{\"healthBar\": 2, \"staminaBar\": 1, \"currentArmour\": 2, \"agilityBar\": 4, \"luckBar\": 3, \"currentLeftHand\": 1, \"currentRightHand\": 2}");
        // At 0.1 s the loading popup is up; by 2.2 s the game popup and the countdown show.
        play.Do("tap Play", "wait 0.1");
        Assert.Contains("popup: loading", play.Screen());
        var said = play.Do("wait 2.1", "screen");
        Assert.Contains("popup: game", said);
        Assert.Contains("Timer: NEXT WAVE IN", said);
        Assert.Contains("Analytics: Level Start level=1; money=0", said);
        Assert.Contains("Timer: 2", play.Do("wait 1", "screen"));
        // After 0.1 + 2.1 + 1 + 3.5 = 6.7 s, three bots with distinct ids are out and waveLevel
        // already reads 2 for wave 1.
        play.Do("wait 3.5");
        Assert.Equal(3, Bots.bots.Count);
        Assert.Equal(3, Bots.bots.Select(b => b.id).Distinct().Count());
        Assert.Equal(2, Bots.waveLevel);
        // Comes from healthBar 2, staminaBar 1 and currentArmour 2; with no prefs, the other tests
        // expect 200 health and 100 stamina.
        Assert.Equal((250f, 120f, 50), (Player.healthMax, Player.staminaMax, Player.armour));
        Assert.Equal((1.7f, 3f, 18f), (Player.critMult, Player.critChance, Player.rationChance));
        // currentLeftHand 1 and currentRightHand 2 give this weapon name and two held weapons.
        Assert.Equal("2hDualSwordAxe", PlayerPrefs.GetString("Weapon"));
        Assert.Equal(2, Player.currentWeapons.Count);
        Assert.All(Bots.bots, b => Assert.Equal(50f, b.health));
        play.Do("wait 3");
        // Three seconds later the gate has swung to -95 degrees about x, checked to within one
        // degree.
        Assert.True(Quaternion.Angle(Quaternion.Euler(-95, 0, 0), Bots.gate.transform.localRotation) < 1f);
    }

    [Fact]
    public void EveryFourthWaveIsABossWave()
    {
        // With IsRestart 1 the fight starts from the saved Wave 4, and IsRestart reads 0
        // afterwards.
        using var play = Fight("{\"IsRestart\": 1, \"Wave\": 4}");
        var boss = Assert.Single(Bots.bots);
        Assert.True(boss.isBoss);
        // The wave counter runs one ahead while the wave is out, so the wave 4 boss has 5 * 50.
        Assert.Equal(250f, boss.health);
        Assert.Equal(0, PlayerPrefs.GetInt("IsRestart"));
    }

    [Fact]
    public void LightAndHeavyAttacksSpendStaminaAndHitTheTarget()
    {
        using var play = Fight();
        Assert.Contains("armour 0", play.Screen());
        var target = Bots.bots[Player.idTarget];
        var said = play.Do("tap Attack", "wait 0.1");
        Assert.Contains("sound: lightSlash", said);
        Assert.True(Player.stamina < Player.staminaMax);
        Assert.Contains(target.behaviour, new[] { Bot.Behaviour.Attack, Bot.Behaviour.Block });
        play.Do("wait 1.5");
        Assert.True(target.health < 50f);
        float before = target.health;
        Assert.Contains("sound: heavySlash", play.Do("tap HeavyAttack", "wait 1.5"));
        // !target also passes if the heavy hit destroyed the bot object.
        Assert.True(!target || target.health < before);
    }

    [Fact]
    public void CritDamageAndTrailComeByLuck()
    {
        // With luckBar 100 the first light swing is expected to crit, with the trail on and
        // damageLight = (int)(baseDamageLight * critMult), e.g. 10 * 1.7 gives 17; two seconds
        // later both are back to normal.
        using var play = Fight("{\"luckBar\": 100}");
        var weapon = Player.currentWeapons[0];
        play.Do("tap Attack", "wait 0.1");
        Assert.True(weapon.trail.active);
        Assert.Equal((int)(weapon.baseDamageLight * Player.critMult), weapon.damageLight);
        play.Do("wait 2");
        Assert.False(weapon.trail.active);
        Assert.Equal(weapon.baseDamageLight, weapon.damageLight);
    }

    [Fact]
    public void BlockingTakesStaminaAndBotsHitArmourThenHealth()
    {
        // currentArmour 1 gives 25 armour, which stays whole through 8 s of blocking while the
        // block sound plays; after 10 s unblocked, armour is gone and health is down.
        using var play = Fight("{\"currentArmour\": 1}");
        play.Do("press Block");
        Assert.True(Player.isBlock);
        play.Do("wait 8");
        Assert.Contains("sound: nonShieldBlock", play.All);
        Assert.Equal(25, Player.armour);
        play.Do("release Block", "wait 10");
        Assert.False(Player.isBlock);
        Assert.True(Player.armour <= 0);
        Assert.True(Player.health < Player.healthMax);
    }

    [Fact]
    public void PlayerDamageRulesForArmourBlockAndEmptyStamina()
    {
        // A 0.1 s wait starts the scene, so the direct calls below run before the first wave is
        // out.
        using var play = Fight(wait: 0.1f);
        var weapon = Player.currentWeapons[0];
        var hit = weapon.HitTrigger.GetComponent<Collider>();
        Player.armour = 5;
        // Sets canBeHit true before each direct OnTriggerEnter with the player's own weapon
        // collider, so every call is tested with the player hittable.
        void Hit()
        {
            Player.canBeHit = true;
            Player.OnTriggerEnter(hit);
        }
        Hit();
        // Armour 5 takes the first hit alone: armour goes to 5 - damageLight and health stays 200.
        Assert.Equal((5 - weapon.damageLight, 200f), (Player.armour, Player.health));
        Hit();
        // The next hit leaves armour 0 and takes the full damageLight from health.
        Assert.Equal((0, 200f - weapon.damageLight), (Player.armour, Player.health));
        Player.Block(true);
        Hit();
        // While blocking, the hit costs stamina (100 - damageLight) and no health.
        Assert.Equal(100f - weapon.damageLight, Player.stamina);
        Player.stamina = 0;
        // Blocking with no stamina lets the hit through to health, a second damageLight off 200.
        Hit();
        Assert.Equal(200f - 2 * weapon.damageLight, Player.health);
        Assert.Contains("sound: heavyStrike", play.All);
        Player.health = 1;
        // A hit at health 1 ends the fight: timeScale drops to 0 and the revival popup opens.
        Hit();
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("popup: revival", play.Screen());
    }

    [Fact]
    public void BotDamageRulesForBlockAndDeath()
    {
        using var play = Fight();
        var bot = Bots.bots[0];
        var weapon = Player.currentWeapons[0];
        var hit = weapon.HitTrigger.GetComponent<Collider>();
        // With the bot blocking and canAttackHard false, the hit takes damageHard from stamina and
        // leaves health at 50.
        bot.behaviour = Bot.Behaviour.Block;
        bot.canBlock = true;
        float stamina = bot.stamina;
        weapon.canAttackHard = false;
        bot.OnTriggerEnter(hit);
        Assert.Equal(stamina - weapon.damageHard, bot.stamina);
        Assert.Equal(50f, bot.health);
        // isAlreadyAttacked is reset before each hit that should count; the repeated call below,
        // without a reset, leaves health unchanged.
        bot.isAlreadyAttacked = false;
        bot.behaviour = Bot.Behaviour.Attack;
        weapon.canAttackHard = true;
        bot.OnTriggerEnter(hit);
        Assert.Equal(50f - weapon.damageLight, bot.health);
        bot.OnTriggerEnter(hit);
        Assert.Equal(50f - weapon.damageLight, bot.health);
        bot.isAlreadyAttacked = false;
        // At health 1, the next hit kills the bot.
        bot.health = 1;
        bot.OnTriggerEnter(hit);
        Assert.False(bot.isAlive);
    }

    [Fact]
    public void BotsCloseInBlockAndAttackOnTheirOwn()
    {
        using var play = Fight();
        // Takes a bot the player is not targeting; it starts in MoveToAttack.
        var bot = Bots.bots.First(b => b.id != Player.idTarget);
        Assert.Equal(Bot.Behaviour.MoveToAttack, bot.behaviour);
        var seen = new System.Collections.Generic.HashSet<Bot.Behaviour>();
        // 40 half-second waits, 20 s in all, in which it must attack, end within 0.5 of its melee
        // point and hurt the player.
        for (int i = 0; i < 40; i++)
        {
            play.Do("wait 0.5");
            seen.Add(bot.behaviour);
        }
        Assert.Contains(Bot.Behaviour.Attack, seen);
        Assert.True(Vector3.Distance(bot.transform.position, bot.currentPointMelee.position) < 0.5f);
        Assert.True(Player.health < Player.healthMax);
    }

    [Fact]
    public void KillingTheWavePaysClearsItAndStartsTheNext()
    {
        using var play = Fight("{\"currency\": 10}");
        KillWave(play);
        var game = GameController.Instance;
        Assert.Equal(3, game.killNonBossCount);
        // 3 * CeilToInt(2 / 2f) = 3 * 1 = 3.
        Assert.Equal(3 * Mathf.CeilToInt(2 / 2f), game.subCurrency);
        Assert.True(Until(play, "Timer: WAVE 1 CLEARED", 2));
        // Clearing wave 1 saves Wave 2, and within 8 s the next countdown shows.
        Assert.Equal(2, PlayerPrefs.GetInt("Wave"));
        Assert.True(Until(play, "Timer: NEXT WAVE IN", 8));
        play.Do("wait 5");
        Assert.Equal(3, Bots.bots.Count);
        // Wave 2's three bots have 75 health, against wave 1's 50.
        Assert.All(Bots.bots, b => Assert.Equal(75f, b.health));
    }

    [Fact]
    public void TheLastWaveEndsInTheWinWithItsCoins()
    {
        using var play = Fight("{\"IsRestart\": 1, \"Wave\": 24, \"currency\": 10}");
        KillWave(play);
        // Clearing wave 24 gives subCurrency 25 * 4 = 100.
        Assert.Equal(25 * 4, GameController.Instance.subCurrency);
        Assert.True(Until(play, "Timer: LAST WAVE CLEARED", 2));
        var said = play.Do("wait 7", "screen");
        Assert.Contains("popup: win", said);
        // The saved 10 plus the wave's 100 plus 104 give 214, which is saved, and Wave is reset to
        // 0.
        Assert.Contains("WinMoney: " + (10 + 100 + 104), said);
        Assert.Equal(214, PlayerPrefs.GetInt("currency"));
        Assert.Equal(0, PlayerPrefs.GetInt("Wave"));
    }

    [Fact]
    public void EatingARationRegeneratesAndRefills()
    {
        using var play = Fight("{\"ration\": 2}", 2.5f);
        // Health 100 and stamina 10 make both the refill and the regeneration visible.
        Player.health = 100;
        Player.stamina = 10;
        var said = play.Do("tap Eat", "screen");
        Assert.Contains("sound: eatRation", said);
        Assert.Contains("Rations: 1", said);
        Assert.Equal(1, PlayerPrefs.GetInt("ration"));
        // Precision 0 compares the two floats rounded to whole numbers.
        Assert.Equal(Player.staminaMax, Player.stamina, 0);
        play.Do("wait 1");
        // One second of regeneration should lift health from 100 into the range 120 to 130.
        Assert.InRange(Player.health, 120f, 130f);
        // Two taps with one ration left: the count stops at 0.
        play.Do("tap Eat", "tap Eat");
        Assert.Equal(0, PlayerPrefs.GetInt("ration"));
    }

    [Fact]
    public void SwipeChangesTargetEitherWayAtMostEveryTwoSeconds()
    {
        using var play = Fight("{}", 8f);
        Assert.Equal(0, Player.idTarget);
        play.Do("swipe -5");
        // From target 0, swipe -5 goes to 2 of the three bots; a swipe 5 right after is ignored;
        // after 2.1 s, swipe 5 goes from 2 back to 0.
        Assert.Equal(2, Player.idTarget);
        play.Do("swipe 5");
        Assert.Equal(2, Player.idTarget);
        play.Do("wait 2.1", "swipe 5");
        Assert.Equal(0, Player.idTarget);
    }

    [Fact]
    public void DeathRestartsOrGivesUpWithTheFightsCoinsPaidOnceAndPauseMenuShopCheatWork()
    {
        using var play = Fight("{\"currency\": 10}");
        // The fight's 5 coins plus the saved 10 give 15 at RestartLose; after another fight with
        // 5, GiveUp gives 15 + 5 = 20, so each fight's coins are paid once.
        GameController.Instance.subCurrency = 5;
        Player.health = 0;
        Player.armour = 0;
        // Health and armour at 0 bring up the revival popup within 6 s.
        play.Do("wait 6");
        Assert.Contains("popup: revival", play.Screen());
        play.Do("tap RestartLose", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(15, PlayerPrefs.GetInt("currency"));
        play.Do("wait 3", "tap Pause");
        Assert.Contains("popup: pause", play.Screen());
        Assert.Equal(0f, Time.timeScale);
        play.Do("tap Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("popup: game", play.Screen());
        play.Do("tap Cheat", "wait 0.1");
        // Cheat jumps waveLevel to 24; RestartPause below brings it back to 1.
        Assert.Equal(24, Bots.waveLevel);
        play.Do("wait 3", "tap Pause", "tap MenuPause", "wait 0.1");
        Assert.Contains("popup: menu", play.Screen());
        play.Do("tap Play", "wait 3", "tap Pause", "tap RestartPause", "wait 0.1");
        Assert.Equal(1, Bots.waveLevel);
        play.Do("wait 10");
        GameController.Instance.subCurrency = 5;
        Player.health = 0;
        Player.armour = 0;
        play.Do("wait 6");
        var said = play.Do("tap GiveUp", "screen");
        Assert.Contains("popup: lose", said);
        Assert.Contains("LoseMoney: 20", said);
        Assert.Contains("Analytics: Level Lose level=2", said);
        Assert.Equal(20, PlayerPrefs.GetInt("currency"));
        Assert.Contains("popup: shop", play.Do("tap Shop", "wait 0.2", "screen"));
    }

    [Fact]
    public void ArenaAdminAddsCoinsClearsDataAndWinsTheLevel()
    {
        using var play = Fight("{\"currency\": 10}");
        play.Do("tap AdminWin");
        Assert.All(Bots.bots, b => Assert.Equal(1f, b.health));
        play.Do("tap AdminAddMoney", "wait 0.1");
        int added = PlayerPrefs.GetInt("currency") - 10;
        // At least 50 coins are added, and the menu opens.
        Assert.True(added >= 50);
        Assert.Contains("popup: menu", play.Screen());
        // The next fight adds the same again, not once more for the fight before it.
        play.Do("tap Play", "wait 3", "tap AdminAddMoney", "wait 0.1");
        Assert.Equal(10 + 2 * added, PlayerPrefs.GetInt("currency"));
        play.Do("tap Play", "wait 3", "tap AdminClearPrefs", "wait 0.1");
        // AdminClearPrefs deletes the saved keys, Weapon among them.
        Assert.False(PlayerPrefs.HasKey("Weapon"));
    }
}
