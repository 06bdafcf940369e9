/*
 * Shows the sport-membership gift popup and chains to the next queued popup when it closes.
 * OnCreate wires the OK button to TriggerNextPop. OnPopShow fills in the type and month count and
 * asks the login service to refresh user info. OnPopHide broadcasts OnYKGetSportVipPop before
 * hiding.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YKGetSportVipPop : YKBasePopView
    {
        private YKGetSportVipPopBehaviour _popView;

        public override string AbName
        {
            get { return "yk_myVip"; }
        }

        public override string AssetName
        {
            get { return "launcherTipsSports"; }
        }

        protected override void OnCreate()
        {
            _popView = popViewGameobject.GetComponent<YKGetSportVipPopBehaviour>();

            _popView._okButton.SetOnSelected(null, OnClose);
        }

        private void OnClose(object obj)
        {
            TriggerNextPop();
        }

        protected override void OnJoystickClick()
        {
            base.OnJoystickClick();
        }

        protected override void OnPopShow(PopViewData data)
        {
            popViewGameobject.SetActive(true);
            // data.param must be a boxed int; any other type throws on the cast.
            var month = (int)data.param;
            _popView.SetVipTypeAndValidTime("体育大众会员", month);

            VRServiceManager.GetLoginService().UpdateUserInfo(VRServiceManager.GetLoginService().GetAuthCookie(), null);
        }

        protected override void OnPopHide()
        {
            VRServiceManager.GetMessageService().SendMessage("OnYKGetSportVipPop", null);
            popViewGameobject.SetActive(false);
        }
    }
}
