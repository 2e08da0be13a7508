/*
 * Shows and hides named popup windows from an inspector-filled dictionary, keeping a stack so that
 * Hide closes the most recent one and makes the one beneath it current. Static fields expose the
 * current popup's name and its InfoPopup. Actions added through CallbackOpenPopup run once on the
 * next Show and are then replaced by an empty action. Awake hides every popup and then opens
 * "loading".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class PopupManager : SerializedMonoBehaviour
{
    static PopupManager instance;
    [OdinSerialize]
    [Tooltip("Список всех окон с именами (все имена должны быть разными)")]
    public Dictionary<string, GameObject> popups;
    [Tooltip("Стек открытых окон")]
    private Stack<string> stack;
    [Tooltip("Какое окно сейчас открыто")]
    public static string current_name_popup;
    [Tooltip("Информация о текущем открытом окне")]
    public static InfoPopup current_info_popup;
    [Tooltip("Если нужно что-то вызвать при открытии окна")]
    static UnityEngine.Events.UnityAction onOpenPopup = () => { NullFunc(); };
    
    public static PopupManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<PopupManager>();

            return instance;
        }
    }

    public static void CallbackOpenPopup(UnityEngine.Events.UnityAction action)
    {
        onOpenPopup += action;
    }

    static void ClearOpenPopup()
    {
        onOpenPopup = () => { NullFunc(); };
    }

    static void NullFunc()
    {

    }

    //определяем стек всех окон
    void Awake()
    {
        stack = new Stack<string>();
        foreach(KeyValuePair<string, GameObject> p in popups)
            p.Value.SetActive(false);

        Show("loading");
    }

    //показать окно
    public void Show(string _name)
    {
        // The name must be a key in popups, or the indexer throws. The same name can be pushed
        // twice, so showing "a" twice needs two Hide calls.
        if(popups[_name] != null)
        {
            popups[_name].SetActive(true);
            current_name_popup = _name;
            current_info_popup = popups[_name].GetComponent<InfoPopup>();
            stack.Push(_name);
            onOpenPopup();
            ClearOpenPopup();
        }
    }

    //скрыть последнее включенное окно
    public void Hide()
    {
        // At least one popup must have been shown, or Pop throws on the empty stack.
        popups[stack.Pop()].SetActive(false);

        if (stack.Count > 0 && stack.Peek() != null)
        {
            current_name_popup = stack.Peek();
            current_info_popup = popups[stack.Peek()].GetComponent<InfoPopup>();
        }
    }
}
