/*
 * Popup component holding a title text plus string-keyed dictionaries of extra texts, buttons,
 * images and bars, with actions that callers register to run every physics step. Registered
 * actions pile up until ClearOnUpdate or disabling drops them, and enabling replaces any null
 * dictionary with an empty one.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InfoPopup : SerializedMonoBehaviour
{
    [Header("Main Fields")]
    [Tooltip("Заголовок окна")]
    public Text title;
    [Header("Additional Fields")]
    [Tooltip("Дополнительные текстовые поля, варьирующиеся в зависимости от окна")]
    [OdinSerialize]
    public Dictionary<string,Text> additional_fields;
    [Tooltip("Дополнительные кнопки, варьирующиеся в зависимости от окна")]
    public Dictionary<string, Button> additional_buttons;
    [Tooltip("Дополнительные изображения, варьирующиеся в зависимости от окна")]
    public Dictionary<string, Image> additional_images;
    [Tooltip("Дополнительные Бары")]
    public Dictionary<string, Bar> additional_bars;
    [Tooltip("Если нужно что-то вызвать в Update окна")]
    UnityAction onUpdate = delegate { NullFunc();};
    /// <summary>
    /// Appends to the existing chain, so registering the same action twice runs it twice per step.
    /// </summary>
    public void CallbackOnUpdate(UnityAction action) { onUpdate += action;}
    public void ClearOnUpdate() { onUpdate = delegate { NullFunc(); }; }
    static void NullFunc(){}
    void FixedUpdate()
    {
        if(onUpdate != NullFunc) onUpdate();
    }

    /// <summary>
    /// Actions must be re-registered after each re-enable.
    /// </summary>
    private void OnDisable() { ClearOnUpdate(); }

    void OnEnable()
    {
        if (additional_fields == null) additional_fields = new Dictionary<string, Text>();
        if (additional_buttons == null) additional_buttons = new Dictionary<string, Button>();
        if (additional_images == null) additional_images = new Dictionary<string, Image>();
        if (additional_bars == null) additional_bars = new Dictionary<string, Bar>();
    }
}
