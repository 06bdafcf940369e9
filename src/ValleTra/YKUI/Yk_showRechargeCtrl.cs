/*
 * Shows a recharge background view with a close button. The close button and back input both open
 * the GiftGiving view and hide this one. CanSwitchToPreviousPage returns false after doing that
 * switch itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class Yk_showRechargeCtrl : YKBaseView
    {
        private VRStandardAssets.Menu.MenuButton tempMenuButton;
        public override string AbName
        {
            get
            {
                return "yk_showRechargeBg";
            }
        }

        public override string AssetName
        {
            get
            {
                return "showRechargeBg";
            }
        }

        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
                OpenView(YKViewType.GiftGiving);
                HideView(YKViewType.LanlarioShowRecharge);
            return false;
        }
        public override void OnActive()
        {
            base.OnActive();
            viewGameobject.SetActive(true);
        }

        public override void OnBack()
        {
            base.OnBack();
        }

        public override void OnCreate()
        {
            if (tempMenuButton == null)
            {
                // The child name ends with a space, and Transform.Find matches it exactly. The
                // button is looked up only while none is held.
                tempMenuButton = viewTransform.Find("showLauncherBtnCloseBg ").GetComponent<VRStandardAssets.Menu.MenuButton>();
            }
            viewTransform.localPosition = new Vector3(0, -11, 698);
            tempMenuButton.SetOnSelected(null, OnExit); 
        }

        public override void OnHide()
        {
            base.OnHide();
            viewGameobject.SetActive(false);
        }

        public override void OnKill()
        {
            // Clearing the button makes the next OnCreate look it up again.
            tempMenuButton = null;
            base.OnKill();
        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
        }

        private void OnExit(object param)
        {
            OpenView(YKViewType.GiftGiving);
            HideView(YKViewType.LanlarioShowRecharge);
        }
    }

}
