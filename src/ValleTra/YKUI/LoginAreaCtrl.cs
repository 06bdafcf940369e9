/*
 * Controls the pop-up that lists phone area codes. Codes are requested from the login service on
 * first show, and again on later shows until one request succeeds. The sorted result is handed to
 * the LoginAreaView bound in OnCreate. The close callback from each show's PopViewData receives
 * the chosen value on confirm or null on cancel, and then the next pop-up is triggered.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using DG.Tweening;
using UnityEngine.Events;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using LitJson;
using static ValleTra.YKUI.YK_LoginWork;
using UnityEngine.Timeline;
using static ValleTra.DordatorVideo;

namespace ValleTra.YKUI
{
    public class LoginAreaCtrl : YKBasePopView, LoginAreaView.ILoginArea
    {

        LoginAreaView telephoneLoginArea;

        /// <summary>
        /// True once area data has reached the view; it stops OnPopShow and RefreshDate from
        /// requesting again.
        /// </summary>
        bool is_Date;

        ObjectVoidCallBack loginAreaCallBack;


        public override string AbName {
            get {
                return "yk_login";
            }
        }

        public override string AssetName {
            get {
                return "telephoneNumberTelephoneAreaTips";
            }
        }

        protected override void OnCreate()
        {
            is_Date = false;
            telephoneLoginArea = popViewGameobject.GetComponent<LoginAreaView>();
            telephoneLoginArea.BindILoginArea(this);
        }

        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);
            // Dropping the callback on hide means a later confirm or cancel no longer reaches the
            // caller of the previous show.
            loginAreaCallBack = null;
        }

        protected override void OnPopShow(PopViewData data)
        {
            // A failed reply, or one that is not a SupportAreaCode, leaves is_Date false, so the
            // next show requests again.
            if (!is_Date)
            {
                OnGetArea();
            }
            loginAreaCallBack = data.closeCall;
            popViewGameobject.SetActive(true);

            //是否需要重置
            if(data.param is bool)
            {
                // A bool param of true calls OnResetArea on the view. Any other param leaves the
                // view as it was.
                bool is_Reset = (bool)data.param;
                if(is_Reset)
                {
                    telephoneLoginArea.OnResetArea();
                }
            }
        }

        protected override void OnJoystickClick()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "region", "control_cancel", string.Empty);
            telephoneLoginArea.OnExit();
        }

        void OnGetArea()
        {
            YK_PhoneGetArea phoneData = new YK_PhoneGetArea(OnGetAreaSuccess, OnGetAreaFail, OnGetAreaNet);
            VRServiceManager.GetLoginService().GetPhoneArea(phoneData);
        }

        void OnGetAreaSuccess(object param)
        {
            if(param is SupportAreaCode)
            {
                SupportAreaCode data = (SupportAreaCode)param;
                // Sorts all areas by key with string.Compare, so the view receives them in key
                // order. Hot areas are passed on as received.
                data.data.areas.Sort((x, y) => { return string.Compare(x.key, y.key); });
                YK_LoginArea.LoginAreaDate loginArea = new YK_LoginArea.LoginAreaDate();
                loginArea.hotareas = data.data.hotareas;
                loginArea.areas = data.data.areas;
                telephoneLoginArea.AddILoginArea(loginArea);
                is_Date = true;
            }
            else
            {
                return;
            }
        }
        void OnGetAreaFail(object param)
        {
            telephoneLoginArea.OnNetWork();
        }

        void OnGetAreaNet()
        {
            telephoneLoginArea.OnNetWork();
        }


        /// <summary>
        /// Cancel reports null and confirm reports its param to the close callback, if one is set.
        /// Both then advance to the next pop-up.
        /// </summary>
        public void CancelBtnBtn(object param)
        {
            if(loginAreaCallBack!=null)
            {
                loginAreaCallBack.Invoke(null);
            }
            TriggerNextPop();
        }

        public void ConfirmBtn(object param)
        {
            if (loginAreaCallBack != null)
            {
                loginAreaCallBack.Invoke(param);
            }
            TriggerNextPop();
        }

        /// <summary>
        /// Retry path: it uses the same success handler, but a failure shows a network-error toast
        /// instead of calling the view's OnNetWork.
        /// </summary>
        public void RefreshDate(bool is_OnTip)
        {
            if (!is_Date)
            {
                YK_PhoneGetArea phoneData;
                phoneData = new YK_PhoneGetArea(OnGetAreaSuccess, OnTryGetAreaFail, OnGetTryAreaNet);
                VRServiceManager.GetLoginService().GetPhoneArea(phoneData);
            } 
        }

        void OnTryGetAreaFail(object param)
        {
            new Toast(YKPageType.LoginPage).Show("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
        }

        void OnGetTryAreaNet()
        {
            new Toast(YKPageType.LoginPage).Show("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
        }
    }
}
