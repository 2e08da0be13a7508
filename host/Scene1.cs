// Scene 1, the arena, built in code with the fewest objects that make the arena's jobs work.
//
// Names a player types (all unique among active objects):
//   game HUD (popup "game"):  tap Attack | tap HeavyAttack | tap Eat | tap Pause | tap Cheat
//                             press Block / release Block   (the block panel)
//                             swipe DX                       (the Swipe panel: change target)
//   popup "pause":            tap Resume | tap RestartPause | tap MenuPause
//   popup "revival":          tap GiveUp | tap RestartLose
//   popup "lose":             tap MenuLose | tap Shop
//   popup "win":              tap MenuWin
//   admin panel (always on):  tap AdminClearPrefs | tap AdminAddMoney | tap AdminWin
// Texts on `screen`: Rations, Timer, LoseMoney, LoseRations, WinMoney, WinRations and the popups'
// titles; the HUD bars are HealthBar, StaminaBar and ArmourBar.
// Other objects: Player / PlayerCamera / Hands with the weapons LeftDagger, RightDagger, LeftSword,
// RightSword, LeftAxe, RightAxe, Spear, GreatSword and the shields LeftShield, RightShield (shared by
// the loadouts); HitZone; Arena (GameController, BotController); Gate; Spawn0..2; Canvas
// (PopupManager) with PopupLoading, PopupGame, PopupPause, PopupLose, PopupRevival, PopupWin and
// Admin; prefabs BotAggressor, BotBalance, BotDefender, Boss, ShieldBoss, ParticleDeath, HelmAndWeapons.
//
// Geometry: the player at the origin faces its target; bots stand on HitZone's melee ring (radius 3,
// 4 for 2hSpear/2hSword). A player's weapon "Hit" trigger sits 2.2 (3.2 for two-handers) in front of
// Hands with radius 1, so it reaches the target bot's collider (0.5) but neither its own (0.3) nor
// the bots on the next points; a bot's "Hit" sits 2.6 in front of it with radius 1.5, reaching the
// player on either ring but not its own collider.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TELLEREN;
using UnityStandardAssets.Characters.FirstPerson;

public static class Scene1
{
    static readonly string[] Kinds = { "Dagger", "Sword", "Axe" };
    static readonly int[] KindDamage = { 15, 20, 25 };
    static readonly float[] KindSpeed = { 1.5f, 1.2f, 1f };
    static readonly float[] KindWait = { 0.2f, 0.3f, 0.4f };

    public static void Build()
    {
        var prefabs = SceneKit.PrefabRoot();
        SceneKit.Sounds();
        var hands = BuildPlayer();
        BuildUI(hands, BuildArena(prefabs, hands.rgp.gameObject));
    }

    /// <summary>A weapon with its trail and an inactive trigger named "Hit" reach in front of it.</summary>
    static Weapon MakeWeapon(string name, Transform parent, int damage, float speed, float wait, float reach, float hitRadius, Weapon.GripOfArms grip)
    {
        var go = SceneKit.Obj(name, parent, Vector3.zero);
        var w = go.AddComponent<Weapon>();
        w.trail = go.AddComponent<WTrail.MehWeaponTrail>();
        w.damageLight = damage;
        w.damageHard = damage * 3 / 2;
        w.animspeedLight = speed;
        w.animspeedHard = speed * 0.8f;
        w.attackWaitLight = wait;
        w.attackWaitHard = wait * 2;
        w.canAttackLight = true;
        w.canAttackHard = true;
        w.grip = grip;
        w.HitTrigger = SceneKit.Obj("Hit", go.transform, new Vector3(0, 0, reach));
        var c = w.HitTrigger.AddComponent<Collider>();
        c.radius = hitRadius;
        c.isTrigger = true;
        w.HitTrigger.SetActive(false);
        return w;
    }

    static RuntimeAnimatorController Controller(string name)
    {
        var c = ScriptableObject.CreateInstance<RuntimeAnimatorController>();
        c.name = name;
        return c;
    }

    /// <summary>The player: Player (first-person controller) / PlayerCamera / Hands (HandItemController) / weapons.</summary>
    static HandItemController BuildPlayer()
    {
        var root = new GameObject("Player");
        var rgp = root.AddComponent<RigidbodyFirstPersonController>();
        rgp.cam = SceneKit.Obj("PlayerCamera", root.transform, Vector3.zero).AddComponent<Camera>();

        var hands = SceneKit.Obj("Hands", rgp.cam.transform, Vector3.zero);
        var hic = hands.AddComponent<HandItemController>();
        hic.rgp = rgp;
        hic.animator = hands.AddComponent<Animator>();
        hands.AddComponent<Collider>().radius = 0.3f;
        hic.currentWeapons = new List<Weapon>();
        hic.staminaRegRate = 10;
        hic.stamiaDecreaseAttack = 10;
        hic.stamiaDecreaseRun = 5;
        hic.maxlengthHP = hic.maxlengthStamina = hic.maxlengthArmour = 400;
        hic.canBeHit = true;
        hic.canChangeCam = true;

        GameObject Held(string name, int damage, float speed, float wait, float reach, Weapon.GripOfArms grip)
        {
            var go = MakeWeapon(name, hands.transform, damage, speed, wait, reach, 1f, grip).gameObject;
            go.SetActive(false);
            return go;
        }
        GameObject HeldShield(string name)
        {
            var go = SceneKit.Obj(name, hands.transform, Vector3.zero);
            go.AddComponent<Shield>();
            go.SetActive(false);
            return go;
        }

        var left = new GameObject[Kinds.Length];
        var right = new GameObject[Kinds.Length];
        for (int i = 0; i < Kinds.Length; i++)
        {
            left[i] = Held("Left" + Kinds[i], KindDamage[i], KindSpeed[i], KindWait[i], 2.2f, Weapon.GripOfArms.OneHand);
            right[i] = Held("Right" + Kinds[i], KindDamage[i], KindSpeed[i], KindWait[i], 2.2f, Weapon.GripOfArms.OneHand);
        }
        var leftShield = HeldShield("LeftShield");
        var rightShield = HeldShield("RightShield");
        var spear = Held("Spear", 30, 1f, 0.4f, 3.2f, Weapon.GripOfArms.TwoHand);
        var greatSword = Held("GreatSword", 35, 0.9f, 0.5f, 3.2f, Weapon.GripOfArms.TwoHand);

        // Every name MenuController.StartGame makes, each with its own animator controller.
        hic.handWeaponDummies = new Dictionary<string, Dummy>();
        void Loadout(string key, params GameObject[] objs)
        {
            var anim = Controller(key);
            anim.AddState("Attack", "boolAttack", 0.6f, ScriptableObject.CreateInstance<TrailController>());
            anim.AddState("Block", "boolBlock", 0.5f);
            hic.handWeaponDummies[key] = new Dummy { anim = anim, obj = new List<GameObject>(objs) };
        }
        for (int i = 0; i < Kinds.Length; i++)
        {
            Loadout("1hR" + Kinds[i], right[i]);
            Loadout("1hL" + Kinds[i], left[i]);
            Loadout("1hR" + Kinds[i] + "AndShield", right[i], leftShield);
            Loadout("1hL" + Kinds[i] + "AndShield", left[i], rightShield);
            for (int j = 0; j < Kinds.Length; j++)
                Loadout("2hDual" + Kinds[i] + Kinds[j], left[i], right[j]);
        }
        Loadout("2hSpear", spear);
        Loadout("2hSword", greatSword);
        return hic;
    }

    /// <summary>HitZone, BotController and GameController ("Arena"), the gate, the spawn points and the bot prefabs.</summary>
    static GameController BuildArena(Transform prefabs, GameObject player)
    {
        var zone = new GameObject("HitZone").AddComponent<HitZone>();
        zone.player = player;
        zone.meleeNum = 8;
        zone.fleeNum = 8;
        zone.listToFollowMelee = new List<HitZone.HitZoneDummy>();
        zone.listToFollowFlee = new List<HitZone.HitZoneDummy>();

        var arena = new GameObject("Arena");
        var gc = arena.AddComponent<GameController>();
        gc.seconds = 3;
        var bc = arena.AddComponent<BotController>();
        bc.bots = new List<Bot>();
        bc.gate = SceneKit.Obj("Gate", null, new Vector3(0, 0, 12));

        var botAnim = Controller("Bot");
        botAnim.AddState("Death", "isDeath", 1f, ScriptableObject.CreateInstance<DeathController>());
        botAnim.AddState("GetHit", "getHit", 0.4f);
        botAnim.AddState("Attack", "needToAttack", 0.8f, ScriptableObject.CreateInstance<BotTrailController>());
        botAnim.AddState("Block", "needBlock", 0.5f);
        var particle = SceneKit.Obj("ParticleDeath", prefabs, Vector3.zero);
        var helm = SceneKit.Obj("HelmAndWeapons", prefabs, Vector3.zero);

        Bot MakeBot(string name, Bot.Type type, bool boss, int damage)
        {
            var go = SceneKit.Obj(name, prefabs, Vector3.zero);
            var bot = go.AddComponent<Bot>();
            bot.type = type;
            bot.isBoss = boss;
            bot.hasShield = type == Bot.Type.defender;
            bot.behaviour = Bot.Behaviour.MoveToAttack;
            bot.anim = go.AddComponent<Animator>();
            bot.anim.runtimeAnimatorController = botAnim;
            bot.agent = go.AddComponent<NavMeshAgent>();
            bot.agent.speed = 3.5f;
            bot.agent.stoppingDistance = 0.1f;
            go.AddComponent<Collider>().radius = 0.5f;
            bot.stamina = bot.staminaMax = 50;
            bot.staminaRegRate = 5;
            bot.stamiaDecreaseRun = 3;
            bot.stamiaDecreaseAttack = 10;
            bot.maxFleeTime = 2;
            bot.maxMoveToAttackTime = 1;
            bot.maxBlockTime = type == Bot.Type.defender ? 2 : 1;
            bot.maxAttackTime = 2;
            bot.canFlee = bot.canMoveToAttack = bot.canBlock = bot.canAttack = true;
            bot.currentWeapons = new List<Weapon> { MakeWeapon("BotWeapon", go.transform, damage, 1f, 0.5f, 2.6f, 1.5f, Weapon.GripOfArms.OneHand) };
            bot.prefabParticleDeath = particle;
            bot.prefabHelmAndWeapons = helm;
            return bot;
        }
        var aggressor = MakeBot("BotAggressor", Bot.Type.aggressor, false, 20);
        var balance = MakeBot("BotBalance", Bot.Type.balance, false, 15);
        var defender = MakeBot("BotDefender", Bot.Type.defender, false, 12);
        var boss = MakeBot("Boss", Bot.Type.aggressor, true, 30);
        var shieldBoss = MakeBot("ShieldBoss", Bot.Type.defender, true, 25);

        // Spawn points beyond the flee ring, by the gate.
        var spawns = new List<GameObject>();
        for (int i = 0; i < 3; i++)
            spawns.Add(SceneKit.Obj("Spawn" + i, null, new Vector3(4 * (i - 1), 0, i == 1 ? 11 : 10)));

        // Simple waves: 3 bots drawn from the first k kinds; boss waves: one boss, two for keys 3 and 4.
        var simple = new List<Bot> { aggressor, balance, defender };
        bc.simpleWave = new Dictionary<int, BotController.Level>();
        for (int k = 1; k <= 3; k++)
            bc.simpleWave[k] = new BotController.Level { enemies = simple.GetRange(0, k), dummies = spawns };
        bc.bossWave = new Dictionary<int, BotController.Level>();
        for (int k = 0; k <= 5; k++)
        {
            var enemies = k == 3 || k == 4 ? new List<Bot> { boss, shieldBoss } : new List<Bot> { boss };
            bc.bossWave[k] = new BotController.Level { enemies = enemies, dummies = spawns.GetRange(0, enemies.Count) };
        }
        return gc;
    }

    /// <summary>The canvas: PopupManager and its popups, the game HUD and buttons, the admin panel.</summary>
    static void BuildUI(HandItemController hic, GameController gc)
    {
        var canvas = SceneKit.UI("Canvas", null, 960, 540, 1920, 1080);
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        var pm = canvas.gameObject.AddComponent<PopupManager>();
        pm.popups = new Dictionary<string, GameObject>();

        InfoPopup Popup(string key, string title)
        {
            string name = char.ToUpper(key[0]) + key.Substring(1);
            var rt = SceneKit.UI("Popup" + name, canvas, 0, 0, 1920, 1080);
            var info = rt.gameObject.AddComponent<InfoPopup>();
            if (title != null)
                info.title = SceneKit.Label(name + "Title", rt, title, 0, 300, 600, 80);
            pm.popups[key] = rt.gameObject;
            return info;
        }
        void Results(InfoPopup p, string prefix)
        {
            p.additional_fields = new Dictionary<string, Text>
            {
                { "money", SceneKit.Label(prefix + "Money", p.transform, "0", -150, 150) },
                { "ration", SceneKit.Label(prefix + "Rations", p.transform, "0", 150, 150) },
            };
        }
        // A centred row of buttons.
        void Row(Transform parent, float y, params (string name, string caption, UnityAction action)[] buttons)
        {
            for (int i = 0; i < buttons.Length; i++)
                SceneKit.Btn(buttons[i].name, parent, buttons[i].caption, buttons[i].action, (i - (buttons.Length - 1) / 2f) * 200, y);
        }

        Popup("loading", "LOADING");

        var game = Popup("game", null).transform;
        SceneKit.Queue(game.gameObject, CallQueueRunner.ExecuteOn.OnEnable, SceneKit.Act(CallQueueRunner.ActionType.SwitchMenu, keys: "Game"),
            SceneKit.Act(CallQueueRunner.ActionType.CallEvent, "Level Start", "level", "%level%"));
        var swipe = SceneKit.Picture("Swipe", game, 0, 0, 1000, 600, true).gameObject;
        SceneKit.Trigger(swipe, EventTriggerType.Drag, e => HandItemController.Instance.ChangeView(true));
        var block = SceneKit.Picture("Block", game, -750, -350, 300, 300, true).gameObject;
        SceneKit.Trigger(block, EventTriggerType.PointerDown, e => HandItemController.Instance.Block(true));
        SceneKit.Trigger(block, EventTriggerType.PointerUp, e => HandItemController.Instance.Block(false));
        RectTransform HudBar(string name, float y)
        {
            return SceneKit.Picture(name, game, -600, y, 400, 30).rectTransform;
        }
        hic.hpRect = HudBar("HealthBar", 500);
        hic.staminaRect = HudBar("StaminaBar", 460);
        hic.armourRect = HudBar("ArmourBar", 420);
        gc.textRations = SceneKit.Label("Rations", game, "0", 300, 480);
        gc.timerTxt = SceneKit.Label("Timer", game, "", 0, 250, 400, 80);
        Row(game, -400,
            ("Attack", "ATTACK", () => HandItemController.Instance.Attack()),
            ("HeavyAttack", "HEAVY", () => HandItemController.Instance.AttackHard()),
            ("Eat", "EAT", gc.Eat));
        Row(game, 400, ("Pause", "PAUSE", gc.OnPause), ("Cheat", "CHEAT", gc.OnCheat));

        Row(Popup("pause", "PAUSE").transform, 0,
            ("Resume", "RESUME", () => { gc.UnPause(); PopupManager.Instance.Hide(); }),
            ("RestartPause", "RESTART", gc.OnRestartPause),
            ("MenuPause", "MENU", gc.OnMenu));

        var lose = Popup("lose", "YOU LOSE");
        SceneKit.Queue(lose.gameObject, CallQueueRunner.ExecuteOn.OnEnable, SceneKit.Act(CallQueueRunner.ActionType.CallEvent, "Level Lose", "level", "%level%"));
        Results(lose, "Lose");
        Row(lose.transform, 0,
            ("MenuLose", "MENU", gc.OnMenu),
            ("Shop", "SHOP", gc.OnShop));

        Row(Popup("revival", "YOU DIED").transform, 0,
            ("GiveUp", "GIVE UP", () => { PopupManager.Instance.Hide(); gc.OnLose(); }),
            ("RestartLose", "RESTART", gc.OnRestartLose));

        var win = Popup("win", "YOU WIN");
        Results(win, "Win");
        Row(win.transform, 0, ("MenuWin", "MENU", gc.OnMenu));

        Row(SceneKit.UI("Admin", canvas, 0, -500, 700, 80), 0,
            ("AdminClearPrefs", "CLEAR", GameEvents.ClearPrefs),
            ("AdminAddMoney", "+50", () => GameEvents.AddMoney(50)),
            ("AdminWin", "WIN", GameEvents.WinLevel));
    }
}
