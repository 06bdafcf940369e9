/*
 * Extends the base card so that its first button depends on a server check. Enabling asks
 * ProxyServer, under a fresh token, whether the send-vip offer is on. The stored callback enables
 * the first button only when the reply matches the token, succeeded and reports a non-zero enable,
 * and even then only for a VR VIP user. Any other reply hides the button and its text.
 */
using System;
using UnityEngine;
using UI = UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class MyPageSportBaseCard : MyPageBaseCard
    {
        public UI.Text receiveText;

        private uint _token;

        private Action callSetBack;

        protected override void SetEnable(bool is_Enable)
        {
            if (is_Enable)
            {
                callSetBack = () =>
                {
                    FirstSetEnable(is_Enable);
                };
                GetSendVip();
            }
            else
            {
                // Clearing the callback means a reply that arrives after disabling cannot switch
                // the button back on.
                callSetBack = null;
                FirstSetEnable(is_Enable);
            }

            SecondBoxCollider.SetEnable(is_Enable);
        }

        private void FirstSetEnable(bool is_Enable)
        {
            if (is_Enable)
            {
                // receiveText follows the collider here; on disable only the collider changes and
                // the text is left as it was.
                if (VRServiceManager.GetLoginService().GetPassportUser().IsVRVip())
                {
                    receiveText.enabled = true;
                    FirstBoxCollider.SetEnable(true);
                }
                else
                {
                    receiveText.enabled = false;
                    FirstBoxCollider.SetEnable(false);
                }
            }
            else
            {
                FirstBoxCollider.SetEnable(is_Enable);
            }
        }

        #region 领取按钮逻辑

        private void GetSendVip()
        {
            // Each request takes a new token, so a reply to an older request no longer matches and
            // falls through to HideBtn.
            this._token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareSendVip(this._token, OnPrepareSendVip);
        }

        private void OnPrepareSendVip(uint token, int ret)
        {
            if (this._token == token)
            {
                if (ret == 0)
                {
                    DordatorVideo.SendSportVipData sendVip = ProxyServer.Inst.GetSendVip();
                    if (sendVip.enable != 0)
                    {
                        if (callSetBack != null)
                        {
                            callSetBack();
                        }
                    }
                    else
                    {
                        HideBtn();
                    }
                }
                else
                {
                    HideBtn();
                }
            }
            else
            {
                HideBtn();
            }
        }

        private void HideBtn()
        {
            receiveText.enabled = false;
            FirstBoxCollider.SetEnable(false);
        }
        #endregion
    }
}
