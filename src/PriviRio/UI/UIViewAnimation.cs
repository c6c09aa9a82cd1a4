/*
 * Base for view animations. The default Play ignores the tag and calls the callback at once, if
 * one is given.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviRio.UI
{
    public abstract class UIViewAnimation : UIBehaviour
    {
        public virtual void Play(string clipTag ,System.Action callback = null)
        {
            if (callback == null) return;
            callback();
        }
    }
}
