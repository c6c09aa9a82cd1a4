/*
 * Base for modal overlays: it stores the UIManager passed to SetViewManager, and Enter, Exit and
 * ExitNow are empty hooks that subclasses override.
 */
using UnityEngine.EventSystems;
using System;

namespace PriviRio.UI
{
    public abstract class ModalOverlay : UIBehaviour
    {
        protected UIManager uiManager;

        public void SetViewManager (UIManager uiMgr)
        {
            this.uiManager = uiMgr;
        }

        public virtual void Enter (Action<ModalOverlay> callback = null)
        {
        }

        public virtual void Exit (Action<ModalOverlay> callback = null)
        {
        }

        public virtual void ExitNow ()
        {
        }
    }
}
