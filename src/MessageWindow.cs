/*
 * Forwards loading and showing a message straight to MessageView and adds nothing of its own.
 */
using System;
using PriviRio.UI;
using UnityEngine;
public class MessageWindow : MessageView
{
    public override void OnLoad(object args = null)
    {
        base.OnLoad(args);
    }

    public override void Show(string msg, string title = null, object args = null, Action<string> closeCallback = null)
    {
        base.Show(msg, title, args, closeCallback);
    }
    
}
