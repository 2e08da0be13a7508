// The console host: does the engine's part. It builds the two scenes, runs frames of 1/50 s and passes on what the player types.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Simulated frame length in seconds (1/50 s); each Step advances the engine by this much.
    /// </summary>
    public const float Frame = 0.02f;

    public static void Main(string[] args)
    {
        // "--android" anywhere among the arguments selects the Android platform; otherwise
        // LinuxPlayer is used.
        Start(args.Contains("--android"));
        Run(Console.In);
    }

    /// <summary>Sets the platform and screen, calls the start-up methods, registers the scenes and opens scene 0.</summary>
    public static void Start(bool android)
    {
        Engine.Reset();
        // Platform and screen are set before the start-up methods run, so those methods can read
        // them.
        Engine.Platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Engine.SetScreen(1920, 1080, 400);
        Engine.CallStartupMethods(typeof(MenuController).Assembly);
        // Both scenes are registered by index before LoadScene(0) opens the menu scene.
        Engine.RegisterScene(0, Scene0.Build);
        Engine.RegisterScene(1, Scene1.Build);
        Engine.LoadScene(0);
    }

    public static void Run(TextReader input)
    {
        string line;
        // Reads commands until input ends or a quit arrives; Engine.Quit runs in both cases.
        while ((line = input.ReadLine()) != null)
        {
            if (!Command(line))
                break;
        }
        Engine.Quit();
    }

    /// <summary>Carries out one typed command; false after quit.</summary>
    public static bool Command(string line)
    {
        // Splits on runs of spaces, so "wait  1.5" gives ["wait", "1.5"]; a blank line is skipped
        // and costs no frame.
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        // Only the first argument goes into arg; drag takes its second one from parts[2].
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                // Invariant culture makes "0.5" parse the same on every locale; a malformed or
                // missing number throws out of Command.
                Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                return true;
            case "screen":
                Screen();
                return true;
            case "tap":
                // Takes the first active object with that name that has a Button, skipping
                // same-named objects without one.
                var button = Engine.AllGameObjects.Where(g => g.name == arg && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                // A missing or non-interactable button is reported and the command returns before
                // any frame is stepped.
                if (button == null || !button.interactable)
                    return Say("no button " + arg);
                Engine.Guard(button.onClick.Invoke);
                break;
            case "press":
            case "release":
                var target = Find(arg);
                if (target == null)
                    return Say("nothing named " + arg);
                var data = new PointerEventData { position = Centre(target) };
                // Press and release share this branch: the Where filters call only down handlers
                // for press and only up handlers for release.
                foreach (var h in target.GetComponents<IPointerDownHandler>().Where(_ => parts[0] == "press"))
                    Engine.Guard(() => h.OnPointerDown(data));
                foreach (var h in target.GetComponents<IPointerUpHandler>().Where(_ => parts[0] == "release"))
                    Engine.Guard(() => h.OnPointerUp(data));
                break;
            case "drag":
                // Drag steps its own frames, so it returns here instead of reaching the shared
                // Step at the end.
                return Drag(arg, parts.Length > 2 ? parts[2] : "");
            case "swipe":
                // Sets the "Mouse X" axis and steps one frame. It then sends one OnDrag to the
                // first active EventTrigger with a Drag entry. "swipe 30" gives delta (30, 0) and
                // costs two frames with the final Step.
                float dx = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                Engine.SetAxis("Mouse X", dx);
                Engine.Step(Frame);
                var panel = Engine.AllGameObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<EventTrigger>())
                    .FirstOrDefault(t => t != null && t.triggers.Any(e => e.eventID == EventTriggerType.Drag));
                if (panel != null)
                    Engine.Guard(() => panel.OnDrag(new PointerEventData { position = Centre(panel.gameObject), delta = new Vector2(dx, 0) }));
                break;
            case "key":
                // Key names parse case-insensitively, so "space" and "Space" both give
                // KeyCode.Space; an unknown name throws.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "focus":
                // Any argument other than "on", or none at all, turns focus off.
                Engine.Focus(arg == "on");
                break;
            default:
                return Say("unknown command " + parts[0]);
        }
        // Every command that reaches here costs exactly one frame.
        Engine.Step(Frame);
        return true;
    }

    static bool Say(string text)
    {
        Engine.Write(text);
        return true;
    }

    public static void Wait(float seconds)
    {
        // The 1e-4 slack stops float error from adding a frame: "wait 0.1" steps 5 frames, not 6,
        // and zero or negative steps none.
        for (float t = 0; t < seconds - 1e-4f; t += Frame)
            Engine.Step(Frame);
    }

    static GameObject Find(string name) => Engine.AllGameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    /// <summary>
    /// The 3D position converts to 2D by dropping z.
    /// </summary>
    static Vector2 Centre(GameObject go) => go.transform.position;

    /// <summary>Drags one UI object onto another through its drag handlers and the canvas raycaster, as a finger does.</summary>
    static bool Drag(string from, string to)
    {
        GameObject source = Find(from), target = Find(to);
        if (source == null || target == null)
            return Say("nothing named " + (source == null ? from : to));
        // Requires a GraphicRaycaster on the source or a parent. pointerPressRaycast gets the
        // first hit, or a default result when nothing is hit.
        var raycaster = source.GetComponentInParent<GraphicRaycaster>();
        var data = new PointerEventData { pointerId = 0, position = Centre(source) };
        var hits = new System.Collections.Generic.List<RaycastResult>();
        raycaster.Raycast(data, hits);
        data.pointerPressRaycast = hits.FirstOrDefault();
        data.pointerDrag = source;
        foreach (var h in source.GetComponents<IBeginDragHandler>())
            Engine.Guard(() => h.OnBeginDrag(data));
        // Each phase is followed by a frame, so a drag costs three. Only the source's handlers
        // run; the target just supplies the pointer position.
        Engine.Step(Frame);
        data.position = Centre(target);
        foreach (var h in source.GetComponents<IDragHandler>())
            Engine.Guard(() => h.OnDrag(data));
        Engine.Step(Frame);
        foreach (var h in source.GetComponents<IEndDragHandler>())
            Engine.Guard(() => h.OnEndDrag(data));
        Engine.Step(Frame);
        return true;
    }

    /// <summary>What a player sees: the open popup, each active text, the HUD bars and the bots on the field.</summary>
    public static void Screen()
    {
        var popups = UnityEngine.Object.FindObjectOfType<PopupManager>();
        // Without a PopupManager in the scene this prints "none"; otherwise it prints the static
        // current_name_popup.
        Engine.Write("popup: " + (popups != null ? PopupManager.current_name_popup : "none"));
        foreach (var t in Engine.AllGameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()))
        {
            // Lists only enabled Text components whose text is not blank.
            if (t.enabled && t.text.Trim().Length > 0)
                Engine.Write(t.name + ": " + t.text);
        }
        var hands = UnityEngine.Object.FindObjectOfType<HandItemController>();
        if (hands != null)
            Engine.Write($"bars: health {hands.hpRect.sizeDelta.x:F0} stamina {hands.staminaRect.sizeDelta.x:F0} armour {hands.armourRect.sizeDelta.x:F0}");
        var bots = UnityEngine.Object.FindObjectOfType<BotController>();
        if (bots != null)
        {
            // Null entries in the list are skipped; " boss" and " dying" are appended when those
            // flags say so.
            foreach (var b in bots.bots.Where(b => b != null))
                Engine.Write($"bot {b.id}: health {b.health:F0} {b.behaviour}{(b.isBoss ? " boss" : "")}{(b.isAlive ? "" : " dying")}");
        }
    }
}
