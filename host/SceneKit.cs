// Small helpers the host's scene builders share: UI objects, buttons, texts and prefabs made in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using TELLEREN;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneKit
{
    /// <summary>A blank sprite: the scenes carry no art.</summary>
    public static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A UI object under parent, centred at pos (screen pixels relative to the parent) with the given size.</summary>
    public static RectTransform UI(string name, Transform parent, float x, float y, float w, float h)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null)
            rt.SetParent(parent, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float w = 200, float h = 40)
    {
        var t = UI(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    public static Image Picture(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool raycastTarget = false)
    {
        var im = UI(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        im.sprite = Blank(name);
        im.raycastTarget = raycastTarget;
        return im;
    }

    /// <summary>A button with an Image (the raycast target) and a child Text; onClick runs action when given.</summary>
    public static Button Btn(string name, Transform parent, string caption, UnityAction action = null, float x = 0, float y = 0, float w = 160, float h = 60)
    {
        var rt = UI(name, parent, x, y, w, h);
        var im = rt.gameObject.AddComponent<Image>();
        im.sprite = Blank(name);
        var b = rt.gameObject.AddComponent<Button>();
        Label(name + "Text", rt, caption, 0, 0, w, h);
        if (action != null)
            b.onClick.AddListener(action);
        return b;
    }

    /// <summary>Adds an EventTrigger entry, as a scene wires pointer down, up or drag in the editor.</summary>
    public static void Trigger(GameObject go, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        var et = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(action);
        et.triggers.Add(entry);
    }

    /// <summary>An inactive root that holds prefabs, as assets do in the engine.</summary>
    public static Transform PrefabRoot()
    {
        var root = new GameObject("Prefabs");
        root.SetActive(false);
        return root.transform;
    }

    public static AudioSource Sound(Transform parent, string name, float length = 1f, bool loop = false)
    {
        var a = Obj(name, parent, Vector3.zero).AddComponent<AudioSource>();
        a.clipLength = length;
        a.loop = loop;
        return a;
    }

    public static CallQueueRunner.CallAction Act(CallQueueRunner.ActionType type, string name = "", string keys = "", string values = "")
    {
        return new CallQueueRunner.CallAction { aType = type, evtName = name, evtKeys = keys, evtValues = values };
    }

    /// <summary>Adds a queue to the object's CallQueueRunner (made on first use, without its default queue).</summary>
    public static void Queue(GameObject go, CallQueueRunner.ExecuteOn on, params CallQueueRunner.CallAction[] actions)
    {
        var runner = go.GetComponent<CallQueueRunner>();
        if (!runner)
        {
            runner = go.AddComponent<CallQueueRunner>();
            runner.callActionQueues.Clear();
        }
        runner.callActionQueues.Add(new CallQueueRunner.CallQueue { executeOn = on, queue = new List<CallQueueRunner.CallAction>(actions) });
    }

    /// <summary>
    /// The SoundManager with one AudioSource per field, named after the field (the music and the low-stamina
    /// sound loop). Each scene holds one; the SoundManager kept from an earlier scene outlives it.
    /// </summary>
    public static void Sounds()
    {
        var sm = new GameObject("SoundManager").AddComponent<SoundManager>();
        foreach (var f in typeof(SoundManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            bool loop = f.Name.StartsWith("music") || f.Name == "lowStamina";
            f.SetValue(sm, Sound(sm.transform, f.Name, loop ? 60f : 1f, loop));
        }
    }

    /// <summary>Sets a field, public or private [SerializeField], as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
