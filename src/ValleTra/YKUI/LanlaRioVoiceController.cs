/*
 * Controls a voice chat button for a host room. Hovering shows a prompt that depends on login
 * state and plays an animation, and a click or a long press of the VR input starts a request for
 * audio recording permission. BindSource first waits for a room broadcast message; once it
 * arrives, the controller stops listening for it, subscribes to entering and leaving star active
 * mode, and binds long-press handlers, with is_BindEvent keeping them from being added twice.
 * After the permission request, YKLoginManage calls back into this class, which either opens or
 * restarts the Voice view or sends messages that leave or restore the active mode.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using Debug = ValleTra.DordatorLog;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 奇秀语音
    /// </summary>
    public class LanlaRioVoiceController : IFunctionController, YKLoginManage.IYKLogin
    {
        /// <summary>
        /// 语音按钮
        /// </summary>
        YK_BtnConsoleWidget mVoiceClick;
        /// <summary>
        /// 来源接口
        /// </summary>
        ILanlaRioVoiceSource mSource;
        /// <summary>
        /// 按钮状态文字
        /// </summary>
        Text mVoiceText;
        /// <summary>
        /// 按钮动画
        /// </summary>
        Animator mVoiceAnimator;
        /// <summary>
        /// 是否已经绑定事件
        /// </summary>
        bool is_BindEvent;
        /// <summary>
        /// 绑定数据源
        /// </summary>
        /// <param name="source"></param>
        public void BindSource(IFunctionSource source)
        {
            //注册奇秀在栗子端的广播消息接受   在接收到以后才能点击奇秀语音
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioBroadcast, BroadcastSucesss);
            mSource = source as ILanlaRioVoiceSource;
        }
        /// <summary>
        /// 通过广播
        /// </summary>
        /// <param name="param"></param>
        void BroadcastSucesss(object param)
        {
            // Unregisters itself first, so each BindSource handles the broadcast once; the mode
            // receivers registered next let entering star active mode drop the long-press handlers
            // and leaving it restore them.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioBroadcast, BroadcastSucesss);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnEnterStarActiveMode, RemoveLongClickEvent);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnExitStarActiveMode, SetLongClickEvent);
            //必须在这个位置执行才行（进入栗子页面有可能不会立刻发来广播，这个位置比较准）   上方的注册消息接受用于判断OnEnterStarActiveMode 状态发生
            SetLongClickEvent(null);
        }
        /// <summary>
        /// 绑定组件
        /// </summary>
        /// <param name="uiWidget"></param>
        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            // uiWidget must be a YK_BtnConsoleWidget; its click, hover and move-out callbacks are
            // assigned to this controller's handlers.
            mVoiceClick = uiWidget as YK_BtnConsoleWidget;
            mVoiceClick.onBtnClick = OnVoiceClick;
            mVoiceClick.onBtnHover = OnVoiceHover;
            mVoiceClick.onBtnMoveOut = OnVoiceOut;
        }
        /// <summary>
        /// 绑定文本显示
        /// </summary>
        /// <param name="voiceText"></param>
        /// <param name="voiceAnimator"></param>
        public void BindVoiceUI(Text voiceText, Animator voiceAnimator)
        {
            // Must be called before any hover or move-out event, since those handlers use
            // mVoiceAnimator without a null check.
            mVoiceText = voiceText;
            mVoiceAnimator = voiceAnimator;
        }
        /// <summary>
        /// 刷新显示文本
        /// </summary>
        public void Refresh()
        {

        }
        /// <summary>
        /// 设置按钮文本
        /// </summary>
        private void SetTip()
        {
            // Chooses between two prompt texts by whether the login service reports a logged-in
            // user; nothing happens without a bound text.
            if (mVoiceText != null)
            {
                if (VRServiceManager.GetLoginService().IsLogin())
                {
                    mVoiceText.text = "点击和主播畅聊";
                }
                else
                {
                    mVoiceText.text = "登录和主播嗨聊";
                }
            }
        }
        /// <summary>
        /// 条过关
        /// </summary>
        public void ShutDown()
        {
            // Drops the long-press handlers, then unregisters all three message receivers,
            // including the broadcast one in case it never arrived.
            RemoveLongClickEvent(null);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnEnterStarActiveMode, RemoveLongClickEvent);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnExitStarActiveMode, SetLongClickEvent);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioBroadcast, BroadcastSucesss);

        }
        /// <summary>
        /// 奇秀按钮点击事件
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="param"></param>
        public void OnVoiceClick(YK_BtnConsoleWidget widget, System.Object param)
        {
            // A click takes the same path as a long-press start, after first detaching the
            // long-press handlers.
            RemoveLongClickEvent(null);
            OnLongClickStart();
        }
        /// <summary>
        /// 奇秀语言按钮划入
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="param"></param>
        public void OnVoiceHover(YK_BtnConsoleWidget widget, System.Object param)
        {
            SetTip();
            // The animator bool IsGo stays true while the pointer is over the button; OnVoiceOut
            // sets it back to false.
            mVoiceAnimator.SetBool("IsGo", true);
        }
        /// <summary>
        /// 奇秀语言按钮划出
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="param"></param>
        public void OnVoiceOut(YK_BtnConsoleWidget widget, System.Object param)
        {
            mVoiceAnimator.SetBool("IsGo", false);
        }
        /// <summary>
        /// 设置长按驱动
        /// </summary>
        /// <param name="param"></param>
        void SetLongClickEvent(object param)
        {
            // Subscribes only on the platform that PlatformManager.CheckIfYK accepts and only
            // while is_BindEvent is false, so repeated calls never add the handlers twice.
            if (PlatformManager.CheckIfYK() && !is_BindEvent)
            {
                Debug.LogInfo("###SetLongClickEvent long button event");
                ScriptManager.GetInstance().MainCameraVrInput.OnLongClickStart += OnLongClickStart;
                ScriptManager.GetInstance().MainCameraVrInput.OnLongClickEnd += OnLongClickEnd;
                is_BindEvent = true;
            }
        }
        /// <summary>
        /// 移除长按功能
        /// </summary>
        /// <param name="param"></param>
        void RemoveLongClickEvent(object param)
        {
            // The flag is cleared before unsubscribing; on other platforms, or when nothing is
            // bound, this does nothing.
            if (PlatformManager.CheckIfYK() && is_BindEvent)
            {
                is_BindEvent = false;
                ScriptManager.GetInstance().MainCameraVrInput.OnLongClickStart -= OnLongClickStart;
                ScriptManager.GetInstance().MainCameraVrInput.OnLongClickEnd -= OnLongClickEnd;
                Debug.LogInfo("##RemoveLongClickEvent long button event");
            }
        }
        /// <summary>
        /// 奇秀语音长按开始
        /// </summary>
        public void OnLongClickStart()
        {
            // Requests the Android RECORD_AUDIO permission; the flow continues in
            // PermissionCallbackToMainThread.
            ScriptManager.GetInstance().MyBasePermission.StartPermission("android.permission.RECORD_AUDIO", new BasePermission.PrivilegeInstance(PermissionCallbackToMainThread));
        }
        /// <summary>
        /// 权限回调
        /// </summary>
        /// <param name="ret">权限code值</param>
        void PermissionCallbackToMainThread(int ret)
        {
            // StartListening is queued through RegisterEventAction on the game object service
            // instead of being called inside the permission callback.
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, (_p) => StartListening(), null, false);
        }
        /// <summary>
        /// 语音长按结束
        /// </summary>
        void OnLongClickEnd()
        {
            // Acts only while the Voice view is shown, sending it the click-voice message through
            // the current page's cached view.
            if (YKViewManager.GetInstance().GetYKView(YKViewType.Voice).ViewStatus == ViewStatus.Show)
            {
                UIMessageData data = new UIMessageData(MessageKey.LanlarioOnclickVoice);
                YKPageManager.GetInstance().GetCurrentBasePage().SendMessageToCacheView(data);
            }
        }

        /// <summary>
        /// 开始语音监听
        /// </summary>
        void StartListening()
        {
            // Passes this controller as the login callback, so the IYKLogin methods below receive
            // the outcome of the login check.
            YKLoginManage login = new YKLoginManage(null, this);
            login.StarAction(true, false);

        }
        /// <summary>
        /// 没有登录
        /// </summary>
        public void NotLogin()
        {
            // Sending OnEnterStarActiveMode also reaches RemoveLongClickEvent once
            // BroadcastSucesss has registered it; the two flag messages are sent false here and
            // true in LoginFailed.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);

        }
        /// <summary>
        /// 已经登录
        /// </summary>
        public void HasLogin()
        {   
            // Logged-in users go straight to opening or restarting the Voice view.
            OnSend();
        }
        /// <summary>
        /// 登录成功
        /// </summary>
        /// <param name="param"></param>
        public void LoginSuccessful(object param)
        {
          
        }
        public void LoginSuccessfulExit(object param)
        {
            // After a login completes, the Voice view is opened or restarted and the long-press
            // handlers are detached.
            OnSend();
            RemoveLongClickEvent(null);
        }
        /// <summary>
        /// 登录失败
        /// </summary>
        /// <param name="param"></param>
        public void LoginFailed(object param)
        {
            // Sends true on both flag messages and then OnExitStarActiveMode, which rebinds the
            // long-press handlers through SetLongClickEvent when the mode receivers are
            // registered; the guide state is then reset to the common state.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            //因为 操作受限提示 也是这个状态 所以加个处理 刷新状态
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }
        /// <summary>
        /// 发送点击
        /// </summary>
        void OnSend()
        {
            // If the Voice view is already showing it is told to restart; otherwise it is opened
            // with a request built from the play page's room ID, user ID and 3D flag.
            if (YKViewManager.GetInstance().GetYKView(YKViewType.Voice).ViewStatus == ViewStatus.Show)
            {
                UIMessageData data = new UIMessageData(MessageKey.LanlarioRestartVoice);
                YKPageManager.GetInstance().GetCurrentBasePage().SendMessageToCacheView(data);
            }
            else
            {
                YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                // Relies on the play page data being a YKVideoPlayPageData; the as cast gives null
                // otherwise.
                LanlarioRequest request = new LanlarioRequest(pageData.LanlaRioRoomID, pageData.LanlaRioUserId, pageData.IsLanlaRio3D, null);
                YKPageManager.GetInstance().GetCurrentBasePage().OpenView(YKViewType.Voice, new ViewData(request));
            }
        }
    }
}
