/*
 * Common base for UI views. It holds the manager and the view and template names set from outside,
 * and lazily finds or adds its RectTransform and CanvasGroup. OnLoad resets the transform and
 * schedules onLoadEndOfFrame for the end of the frame. OnUnload stops every coroutine, including
 * that pending event, delayed actions and any auto-enable timer. Interactable drives both
 * interactable and blocksRaycasts on the CanvasGroup, and SetDisable can schedule a re-enable.
 * OnCanvasGroupChanged records whether ancestor groups allow interaction, and IsInteractable
 * combines both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PriviRio.UI
{
    public class UIViewBase : UIBehaviour
    {
        //=====
        //variable
        //=====
        #region variable
        [SerializeField] public bool ignoreParentInteractable = false;

        #endregion

        //=====
        //event
        //=====
        #region event
        [System.NonSerialized] public ViewUpdatedEvent onLoadEndOfFrame = new ViewUpdatedEvent();

        #endregion


        protected override void Awake()
        {
            base.Awake();
            // Touching canvasGroup here adds a CanvasGroup if it is missing, initialised from
            // _interactable.
            this.canvasGroup.ignoreParentGroups = ignoreParentInteractable;
        }

        //=================================================
        //> unity function
        #region unity function
        public virtual void OnLoad(object args)
        {
            this.rectTransform.localRotation = Quaternion.identity;
            this.rectTransform.localPosition = Vector3.zero;
            this.rectTransform.localScale = Vector3.one;
            // If OnUnload runs before the frame ends, StopAllCoroutines cancels this and the event
            // never fires.
            StartCoroutine(FinishOnLoad());
        }

        protected IEnumerator FinishOnLoad()
        {
            yield return new WaitForEndOfFrame();
            onLoadEndOfFrame.Invoke(this);
        }

        public virtual void OnUnload()
        {
            this.StopAllCoroutines();
        }
        #endregion

        IEnumerator ToWaitForFramesDo(int frameCount , System.Action func)
        {
            // A count of 2 runs func two frames later. A count of 0 or less runs it at once,
            // inside StartCoroutine, since no yield comes first.
            while (frameCount-- > 0)
                yield return null;
            
            if (func != null)
                func();
        }

        protected void WaitForFramesDo(int frameCount = 1,System.Action func = null)
        {
            StartCoroutine(ToWaitForFramesDo(frameCount, func));
        }

        IEnumerator ToWaitForSecondsDo(float seconds , System.Action func)
        {
            // WaitForSeconds uses scaled time, so a timeScale of 0 holds the action back.
            yield return new WaitForSeconds(seconds);
            if (func != null)
                func();
        }

        protected void WaitForSecondsDo(float seconds = 1f, System.Action func = null)
        {
            StartCoroutine(ToWaitForSecondsDo(seconds, func));
        }

        //=================================================
        //> variable
        #region variable

        private UIManager _uiManager;
        public UIManager UIManager
        {
            get { return _uiManager; }
        }

        public void SetUIManager(UIManager mgr)
        {
            _uiManager = mgr;
        }

        private string _viewName;
        public string ViewName
        {
            get { return _viewName; }
        }

        public void SetViewName(string value)
        {
            _viewName = value;
        }

        private string _templateName;
        public string TemplateName
        {
            get { return _templateName; }
        }

        public void SetTemplateName(string value)
        {
            _templateName = value;
        }

        private RectTransform _rectTransform;
        public RectTransform rectTransform
        {
            get
            {
                // Looked up once and cached. Added if the object lacks one.
                if (_rectTransform == null)
                {
                    _rectTransform = base.gameObject.GetComponent<RectTransform>();
                    if (_rectTransform == null)
                        _rectTransform = base.gameObject.AddComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        private CanvasGroup _canvasGroup;
        public CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
                    if (_canvasGroup == null)
                        _canvasGroup = base.gameObject.AddComponent<CanvasGroup>();

                    // A group created lazily after SetDisable starts disabled, matching the stored
                    // flag.
                    _canvasGroup.interactable = Interactable;
                    _canvasGroup.blocksRaycasts = Interactable;
                }
                return _canvasGroup;
            }
        }

        public void SetIgnoreParentInteractable(bool value)
        {
            ignoreParentInteractable = value;
            // Setting the public field directly after Awake does not reach the group. This method
            // keeps the two in step.
            this.canvasGroup.ignoreParentGroups = ignoreParentInteractable;
        }

        /// <summary>
        /// Reading or writing Alpha creates the CanvasGroup if needed.
        /// </summary>
        public float Alpha
        {
            get { return canvasGroup.alpha; }
            set { canvasGroup.alpha = value; }
        }

        private Coroutine _autoEnableCoroutine;

        #endregion

         IEnumerator AutoEnable(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetEnable();
        }

        public virtual void SetEnable()
        {
            Interactable = true;

            // Cancels a pending auto-enable so it cannot fire after this call.
            if (_autoEnableCoroutine != null)
                StopCoroutine(_autoEnableCoroutine);
        }

        public virtual void SetDisable()
        {
            SetDisable(0);
        }

        /// <summary>
        /// SetDisable(2) disables now and re-enables after 2 s, unless SetEnable or another
        /// SetDisable comes first. A delay of 0 or less leaves the view disabled. Each call cancels
        /// the previous timer.
        /// </summary>
        public void SetDisable(float autoEnableDelay)
        {
            Interactable = false;

            if (_autoEnableCoroutine != null)
                StopCoroutine(_autoEnableCoroutine);

            if (autoEnableDelay > 0)
            {
                _autoEnableCoroutine = StartCoroutine(AutoEnable(autoEnableDelay));
            }
        }

        protected bool _interactable = true;

        public virtual bool Interactable
        {
            get { return _interactable; }

            set
            {
                // Overrides should keep the group in sync, since canvasGroup's lazy setup reads
                // this flag.
                _interactable = value;
                this.canvasGroup.interactable = value;
                this.canvasGroup.blocksRaycasts = value;
            }
        }

        private bool m_GroupsAllowInteraction = true;

        //带自己的
        public virtual bool IsInteractable()
        {
            // True only when both this view's own flag and the ancestor groups allow interaction.
            return m_GroupsAllowInteraction && this.Interactable;
        }


        /// <summary>
        /// Walks from this transform to the root, including this object's own groups. Any
        /// non-interactable group makes the result false. The walk stops at the first level holding
        /// a non-interactable group or one that ignores parent groups. Example: own group with
        /// ignoreParentGroups and a non-interactable parent group gives true, because the walk
        /// stops at the own level.
        /// </summary>
        protected override void OnCanvasGroupChanged()
        {
            // Figure out if parent groups allow interaction
            // If no parent groups, or they are interactable, return true, otherwise return false
            base.OnCanvasGroupChanged();
            var groupAllowInteraction = true;
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                t.GetComponents<CanvasGroup>(m_CanvasGroupCache);
                var shouldBreak = false;
                for (var i = 0; i < m_CanvasGroupCache.Count; i++)
                {
                    if (!m_CanvasGroupCache[i].interactable)
                    {
                        groupAllowInteraction = false;
                        shouldBreak = true;
                    }

                    if (m_CanvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }

                if (shouldBreak)
                    break;
            }

            if (groupAllowInteraction != m_GroupsAllowInteraction) m_GroupsAllowInteraction = groupAllowInteraction;
        }

        /// <summary>
        /// Reused for each GetComponents call so the walk does not allocate a new list.
        /// </summary>
        private readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();

        /// <summary>
        /// Concrete UnityEvent type whose listeners receive the view that finished loading.
        /// </summary>
        public class ViewUpdatedEvent : UnityEvent<UIViewBase>
        {

        }
    }
}
