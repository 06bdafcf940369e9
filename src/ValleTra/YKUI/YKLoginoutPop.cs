/*
 * Runs the logout confirmation pop-up. On show it stores the caller's close callback, displays the
 * passed avatar texture and listens for avatar changes until hidden. Cancel reports false to that
 * callback and advances to the next pop-up. Confirm asks the login service to log out with this
 * object as the request callback. Only success reports true and advances; failure or a network
 * error shows a toast and leaves the pop-up open.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
	public class YKLoginoutPop : YKBasePopView, LoginService.IRequestCallback 
	{
		private ObjectVoidCallBack loginouCallBack; // 退出回调
		private YKLoginoutView mViewer;
		public override string AbName { get { return DialogBoxConfig.AssetBundleName; } }
		public override string AssetName { get { return DialogBoxConfig.SignOutAlertPrefabName; } }

		protected override void OnCreate()
		{
			// Wires both buttons once, on the created prefab instance.
			mViewer = popViewGameobject.GetComponent<YKLoginoutView>();
			mViewer.mCancelButton.SetOnSelected(null, OnSignOutCancel);
			mViewer.mConfirmButton.SetOnSelected(null, OnSignOutConfirm);
		}

		protected override void OnJoystickClick()
		{
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "logoutDialog", "control_cancel", string.Empty);
		}

		protected override void OnPopHide()
		{
			// Matches the registration in OnPopShow, so avatar changes reach only a showing
			// pop-up.
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.UserHeadIconChange, OnHeadIconChange);
			popViewGameobject.SetActive(false);
		}

		protected override void OnPopShow(PopViewData data)
		{
			loginouCallBack = data.closeCall;
			popViewGameobject.SetActive(true);
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.UserHeadIconChange, OnHeadIconChange);
			AudioManager.Instance().PlayOnPop();
			Texture texture = null;
			// A param that is not a Texture clears the head icon's texture to null.
			if (data.param is Texture)
			{
				texture = (Texture)data.param;
			}
			mViewer.mHeadIcon.material.mainTexture = texture;
		}

		/// <summary>
		/// 按下了取消退出登录上的按钮事件
		/// </summary>
		private void OnSignOutCancel(object param)
		{
			if (loginouCallBack != null)
			{
				loginouCallBack.Invoke(false);
			}
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "logoutDialog", "cancel", string.Empty);
			TriggerNextPop();
		}

		/// <summary>
		/// 退出登录
		/// </summary>
		private void OnSignOutConfirm(object param)
		{
			// The pop-up stays as it is here; the result comes back through OnSuccess, OnFailed or
			// OnNetworkError.
			VRServiceManager.GetLoginService().Logout(this);
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "logoutDialog", "logout", string.Empty);
		}

		/// <summary>
		/// 头像更新
		/// </summary>
		private void OnHeadIconChange(object param)
		{
			Texture textrue = param as Texture;
			if (textrue != null)
			{
				mViewer.mHeadIcon.material.mainTexture = textrue;
				// Disabling and re-enabling the Image makes it rebuild with the changed material
				// texture.
				mViewer.mHeadIcon.enabled = false;
				mViewer.mHeadIcon.enabled = true;
			}
		}

		#region 退出登录回调
		public void OnSuccess(object param)
		{
			// The true report goes to an action on the GameObject service's Update event instead
			// of being invoked here.
			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (paramt) => {
				if (loginouCallBack != null)
				{
					loginouCallBack.Invoke(true);
				}
			}, null);
			TriggerNextPop();
		}

		public void OnFailed(int ret, string msg)
		{
			new Toast(YKPageType.MyPage).Show(msg);
		}

		public void OnNetworkError()
		{
			new Toast(YKPageType.MyPage).Show("网络异常，请检查网络连接");
		}
		#endregion
	}

}
