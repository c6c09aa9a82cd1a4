/*
 * Button that also invokes action_down on pointer press, after the base handling and before any
 * click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonDownClick : Button {
    public Action action_down;
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (action_down != null)
        {
            action_down();
        }
    }
}
