/*
 * Extends the base view with safe-area fitting, language refresh and button dispatch by name. On
 * OnLoad it fits an optional container to the safe area, runs each UIViewLangUpdater on the object
 * and subscribes to every child UIButton. OnUnload removes those subscriptions. A click becomes a
 * SendMessage call named after the button, so a button named "btn_start" calls OnBtnStartClick.
 * Enter/exit hooks and OnAndroidBack are empty virtuals for subclasses.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using System;

namespace PriviRio.UI
{
    public interface IViewUpdater
    {
        void UpdateUIView(UIView view);
    }

    public class UIView : UIViewBase
	{
        [Space]
		[SerializeField] RectTransform m_SafeAreaContainer = null;
		[SerializeField] Rect m_EditorSafeArea = new Rect();

        [SerializeField] bool m_PlayEnterAudio = true;
		[SerializeField] bool m_PlayAndroidBackAudio = true;

        [SerializeField] bool m_ApplyEditorSafeArea = false;

		public bool PlayEnterAudio { get => m_PlayEnterAudio; }
		public bool PlayAndroidBackAudio { get => m_PlayAndroidBackAudio; }
		public RectTransform SafeAreaContainer => m_SafeAreaContainer;

		public override void OnLoad(object args = null)
		{
			base.OnLoad(args);
			SetSafeAreaContainer();

			var updaters = GetComponents<UIViewLangUpdater>();
			foreach (var updater in updaters)
				updater.UpdateAllComponent(this);

			InitActionButtons();
		}

		public virtual void OnEnterBegin() { }
		public virtual void OnEnterEnd() { }
		public virtual void OnExitBegin() { }
		public virtual void OnExitEnd() { }

		public override void OnUnload()
		{
			base.OnUnload();
			UninitActionButtons();
		}

		/// <summary>
		/// In the editor, returns the configured rect only when m_ApplyEditorSafeArea is set, and
		/// otherwise the whole screen. On devices it returns Screen.safeArea, in pixels.
		/// </summary>
		protected Rect GetSafeArea()
        {
            if (Application.isEditor)
            {
                if (m_ApplyEditorSafeArea)
				    return m_EditorSafeArea;
			    else
				    return new Rect(0, 0, Screen.width, Screen.height);
            }
			else
			    return Screen.safeArea;
		}

		void SetSafeAreaContainer()
        {
			if (m_SafeAreaContainer == null)
				return;
			
			// Anchors stretch the container over its parent, then the offsets inset it by the
			// unsafe pixel margins times the manager's scale. On a 1080-wide screen with safe xMax
			// 1000 and scale 0.5, offsetMax.x is -(1080-1000)*0.5 = -40.
			var scale = UIManager.GetPixelsToCanvasScale();
			var safeArea = GetSafeArea();
			m_SafeAreaContainer.anchorMin = new Vector2(0, 0);
			m_SafeAreaContainer.anchorMax = new Vector2(1, 1);
			m_SafeAreaContainer.offsetMin = new Vector2(safeArea.x * scale, safeArea.yMin * scale);
			m_SafeAreaContainer.offsetMax = new Vector2(-(Screen.width - safeArea.xMax) * scale, -(Screen.height - safeArea.yMax) * scale);

			Debug.LogFormat("[UI] {0} Set safe area container: offsetMin={1}, offsetMax={2}, safeRect={3}",
				TemplateName,
				m_SafeAreaContainer.offsetMin, 
				m_SafeAreaContainer.offsetMax, 
				safeArea);
		}

        #region Action buttons
		public Common.LangSetting LangSetting => UIManager != null ? UIManager.LangSetting : null;

		string actionBtnClickMsgFormat = "OnBtn{0}Click";
		/// <summary>
		/// Starts empty, so UninitActionButtons before any load does nothing.
		/// </summary>
		UIButton[] actionButtons = new UIButton[0];

        /// <summary>
        /// Includes inactive children. Overrides can narrow the set of dispatched buttons.
        /// </summary>
        protected virtual UIButton[] GetActionButtons()
        {
			return GetComponentsInChildren<UIButton>(true);
        }

		void OnActionBtnClick(UIButton target)
        {
			string btnName = target.name;
			// Strips a leading "btn_" or "btn" in any case, then every remaining "btn" or "Btn",
			// and capitalises the first letter. "Btn_Close" becomes "Close", giving
			// OnBtnCloseClick. "btnSubmitBtn" becomes "Submit". "BTN" inside the name is kept,
			// because Replace is case-sensitive.
			if (btnName.Length >= 4 && btnName.Substring(0, 4).ToLower() == "btn_")
				btnName = btnName.Substring(4, btnName.Length - 4);
			else if (btnName.Length >= 3 && btnName.Substring(0, 3).ToLower() == "btn")
				btnName = btnName.Substring(3, btnName.Length - 3);

			btnName = btnName.Replace("btn", "");
			btnName = btnName.Replace("Btn", "");
			// A stripped name that is empty, such as a button named just "btn", stays empty.
			if (btnName.Length > 0)
				btnName = btnName.Substring(0, 1).ToUpper() + btnName.Substring(1, btnName.Length - 1);
			string msgFunc = string.Format(actionBtnClickMsgFormat, btnName);
			// Goes to every MonoBehaviour on this GameObject. Buttons with no matching method are
			// ignored.
			SendMessage(msgFunc, SendMessageOptions.DontRequireReceiver);

			if (target.PlayClickAudio)
			{
				// Relies on UIManager having been set through SetUIManager.
				var clickAudio = UIManager.DefaultAudio.buttonClickClip;
				if (clickAudio != null)
					PriviRio.Common.AudioPlayer.Inst.PlaySoundOneShot(clickAudio);
			}
		}

        void InitActionButtons()
        {
			// Each call adds one more listener per button, so OnLoad and OnUnload must alternate.
			// UninitActionButtons removes listeners only from this captured array.
			actionButtons = GetActionButtons();
			int length = actionButtons.Length;

            for (int i = 0; i < length; i++)
            {
                var btn = actionButtons[i];
                btn.onClick.AddListener(OnActionBtnClick);
            }
		}

		void UninitActionButtons()
        {
			int length = actionButtons.Length;

			for (int i = 0; i < length; i++)
			{
				var btn = actionButtons[i];
				btn.onClick.RemoveListener(OnActionBtnClick);
			}
		}
        #endregion

        #region Android
        protected virtual void OnAndroidBack()
		{
		}
        #endregion
    }
}
