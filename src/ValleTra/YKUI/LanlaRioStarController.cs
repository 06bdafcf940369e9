/*
 * Runs the star button on the live-room console: a star count with a fill effect, a hover tip that
 * depends on login and count, and a login-gated view for sending stars. Refresh reads the current
 * and maximum counts from the source and also runs on the forced-refresh message registered in
 * BindSource. A click goes through YKLoginManage. Once logged in, the source's PassingAction
 * receives GoStar as its callback, and GoStar decides from the star info whether the send view
 * opens. BindStarUI must run before a hover, since SetTipOver and OnStarHover use its fields
 * without null checks.
 */
using static ValleTra.DordatorVideo;
using ValleTra;
using ValleTra.VideoModule;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ValleTra.YKUI
{
    public class LanlaRioStarController : IFunctionController, YKLoginManage.IYKLogin
    {
        ILanlaRioStarSource mSource;

		Image mImage;

        private Text mStarCount;
        private Text mStarOverTip;
        private Animator mStarAnimator;
        private RectTransform mTipRectTransform;

        YK_BtnConsoleWidget mStarBtn;

        /// <summary>
        /// Shows the count as a fill between 0 and MaxValue, driven by TargetValue.
        /// </summary>
        LanlarioStarWaterEffect mWaterEffect;
        

        Coroutine starCoroutine = null;
        
        private const string StarlightEffect = "showStarling";

        public void BindSource(IFunctionSource source)
		{
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_ForcedStartRefresh, OnForceResfrsh);
			mSource = source as ILanlaRioStarSource;
		}

        public void OnForceResfrsh(object param)
        {
            Refresh();
        }

		public void BindUI(YK_BaseConsoleWidget ui) 
		{
			mStarBtn = ui as YK_BtnConsoleWidget;
			mStarBtn.onBtnClick = OnStarClick;
			mStarBtn.onBtnHover = OnStarHover;
			mStarBtn.onBtnMoveOut = OnStarOut;
		}

        public void BindStarUI(Text starCount, Text starOverTip, LanlarioStarWaterEffect WaterEffect, RectTransform tipRectTransform, Animator starAnimator)
        {
            mWaterEffect = WaterEffect;
            mStarCount = starCount;
            mStarOverTip = starOverTip;
            mTipRectTransform = tipRectTransform;
            mStarAnimator = starAnimator;
        }

        /// <summary>
        /// Does nothing until BindSource and BindStarUI have both supplied their parts.
        /// </summary>
        public void Refresh()
        {
            if (mSource == null)
            {
                return;
            }

            if (mStarCount != null)
            {
                mStarCount.text = mSource.GetStarCount().ToString();
                // A maximum of 0 or less is replaced by 1, so the effect never gets a zero or
                // negative maximum. Example: max 0 and count 0 give MaxValue 1 and TargetValue 0.
                mWaterEffect.MaxValue = mSource.GetMaxStarCount() > 0 ? mSource.GetMaxStarCount() : 1;
                mWaterEffect.TargetValue = mSource.GetStarCount();
            }
        }

        /// <summary>
        /// The zero check comes first, so 0 stars shows the empty tip even when the maximum is also
        /// 0. Examples: 3 of 3 gives the full tip and 2 of 3 gives the collecting tip. Each text
        /// gets its own tip width, keeping the current height.
        /// </summary>
        private void SetTipOver()
        {
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                if (mSource.GetStarCount() == 0)
                {
                    mStarOverTip.text = "星光已送完,观看可继续收集";
                    mTipRectTransform.sizeDelta = new Vector2(163, mTipRectTransform.sizeDelta.y);
                }
                else if (mSource.GetStarCount() >= mSource.GetMaxStarCount())
                {
                    mStarOverTip.text = "您的星光已满点击免费送";
                    mTipRectTransform.sizeDelta = new Vector2(147, mTipRectTransform.sizeDelta.y);
                }
                else
                {
                    mStarOverTip.text = "每5分钟可收集1个星光";
                    mTipRectTransform.sizeDelta = new Vector2(137, mTipRectTransform.sizeDelta.y);
                }

                // When logged in, the fill effect is refreshed together with the tip, using the
                // same floor of 1 as Refresh.
                mWaterEffect.MaxValue = mSource.GetMaxStarCount() > 0 ? mSource.GetMaxStarCount() : 1;
                mWaterEffect.TargetValue = mSource.GetStarCount();
            }
            else
            {
                // A logged-out hover changes only the tip, not the star count or the fill.
                mStarOverTip.text = "登录后免费送星光";
                mTipRectTransform.sizeDelta = new Vector2(100, mTipRectTransform.sizeDelta.y);
            }
        }

		public void ShutDown()
		{
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_ForcedStartRefresh, OnForceResfrsh);
        }

        public void OnStarClick(YK_BtnConsoleWidget widget, object param) 
        {
            YKLoginManage yKLoginManage = new YKLoginManage(null, this);
            yKLoginManage.StarAction(true, false);
        }

        public void OnStarHover(YK_BtnConsoleWidget widget, object param)
        {
            SetTipOver();
            // The tip animation is driven by the "IsGo" flag: set on hover, cleared on move-out.
            mStarAnimator.SetBool("IsGo", true);
        }

        public void OnStarOut(YK_BtnConsoleWidget widget, object param)
        {
            mStarAnimator.SetBool("IsGo", false);
        }

        public void NotLogin()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
        }

        /// <summary>
        /// With no source bound, nothing happens and no console message is sent.
        /// </summary>
        public void HasLogin()
        {
            if (mSource != null)
            {
                mSource.PassingAction(GoStar);
            }
        }

        public void LoginSuccessful(object param)
        {

        }

        /// <summary>
        /// Same path as HasLogin: the source runs its action and reports back through GoStar.
        /// </summary>
        public void LoginSuccessfulExit(object param)
        {
            if (mSource != null)
            {
                mSource.PassingAction(GoStar);
            }
        }

        public void LoginFailed(object param)
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }

        /// <summary>
        /// A payload that is not LanlarioStarInfo is ignored. With 1 or more stars the send view
        /// opens. With 0 the console is restored as on a failed login, without the guide reset.
        /// </summary>
        private void GoStar(object param)
        {
            if (param is LanlarioStarInfo)
            {
                var temp = (LanlarioStarInfo)param;
                if (temp.star_num > 0)
                {
                    var pagedata = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

                    LanlarioRequest request = new LanlarioRequest(pagedata.LanlaRioRoomID, pagedata.LanlaRioUserId, pagedata.IsLanlaRio3D);
                    YKPageManager.GetInstance().GetCurrentBasePage().OpenView(YKViewType.LanlarioSendLight, new ViewData(request));
                }
                else
                {
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
                }
            }
        }
    }
}
