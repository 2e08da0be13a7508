/*
 * Counts down whole seconds in FixedUpdate, split into portions. Each StartTimer call queues its
 * time as a portion: the first call starts the count, and later calls made while it runs extend
 * it. time_trigger counts down the current portion, and when it reaches zero onTimeTriggerEnd
 * fires and the next queued portion begins. current_time reaching zero fires onTimeEnd once and
 * stops everything. ToString, LeftToTrigger and FillPerSec turn this state into a mm:ss label and
 * fill fractions.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = System.Random;
using JetBrains.Annotations;
using UnityEngine.Events;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [Tooltip("Текущее значение таймера в секундах")]
    private int _current_time;
    [Tooltip("Текущее значение таймера с большой точностью")]
    private float current_time_float;
    [Tooltip("Событие по триггеру по прошествии порции времени (но не срабатывает по окончанию всего времени!)")]
    private UnityAction onTimeTriggerEnd = () => { NullFunc(); };
    [Tooltip("Событие по триггеру по окончанию всего времени")]
    private UnityAction onTimeEnd = () => { NullFunc(); };
    [Tooltip("Порции, по окончанию которой что-то должно произойти (порция - добавленное стартовое время)")]
    Queue<int> portions;
    [Tooltip("Текущая порция")]
    public int current_portion;
    [Tooltip("Запустить триггер по прошествию порции времени")]
    private int _time_trigger;
    [Tooltip("false - остановить таймер, true - запустить")]
    [HideInInspector]
    public bool go_timer;
    float one_sec;
    int min;
    int sec;

    public int current_time
    {
        get => _current_time;
        // Any write of zero or less ends the timer: onTimeEnd runs once and is replaced, the
        // values are zeroed and go_timer turns false. Then time_trigger = 0 clears the trigger
        // callback and nulls portions.
        set
        {
            _current_time = value;
            
            if (_current_time <= 0)
            {
                onTimeEnd();
                ClearCallback(ref onTimeEnd);
                _current_time = 0;
                current_time_float = 0;
                go_timer = false;
                time_trigger = 0;
            }
        }
    }

    public int time_trigger
    {
        get => _time_trigger;
        // Fires only while running. With StartTimer(10) followed by StartTimer(5) during the run,
        // the trigger fires at 10 s and portion 5 is dequeued. At 15 s FixedUpdate drops
        // current_time to zero first, so onTimeEnd fires instead of a second trigger.
        set
        {
            _time_trigger = value;
            
            if (_time_trigger <= 0)
                _time_trigger = 0;

            if (_time_trigger == 0 && go_timer)
            {
                if (onTimeTriggerEnd != NullFunc)
                    onTimeTriggerEnd();
                if (portions != null && portions.Count != 0)
                {
                    current_portion = portions.Dequeue();
                    _time_trigger = current_portion;
                }
            }
        
            if (current_time <= 0)
            {
                ClearCallback(ref onTimeTriggerEnd);
                _time_trigger = 0;
                portions = null;
            }
        }
    }

    public void CallbackTimeEnd(UnityAction action)
    {
        // Adding is ignored while running, so register before StartTimer.
        if(!go_timer)
            onTimeEnd += action;
    }

    public void CallbackTimeTriggerEnd(UnityAction action)
    {
        if(!go_timer)
            onTimeTriggerEnd += action;
    }

    public void ClearCallback(ref UnityAction action)
    {
        action = () => { NullFunc(); };
    }

    static void NullFunc()
    {

    }
    
    void Start()
    {
        current_time = 0;
        // Created after current_time = 0, because that assignment's end logic nulls portions.
        portions = new Queue<int>();
    }

    public void StartTimer(int start_time, UnityAction onTimeStart = null)
    {
        if (portions == null)
            portions = new Queue<int>();
        portions.Enqueue(start_time);
        if (go_timer)
        {
            // Only the total time grows here; the queued portion starts when the current trigger
            // reaches zero.
            current_time += start_time;
            current_time_float += start_time;
        } 
        else
        {
            onTimeStart?.Invoke();
            // Taken before the end logic can clear the queue.
            current_portion = portions.Dequeue();
            current_time = start_time;
            current_time_float = start_time;
            time_trigger = current_portion;
            // A start time of zero or less leaves the timer stopped, with the end logic already
            // run by the setter.
            go_timer = current_time > 0;
        }
    }

    private void FixedUpdate()
    {
        if (go_timer)
        {
            one_sec += Time.fixedDeltaTime;
            current_time_float -= Time.fixedDeltaTime;
            if (one_sec >= 1f)
            {
                // Counts whole seconds only; the fraction past the second is dropped when one_sec
                // resets to zero.
                current_time -= (int)one_sec;
                time_trigger -= (int)one_sec;
                one_sec = 0;
                Debug.Log(name + ": " + current_time + " " + time_trigger);
            }
        }
    }

    public override string ToString()
    {
        // For example, 125 seconds gives min 2 and sec 5, shown as "02:05".
        min = current_time / 60;
        sec = current_time - min * 60;
        return min.ToString("00") + ":" + sec.ToString("00");
    }

    //Сколько осталось до триггера
    public float LeftToTrigger()
    {
        // Returns the share of the current portion still left, e.g. 3 of 10 gives 0.3. With no
        // portion it returns 0 rather than dividing by zero.
        if (current_portion == 0)
            return 0;
        else
            return (float)time_trigger / current_portion;
    }

    //Сколько должно заполняться каждую секунду
    public float FillPerSec(float time)
    {
        // For example, time 1 with portion 10 gives 0.1.
        if (current_portion == 0)
            return 0;
        else
            return time / current_portion;
    }
}
