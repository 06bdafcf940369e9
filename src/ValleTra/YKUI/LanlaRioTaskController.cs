/*
 * Shows a task hint and a reward marker image on the task button, and opens the task view for
 * logged-in users. SetTaskTip, called from Refresh and on hover, shows a login prompt when logged
 * out. Otherwise it asks the login service's user for the task list, with this controller as the
 * request callback. OnSuccess shows the claim tip and image when a task qualifies; failures,
 * network errors or no such task bring back the plain tip. Clicks go through YKLoginManage, and
 * HasLogin and LoginSuccessfulExit open the view.
 */
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;
using ValleTra.VideoModule;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ValleTra.YKUI
{
    public class LanlaRioTaskController : IFunctionController, YKLoginManage.IYKLogin, LoginService.IRequestCallback
    {
        YK_BtnConsoleWidget mTaskeClick;
        ILanlaRioTaskeSource mSource;

        private Text mTasketext;
        private RectTransform mTipRectTransform;
        private Animator mTaskAnimator;
        private Image mTaskeImage;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as ILanlaRioTaskeSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            mTaskeClick = uiWidget as YK_BtnConsoleWidget;
            mTaskeClick.onBtnClick = OnTaskeClick;
            mTaskeClick.onBtnHover = OnTaskeHover;
            mTaskeClick.onBtnMoveOut = OnTaskeOut;
        }

        /// <summary>
        /// Hides the reward image at once, so it appears only after a successful task-list reply.
        /// </summary>
        public void BindTaskUI(Text task, Image taskeImage, RectTransform tipRectTransform, Animator taskAnimator)
        {
            mTasketext = task;
            mTipRectTransform = tipRectTransform;
            mTaskAnimator = taskAnimator;
            mTaskeImage = taskeImage;

            SetImageUi();
        }

        public void Refresh()
        {
            SetTaskTip();
        }

        private void SetTaskTip()
        {
            // Before BindTaskUI has run, no request is made and nothing changes.
            if(mTasketext != null)
            {
                if (VRServiceManager.GetLoginService().IsLogin())
                {
                    // The reply arrives later through OnSuccess, OnFailed or OnNetworkError.
                    VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareTaskList(this);
                }
                else
                {
                    SetImageUi();
                    mTasketext.text = "登录做任务领奖励";
                    // The tip width is set per text, keeping the current height.
                    mTipRectTransform.sizeDelta = new Vector2(111, mTipRectTransform.sizeDelta.y);
                }
            }
        }

        /// <summary>
        /// Resets to the plain tip with the image hidden; it writes mTasketext directly, so
        /// BindTaskUI must have run.
        /// </summary>
        public void ShutDown()
        {
            OnTaskRewardFailed();
        }

        /// <summary>
        /// Calling with no argument hides the image.
        /// </summary>
        private void SetImageUi(bool is_Dispaly = false)
        {
            if (mTaskeImage != null)
            {
                mTaskeImage.enabled = is_Dispaly;
            }
            else {
                DordatorLog.LogInfo("mTaskeImage is null");
            }
        }

        public void OnTaskeClick(YK_BtnConsoleWidget widget, object param)
        {
            YKLoginManage yKLoginManage = new YKLoginManage(null, this);
            yKLoginManage.StarAction(true, false);
        }

        public void OnTaskeHover(YK_BtnConsoleWidget widget, object param)
        {
            SetTaskTip();
            mTaskAnimator.SetBool("IsGo", true);
        }

        public void OnTaskeOut(YK_BtnConsoleWidget widget, object param)
        {
            mTaskAnimator.SetBool("IsGo", false);
        }

        /// <summary>
        /// The request carries the room ID, user ID and 3D flag from the video play page data.
        /// </summary>
        private void GoTask()
        {
            var pagedata = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

            LanlarioRequest request = new LanlarioRequest(pagedata.LanlaRioRoomID, pagedata.LanlaRioUserId, pagedata.IsLanlaRio3D);
            YKPageManager.GetInstance().GetCurrentBasePage().OpenView(YKViewType.LanlarioGiftBg, new ViewData(request));
        }

        public void NotLogin()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
        }

        public void HasLogin()
        {
            GoTask();
        }

        public void LoginSuccessful(object param)
        {

        }

        public void LoginSuccessfulExit(object param)
        {
            GoTask();
        }

        public void LoginFailed(object param)
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }

        public void OnSuccess(object param)
        {
            // A null reply passes the cast and counts as no completed task; a payload of another
            // type makes the cast throw.
            var lanlarioHasTaskReward = (List<LanlarioTaskListInfo>)param;
            if (TaskHasCompleted(lanlarioHasTaskReward))
            {
                SetImageUi(true);
                mTasketext.text = "点击领奖励";
                mTipRectTransform.sizeDelta = new Vector2(76, mTipRectTransform.sizeDelta.y);
            }
            else
            {
                OnTaskRewardFailed();
            }
        }

        /// <summary>
        /// Stops at the first task whose rewardStatus is 1. Example: statuses [0, 1, 0] give true
        /// at index 1, while a null or empty list gives false.
        /// </summary>
        public bool TaskHasCompleted(List<LanlarioTaskListInfo> lanlarioHasTaskReward)
        {
            if (lanlarioHasTaskReward == null || lanlarioHasTaskReward.Count < 1)
            {
                return false;
            }

            for (int i = 0; i < lanlarioHasTaskReward.Count; i++)
            {
                if (lanlarioHasTaskReward[i].rewardStatus == 1) // 1表示已完成
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The plain tip, shown after a failure, a network error, a reply with nothing to claim, or
        /// shutdown.
        /// </summary>
        private void OnTaskRewardFailed()
        {
            SetImageUi(false);
            mTasketext.text = "做任务领奖励";
            mTipRectTransform.sizeDelta = new Vector2(88, mTipRectTransform.sizeDelta.y);
        }

        /// <summary>
        /// The error code and message are ignored; any failure shows the plain tip.
        /// </summary>
        public void OnFailed(int ret, string msg)
        {
            OnTaskRewardFailed();
        }

        public void OnNetworkError()
        {
            OnTaskRewardFailed();
        }
    }
}
