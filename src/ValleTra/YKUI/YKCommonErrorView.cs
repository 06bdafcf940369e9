/*
 * Shows a full-view error panel with a retry button and runs the caller's callback when retry is
 * pressed. The view gets its ErrorInfo through the ViewData passed to OnShow. A retry press is
 * guarded by disabling the button's collider until the view becomes active again.
 */
using ValleTra.YKUI;
using UnityEngine;
using System.Collections;

namespace ValleTra.YKUI
{
	public class ErrorInfo
	{
        //错误码
		public int errorCode;
        //点击回调
		public VoidCallBack voidCallBack;

		public ErrorInfo (int code, VoidCallBack callBack)
		{
			errorCode = code;
			voidCallBack = callBack;
		}
	}

	public class YKCommonErrorView : YKBaseView
	{
		private ErrorInfo _info;
		private YkCommonErrorViewBehaviour _ownView;
		private const string contentStr = "Oops, 当前无网络连接请检查";
		private const string registerStr = "设备注册失败，请退出后检查网络，重新启动应用";
		private const string btnText = "重试";

		public YKCommonErrorView ()
		{
			
		}

		public override void OnCreate ()
		{
			// On an active object, AddComponent runs the behaviour's Awake, which looks up the
			// child controls. That is why RetryMenuButton is already set on the next line.
			_ownView = viewGameobject.AddComponent<YkCommonErrorViewBehaviour> ();
			_ownView.RetryMenuButton.SetOnSelected (null, OnClickRetry);
		}

		public override void OnShow (ViewData data)
		{
			// If the content isn't an ErrorInfo, the earlier info and texts are kept, but the view
			// is still shown.
			if (data != null && data.content is ErrorInfo) {
				_info = data.content as ErrorInfo;
				UpateTipUiData ();
			}
			viewGameobject.SetActive (true);
		}

		public override void OnHide ()
		{
			viewGameobject.SetActive (false);
		}

		void OnClickRetry (object param)
		{
			if (_info == null) {
				return;
			}
			// Disabling the collider blocks repeated presses until OnActive turns it back on. The
			// callback then runs one frame later in a coroutine on the behaviour.
			_ownView.RetryMenuBoxCollider.enabled = false;
			_ownView.StartCoroutine (StartCallBackNextFrame ());
		}

		IEnumerator StartCallBackNextFrame ()
		{
			yield return null;
			if (_info.voidCallBack != null) {
				_info.voidCallBack ();
			}
		}

		private void UpateTipUiData ()
		{
			if (_info == null) {
				return;
			}
			_ownView.RetryText.text = btnText;
			_ownView.TipsTxt.text = contentStr;
			_ownView.RetryMenuButton.gameObject.SetActive (true);
			// Without an initialised TV API, the registration-failure text replaces the network
			// text and the retry button is hidden.
			if (!VRServiceManager.GetTVApiService ().IsTVApiInit) {
				_ownView.TipsTxt.text = registerStr;
				_ownView.RetryMenuButton.gameObject.SetActive (false);
			}
		}

		public override void OnActive ()
		{
			_ownView.RetryMenuBoxCollider.enabled = true;
		}

		public override void OnInactive ()
		{
			_ownView.RetryMenuBoxCollider.enabled = false;
		}

		public override void OnKill ()
		{
			_info = null;
			_ownView = null;
			base.OnKill ();
		}

		public override string AbName {
			get {
				return YkCommonErrorConfig.AssetBundlebName;
			}
		}

		public override string AssetName {
			get {
				return YkCommonErrorConfig.AssetName;
			}
		}
	}
}
