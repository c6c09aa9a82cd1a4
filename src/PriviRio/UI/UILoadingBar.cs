/*
 * A full-screen loading overlay that the user can dismiss after a delay. OnLoad reads optional
 * settings from a dictionary argument, records the start time and clears the cancelled flag.
 * Clicks on the required UIButton and Android back presses both lead to CancelLoading.
 * CancelLoading sets the flag, asks the view's UIManager to hide the bar and fires onCanceled. A
 * click cancels only once cancelTime seconds have passed since OnLoad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PriviRio.Common;

namespace PriviRio.UI
{
	[RequireComponent(typeof(UIButton))]
	public class UILoadingBar : UIView
	{
		[System.NonSerialized]
		public UnityEvent onCanceled;

		float _beginTime;
		bool _cancelled = false;

		float _cancelTime = 8f;
		bool _allowAdrbackCancelDirectly = true;

		public bool IsCancelled() { return _cancelled; }

        protected override void Awake()
        {
			base.Awake();

			this.rectTransform.localPosition = Vector3.zero;
			this.rectTransform.localScale = Vector3.one;
			this.rectTransform.ToFull();
        }

		public override void OnLoad(object args)
        {
			base.OnLoad(args);

            // args must be a non-null IDictionary<string, object>, or ContainsKey throws. The
            // values must be a boxed float and a boxed bool; a boxed int or double throws on
            // unboxing. Keys that are absent leave the values from an earlier load in place.
            var param = (IDictionary<string, object>)args;
			if (param.ContainsKey("cancelTime"))
				_cancelTime = (float)param["cancelTime"];
			if (param.ContainsKey("allowAdrbackCancelDirectly"))
				_allowAdrbackCancelDirectly = (bool)param["allowAdrbackCancelDirectly"];
			
			_beginTime = Time.time;
			_cancelled = false;
			// The cached bar is loaded again on each show; the listener is kept on the button once.
			GetComponent<UIButton>().onClick.RemoveListener(OnBtnCloseClick);
			GetComponent<UIButton>().onClick.AddListener(OnBtnCloseClick);
        }

		void OnBtnCloseClick(UIButton btn)
        {
			// A cancelTime of 0 turns off click-cancelling entirely. With the default 8, a click 5
			// s after OnLoad is ignored and a click 9 s after cancels.
			if (_cancelTime == 0 || Time.time - _beginTime < _cancelTime)
                return;

			CancelLoading();
        }
            
		protected override void OnAndroidBack()
        {
			// When direct back-cancel is off, the back key obeys the same time rule as a click.
			if (!_allowAdrbackCancelDirectly)
				OnBtnCloseClick(null);
			else
				CancelLoading();
        }

		void CancelLoading()
        {
			_cancelled = true;

			UIManager.SetLoadingBar(false);

            if (onCanceled != null)
                onCanceled.Invoke();
        }
	}
}
