/*
 * A popup loaded from the yk_login bundle that keeps the close callback from the data it was shown
 * with. Confirm passes its parameter to that callback and then moves on with TriggerNextPop, while
 * cancel only moves on. Hiding deactivates the popup and drops the callback.
 */
using UnityEngine;

using UI = UnityEngine.UI;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 体育发送码弹窗
    /// </summary>
    public class MySendSportPopup : YKBasePopView
    {
        private ObjectVoidCallBack loginAreaCallBack;

        public override string AbName { get { return "yk_login"; } }

        public override string AssetName { get { return "telephoneNumberTelephoneAreaTips"; } }

        protected override void OnCreate()
        {
 
        }

        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);

            // Dropping the callback on hide means a confirm after hiding calls nothing.
            loginAreaCallBack = null;
        }

        protected override void OnPopShow(PopViewData data)
        {
			loginAreaCallBack = data.closeCall;

            popViewGameobject.SetActive(true);

            if (data.param is bool)
            {
            }
        }

        protected override void OnJoystickClick()
        {
            // Only a joystick click is recorded here, under the cancel event name.
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "region", "control_cancel", string.Empty);
        }

		public void CancelBtnBtn(object param) 
        {
            TriggerNextPop();
		}

        public void ConfirmBtn(object param)
        {
            if (loginAreaCallBack != null)
            {
                loginAreaCallBack(param);
            }
            TriggerNextPop();
        }

        public void RefreshDate(bool is_OnTip)
        {
            
        }
    }
}
