/*
 * Drives the task panel: creating it wires two hover-selected tab toggles, and showing it sends
 * the console, handle and star-mode messages, sets the guide state, selects the task tab and asks
 * for the task list and the account balance. The task list comes back through the IRequestCallback
 * methods into YKScrollTask. The balance comes back through AccountGold. A claim from a list item
 * goes through OnGotTask to TaskReward, which refreshes both again on success. OnHide sends the
 * opposite messages and clears the toggles so the next OnShow starts from the task tab.
 */
using System.Collections.Generic;
using DG.Tweening;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.GALDELOR;
namespace ValleTra.YKUI
{
    /// <summary>
    /// 背包
    /// </summary>
    public class TaskCtrl : YKBaseView, LoginService.IRequestCallback
    {
        private YKScrollTask yKScrollTask;

        private ShowTaskBagView mShowTaskBagView;

        private Text totalText;
        private ToggleGroup toggleGroupTask;

        /// <summary>
        /// Starts true, so selecting the task tab first causes no change in OnTabOver until the
        /// other tab has been chosen.
        /// </summary>
        bool mIsTaskTab = true;
        public TaskCtrl()
        {

        }

        #region 重写

        public override void OnCreate()
        {
            viewTransform.SetLocalPosition(0, 0, 698);
            mShowTaskBagView = viewGameobject.AddComponent<ShowTaskBagView>();

            yKScrollTask = mShowTaskBagView.ShowTaskBag_showTaskScroll.GetComponent<YKScrollTask>();
            mShowTaskBagView.ShowTaskBag_showTaskBagCloseTextures_showGiftPromptCloseBg.GetComponent<ImageButton>().SetOnSelected(null, OnCloseWiget);
            totalText = mShowTaskBagView.ShowTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText.GetComponent<Text>();

            toggleGroupTask = mShowTaskBagView.ShowTaskBag_showTaskBagTextures.GetComponent<ToggleGroup>();
            var toggleTask = mShowTaskBagView.ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal.GetComponent<Toggle>();
            // Hovering a tab calls OnTabSelected with its toggle, which turns the toggle on; the
            // onValueChanged listener then restyles it and switches the content.
            mShowTaskBagView.ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal.GetComponent<MenuButton>().SetOnOver(toggleTask, OnTabSelected);
            toggleTask.onValueChanged.AddListener((selected) =>
            {
                OnToggleValueChanged(toggleTask, selected);
                if (selected)
                {
                    OnTabOver(true);
                }
            });
            var toggleTaskBeautylive = mShowTaskBagView.ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal.GetComponent<Toggle>();
            mShowTaskBagView.ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal.GetComponent<MenuButton>().SetOnOver(toggleTaskBeautylive, OnTabSelected);
            toggleTaskBeautylive.onValueChanged.AddListener((selected) =>
            {
                OnToggleValueChanged(toggleTaskBeautylive, selected);
                if (selected)
                {
                    OnTabOver(false);
                }
            });
        }

        /// <summary>
        /// Selected shows the pressed sprite and the focus size; deselected shows the highlighted
        /// sprite and the default size. Nothing changes when the toggle has no image.
        /// </summary>
        void OnToggleValueChanged(Toggle toggle, bool selected)
        {
            if (toggle.image != null)
            {
                toggle.image.sprite = selected ? toggle.spriteState.pressedSprite : toggle.spriteState.highlightedSprite;
                Vector2 vt = selected ? LanlarioHelper.foucsSize : LanlarioHelper.defaultSize;
                toggle.GetComponent<RectTransform>().sizeDelta = vt;
            }
        }

        void OnTabSelected(object obj)
        {
            Toggle toggle = obj as Toggle;
            toggle.isOn = true;
        }

        /// <summary>
        /// true means the task tab and false the other tab. The early return skips work when the
        /// tab hasn't changed. The task tab shows the scroll list, and the other tab shows the
        /// guide texture and text in its place.
        /// </summary>
        void OnTabOver(bool temp)
        {
            if (temp == mIsTaskTab)
            {
                return;
            }
            mIsTaskTab = temp;
            if (mIsTaskTab)
            {
                this.mShowTaskBagView.ShowTaskBag_showTaskScroll.gameObject.SetActive(true);
                this.mShowTaskBagView.ShowTaskBag_showTaskBagGuideTextures.gameObject.SetActive(false);
                this.mShowTaskBagView.ShowTaskBag_showTaskBagGuideText.gameObject.SetActive(false);
            }
            else
            {
                this.mShowTaskBagView.ShowTaskBag_showTaskScroll.gameObject.SetActive(false);
                this.mShowTaskBagView.ShowTaskBag_showTaskBagGuideTextures.gameObject.SetActive(true);
                this.mShowTaskBagView.ShowTaskBag_showTaskBagGuideText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The three messages sent here are sent again in OnHide with the opposite values (true,
        /// and the exit mode), so every show must be followed by a hide.
        /// </summary>
        public override void OnShow(ViewData nav)
        {
            base.OnShow(nav);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_OnlyBack;

            // Setting isOn raises onValueChanged only if the value really changes, which is why
            // OnHide turns the toggles off.
            mShowTaskBagView.ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal.GetComponent<Toggle>().isOn = true;
            this.ReFreshData();
        }

        /// <summary>
        /// Any nonzero ret shows "0"; on success param must be a LanlarioGetAccountInfo.
        /// </summary>
        void AccountGold(int ret, object param)
        {
            if (ret != 0)
            {
                if (totalText != null)
                {
                    totalText.text = "0";
                }
                return;
            }

            LanlarioGetAccountInfo info = (LanlarioGetAccountInfo)param;
            if (totalText != null)
            {
                totalText.text = GetFormatCredits(info.gold_balance);
            }
        }

        #region 获取数量
        /// <summary>
        /// Values below 10000 are printed as they are (9999 gives "9999"); larger ones are divided
        /// by 10000 and shown with one decimal and 万, e.g. 123456 gives 12.3456 and then "12.3万".
        /// </summary>
        private string GetFormatCredits(float credits)
        {
            if (credits < 10000)
                return string.Format("{0}", credits);
            float tenThousands = credits / 10000.0f;
            return string.Format("{0:N1}万", tenThousands);
        }
        #endregion
        /// <summary>
        /// 任务始终存在任务
        /// </summary>
        private void SetTaskViewListInitUIData()
        {
            // An empty list with no claim callback clears the scroll list when the task request
            // fails.
            List<LanlarioTaskListInfo> caches = new List<LanlarioTaskListInfo>();
            this.yKScrollTask.AddTaskItem(caches);
        }

        public void OnGotTask(DordatorVideo.LanlarioTaskListInfo info, System.Action<bool> action)
        {
            // The action is handed to the reward request together with TaskReward; TaskReward gets
            // it back from its obj argument.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareTaskReward(info.taskId.ToString(), new DORDATOR.LanlaRio.CommonParamCallback(TaskReward, action));
        }

        /// <summary>
        /// obj is used as the claim action only if it really is an Action&lt;bool&gt;; otherwise
        /// the result is still handled but no one is told.
        /// </summary>
        private void TaskReward(int ret, object param, object obj)
        {
            System.Action<bool> action = null;
            if (obj is System.Action<bool>)
            {
                action = (System.Action<bool>)obj;
            }
            // On failure param's text is shown as the toast, or "无网络" when param is null, and the
            // item's action gets false.
            if (ret != 0)
            {
                DordatorLog.LogInfo("UNITY", "ret " + ret);
                if (param != null)
                {
                    string msg = param.ToString();
                    new Toast(YKPageType.YKVideoPlayPage).Show(msg, false, ToastStyleEnum.Normal);
                }
                else
                {
                    new Toast(YKPageType.YKVideoPlayPage).Show("无网络", false, ToastStyleEnum.Normal);
                }
                if (action != null)
                {
                    action.Invoke(false);
                }

                return;
            }
            // The item is told first, then the list and balance are asked for again so the claimed
            // task and new balance show.
            if (action != null)
            {
                action.Invoke(true);
            }
            //刷新数据
            this.ReFreshData();
            new Toast(YKPageType.YKVideoPlayPage).Show("领取成功", false, ToastStyleEnum.Normal);
            // 播放领取成功声音
            AudioManager.Instance().Play("LanlaRioTask", "LanlaRioTask");
        }

        /// <summary>
        /// Both requests go out at once; their answers come back separately to
        /// OnSuccess/OnFailed/OnNetworkError and AccountGold.
        /// </summary>
        private void ReFreshData()
        {
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareTaskList(this);
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareGetAccount(new DORDATOR.LanlaRio.CommonCallback(AccountGold));
        }

        private void OnCloseWiget(object obj)
        {
            HideView(YKViewType.LanlarioGiftBg);
        }

        public override void OnHide()
        {
            this.yKScrollTask.ShutDown();
            base.OnHide();
            // The group is fetched again if it is still null.
            if (toggleGroupTask == null)
            {
                toggleGroupTask = mShowTaskBagView.ShowTaskBag_showTaskBagTextures.GetComponent<ToggleGroup>();
            }
            // Turning the toggles off means OnShow's isOn = true next time is a real change and
            // raises the tab listener.
            toggleGroupTask.SetAllTogglesOff();
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }

        /// <summary>
        /// Restores the initial tab flag so a rebuilt view starts with the task tab treated as
        /// current.
        /// </summary>
        public override void OnKill()
        {
            this.yKScrollTask.ShutDown();
            base.OnKill();
            mIsTaskTab = true;
        }

        public override string AbName
        {
            get
            {
                return "yk_showGiftTask";
            }
        }

        public override string AssetName
        {
            get
            {
                return "showTaskBag";
            }
        }

        /// <summary>
        /// Back input closes this panel here and returns false.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            this.HideView(YKViewType.LanlarioGiftBg);
            return false;
        }

        #endregion

        #region IRequestCallback 实现

        /// <summary>
        /// The success payload must be a List of LanlarioTaskListInfo. Items built from it carry
        /// OnGotTask as their claim action.
        /// </summary>
        public void OnSuccess(object param)
        {
            // The cast throws if the payload is anything other than a List of
            // LanlarioTaskListInfo.
            List<LanlarioTaskListInfo> caches = (List<LanlarioTaskListInfo>)param;
            this.yKScrollTask.AddTaskItem(caches, OnGotTask);
        }

        /// <summary>
        /// Both failure paths show an empty list instead of leaving the previous one.
        /// </summary>
        public void OnFailed(int ret, string msg)
        {
            SetTaskViewListInitUIData();
        }

        public void OnNetworkError()
        {
            SetTaskViewListInitUIData();
        }
        #endregion
    }
}
