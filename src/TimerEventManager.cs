/*
 * Runs callbacks after a delay: AddEvent stores an action with a countdown in seconds, and each
 * Update lowers every countdown by the frame time through TimeMinus, invoking the action when it
 * reaches zero. Entries that were already at zero at the start of a frame are removed after the
 * loop. Each frame iterates the actions list, a snapshot of the dictionary keys that is rebuilt
 * after every add or remove.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerEventManager : MonoBehaviour
{
    Dictionary<System.Action, float> _eventAction = new Dictionary<System.Action, float>();

    static TimerEventManager _i;
    public static TimerEventManager I
    {
        get
        {
            if (null == _i)
            {
                _i = GameObject.FindObjectOfType<TimerEventManager>();
            }
            return _i;
        }
    }
    public void AddEvent(float _timer, System.Action action)
    {
        // Adding an action that is already present replaces its remaining time instead of adding a
        // second entry, so the same delegate is never pending twice.
        if (_eventAction.ContainsKey(action))
        {
            _eventAction[action] = _timer;
        }
        else
        {
            _eventAction.Add(action, _timer);
        }
        ResetDic();
    }

    List<System.Action> actions = new List<System.Action>();

    List<float> timers = new List<float>();

    void ResetDic()
    {
        actions = new List<System.Action>(_eventAction.Keys);
    }

    public void RemoveEvent(System.Action action)
    {
        if (_eventAction.Count > 0)
        {
            if (_eventAction.ContainsKey(action))
            {
                _eventAction.Remove(action);
            }
        }
        ResetDic();
    }

    //倒计时
    public void Update()
    {
        TraverseEvent();
    }
    List<System.Action> _removelit = new List<System.Action>();
    void TraverseEvent()
    {
        _removelit.Clear();
        // Reading the dictionary through the snapshot list lets TimeMinus store the reduced time
        // during the loop; removals are collected and applied only after it.
        for (int i = 0; i < actions.Count; i++)
        {
            float _timer = _eventAction[actions[i]];
            if (TimeMinus(_timer, actions[i]))
            {
                _removelit.Add(actions[i]);
            }
        }
        RemoveEventClick();
    }

    void RemoveEventClick()
    {
        for (int i = 0; i < _removelit.Count; i++)
        {
            _eventAction.Remove(_removelit[i]);
        }
        if (_removelit.Count > 0)
        {
            ResetDic();
        }
    }
    /// <summary>
    /// Invokes the action on the frame its time reaches 0 or below; it is removed on the next
    /// frame unless the action added itself again. A time of 0 or below when added means it is
    /// removed without ever running.
    /// </summary>
    bool TimeMinus(float timer, System.Action action)
    {
        float value = timer;      
        if (value > 0)
        {
            value -= Time.deltaTime;
            _eventAction[action] = value;
            if (value <= 0)
            {
                action?.Invoke();
            }
            return false;
        }
        else
        {
            return true;
        }
    }
}
