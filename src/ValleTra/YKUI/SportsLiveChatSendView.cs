/*
 * Drives a voice input page for a live sports chat room. When the page is shown, the controller
 * sets up the speech recognition service and starts listening at once. Recognised text appears in
 * voiceText after any text saved earlier, up to 25 characters. The final result, or hitting the
 * limit, ends listening and enables the send button only if text is present. Sending passes the
 * text to the live chat service; on success the controller raises MyChatContent and leaves the
 * page, and on failure it shows a toast and re-enables send. Recognition and send callbacks are
 * moved onto the GameObjectService Update event before they touch the UI. Clicks and page closes
 * are logged through YKStatisticMgr under the page name held in rpag.
 */
using ValleTra.YKUI.Voice;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.GALDELOR.Voice;

/// <summary>
/// Static hooks shared across views; after a successful send the controller raises MyChatContent
/// through EventMgr.
/// </summary>
public class SportLiveChatEvent {
    public static System.Action<ValleTra.YKUI.SportLiveSendData.SportLiveSendInfo> MyChatContent;
    public static System.Action<bool> FixCallBack;
}

namespace ValleTra.YKUI
{
	/// <summary>
	/// Holds scene references only; the controller fetches this component with GetComponent in
	/// OnCreate and drives its fields.
	/// </summary>
	public class SportLiveChatSendView : MonoBehaviour
    {
        public MenuButton closeMenuButton;

        public YKButton sendMenuButton;
        public BoxCollider sendBoxCollider;
        //录音
        public YKButton sayMenuButton;
        public YKVocieRingAnimator voiceAnimation;
        public TextAnimation voiceText;

        [Header("无网络")]
        public GameObject voiceAnimationGameObject;
        public Image barrageInputNetErrorIcon;
        public MenuButton recognitionMenuButton;
        public GameObject recognitionBtnBg;
        public Image barrageInputTryNetErrorIcon;
        public Text NetErrorIconText;

        public Text barrageInputVoiceText;

        [Header("有网络")]
        public Image barrageInputVoiceIcon;
        public Text barrageInputSearchVoiceText;
        public Text barrageInputTextTip;

        [Header("loading 动画")]
        public YK_LoadingAnimation loadingAnimation;
        public Image barrageInputBtnSendBgIcon;

    }
    /// <summary>
    /// Data carried into and out of the page: the accept info arrives as ViewData content in
    /// OnShow, and the send info hands the sent text to MyChatContent listeners.
    /// </summary>
    public class SportLiveSendData {

        public class SportLiveSendAcceptInfo{
            public int play_time_second;
            public string tvid;
            public Quaternion mQuaternion;// 屏幕正前方旋转角度
        }

        public class SportLiveSendInfo {
            public string sendInputString;//发送的内容字符串      
        }
    }

    /// <summary> 发送弹幕页面逻辑
    /// </summary>
    public class SportLiveChatSendViewCtrl : YKBaseView
    {
        /// <summary>
        /// Set in OnShow from the view data; it stays null when the content is of another type.
        /// </summary>
        private SportLiveSendData.SportLiveSendAcceptInfo barrageSendAcceptInfo;

        private SportLiveChatSendView barrageSendView;

        private Color mColor;

        private ASRService mASRService;
        /// <summary>
        /// True while OnVoiceResult is subscribed to the ASR service; ListenVoice and EndListen
        /// check it so the handler is added and removed only once.
        /// </summary>
        private bool mIsVoiceListening;

        /// <summary>
        /// Latest recognised text of the current listening session, from either a partial or a
        /// final result.
        /// </summary>
        private string mVoiceInputString = string.Empty;
        /// <summary>
        /// Page name for statistics; it is empty until OnShow receives accept info and is then set
        /// to sport_chat.
        /// </summary>
        private string rpag = string.Empty;
        /// <summary>
        /// Text already in the box when listening started; each partial result is shown after it.
        /// </summary>
        private string mSaveString = string.Empty;
        private int timeInterval;

        /// <summary>
        /// Cap on the saved text plus the recognised text: with 10 saved characters, a partial
        /// result may add at most 15.
        /// </summary>
        private const int characterlimit = 25;

        /// <summary>
        /// Matched against the lowercased ASR error text to choose how a ResultError is handled.
        /// </summary>
        private const string ERROR_NETWORK = "network";
        private const string ERROR_EMPTY = "empty";
        private const string ERROR_PERMISSION = "permission";

        /// <summary>
        /// Read in CanSwitchToPreviousPage; CloseView and a successful send clear it first, so only
        /// other exits log control_shutdown.
        /// </summary>
        private bool is_SelfShut = true;       //流程结束关闭前，判断是否点关闭键 自动关闭或点击关闭
        /// <summary>
        /// Fetched when the controller object is constructed, not in OnCreate.
        /// </summary>
        private LiveChatService mLiveChatService = VRServiceManager.GetLiveChatService();
        private YKVideoPlayPageData _pageData;

        public override string AbName { get { return "yk_sport"; } }

        public override string AssetName { get { return "SportsLiveChatInput"; } }

        /// <summary>
        /// 离开页面时发送打点
        /// </summary>
        /// <param name="usedJoystick"></param>
        /// <returns></returns>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            // The page switch is never refused; this only decides whether a control_shutdown click
            // is logged.
            if (is_SelfShut)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "chatInput", "control_shutdown", string.Empty);
            }
            return true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnCreate()
        {
            // The view component has to be on viewGameobject, because the handlers below use
            // barrageSendView directly.
            barrageSendView = viewGameobject.GetComponent<SportLiveChatSendView>();

            //添加按键点击事件
            barrageSendView.closeMenuButton.SetOnSelected(null, CloseView);
            barrageSendView.sendMenuButton.SetOnSelected(null, SendSportLive);
            // The bool given here comes back as TrySayBtn's param. True from the say button is a
            // redo that clears the text, and false from the recognition button keeps it as saved
            // text.
            barrageSendView.sayMenuButton.SetOnSelected(true, TrySayBtn);
            barrageSendView.recognitionMenuButton.SetOnSelected(false, TrySayBtn);
            // Supplies the room id for SendSportLive; the as cast yields null if the page data is
            // of another type.
            _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        }

        //关闭视图
        private void CloseView(object param) {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "chatInput", "shutdown", string.Empty);
            is_SelfShut = false;       //点击关闭时设为false
            // is_SelfShut is cleared before switching, so CanSwitchToPreviousPage does not also
            // log control_shutdown.
            SwitchToPreviousPageSimulateJoyStick();
        }

        /// <summary>
        /// 发送弹幕
        /// </summary>
        /// <param name="p"></param>
        private void SendSportLive(object p)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "chatInput", "send", string.Empty);
            // Hides the send background and disables its collider, so the same message cannot be
            // sent again while the request is pending.
            OnStartLoad();

            ValleTra.LiveChatDefs.LiveChatMessageParam param = new ValleTra.LiveChatDefs.LiveChatMessageParam();
            param.roomId = _pageData.LiveRoomId;
            // Whatever voiceText shows is sent, including text saved from before the latest
            // listening session.
            param.content = barrageSendView.voiceText.text;
            Passport.PassportUser tempUser = VRServiceManager.GetLoginService().GetPassportUser();
            param.authCookie = tempUser.GetAuthCookie();
            param.nickName = tempUser.GetUserNickname();
            param.icon = tempUser.GetUserIcon();

            mLiveChatService.SendChatMsg(param, msgResult =>
            {
                // The send result is handled on the Update event before any UI changes, the same
                // step OnVoiceResult takes for ASR callbacks.
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (paramt) =>
                {
                    DordatorLog.LogInfo("[dev]", "mLiveChatService.SendChatMsg:result = " + msgResult.sendResult);
                    if (msgResult.sendResult)
                        SendSportLiveSucess();
                    else
                        OnFailed(param);
                }, null, false);
            });
        }

        /// <summary>
        /// 加载开启动画
        /// </summary>
        private void OnStartLoad()
        {
            // OnEndLoad reverses these three steps.
            barrageSendView.barrageInputBtnSendBgIcon.enabled = false;
            barrageSendView.sendBoxCollider.enabled = false;
            barrageSendView.loadingAnimation.StartLoading();
        }

        /// <summary>
        /// 加载关闭动画
        /// </summary>
        private void OnEndLoad()
        {
            barrageSendView.sendBoxCollider.enabled = true;
            barrageSendView.barrageInputBtnSendBgIcon.enabled = true;
            barrageSendView.loadingAnimation.EndLoading();
        }

        /// <summary>
        /// 发送成功
        /// </summary>
        private void SendSportLiveSucess()
        {
            OnEndLoad();
            SportLiveSendData.SportLiveSendInfo sportLiveSendInfo = new SportLiveSendData.SportLiveSendInfo();
            // voiceText is read again here, so listeners get the text as it stands when the result
            // is handled.
            sportLiveSendInfo.sendInputString = barrageSendView.voiceText.text;
            EventMgr.TriggerEvent(SportLiveChatEvent.MyChatContent, sportLiveSendInfo); //发送数据刷新 UI集合,通知打开消息框

            // Cleared so that leaving after a send is not logged as control_shutdown.
            is_SelfShut = false;
            SwitchToPreviousPageSimulateJoyStick();
        }

        /// <summary>
        /// 重说或重试按钮，开启语音
        /// </summary>
        /// <param name="param"></param>
        private void TrySayBtn(object param)
        {
            // Any param that is not a bool counts as false.
            bool isRedo = false;
            if (param is bool)
            {
                isRedo = (bool)param;
            }
            if (isRedo)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "chatInput", "retell", string.Empty);
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "chatInput", "retry", string.Empty);
            }
            // The delayed start waits 0.2 seconds in a coroutine on the view before ListenVoice.
            StartVoiceListen(isRedo, true);
        }

        /// <summary>
        /// Handle to the delayed start, kept so OnHide can stop it before it calls ListenVoice on a
        /// hidden page.
        /// </summary>
        private Coroutine _coroutineListen;
        public override void OnHide()
        {
            // Listening stops first, which unsubscribes the result handler and quits the ASR
            // service.
            EndVoiceListen();
            mVoiceInputString = string.Empty;
            if (_coroutineListen != null)
            {
                barrageSendView.StopCoroutine(_coroutineListen);
            }
            base.OnHide();
        }

        public override void OnKill()
        {
            // Resets the two UI-state guards, so the next show compares against the default state.
            is_NetError = false;
            is_FirstSet = true;
            base.OnKill();

        }

        /// <summary> 输入页面的开启
        /// </summary>
        public override void OnShow(ViewData data)
        {
            // The ASR settings are applied on every show, before listening starts.
            mASRService = VRServiceManager.GetASRService();
            mASRService.setProcessDelay(0);
            mASRService.SetOverTime(5000);
            mASRService.SetInputTimeout(3000);

            // Listening starts as a redo, so earlier text is cleared, and it starts without the
            // delay and before base.OnShow.
            StartVoiceListen(true, false);

            base.OnShow(data);
            barrageSendAcceptInfo = data.content as SportLiveSendData.SportLiveSendAcceptInfo;                

            if (barrageSendAcceptInfo != null)
            {
                DordatorLog.LogInfo("SportLiveSendData", " barrageSendAcceptInfo :" + barrageSendAcceptInfo.ToString());
                rpag = "sport_chat";

                // The page takes the rotation passed in with the view data.
                viewTransform.rotation = barrageSendAcceptInfo.mQuaternion;
            }
            else
            {
                DordatorLog.LogError("SportLiveSendData", " barrageSendAcceptInfo is null");
            }
            is_SelfShut = true;       //代码主动关闭设为false，所有都是true

            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage(rpag, string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("chatInput",string.Empty, string.Empty);
            // OnBack raises the same event and logs the same show statistics.
            EventMgr.TriggerEvent(EventMgr.ShowSportLiveBlock);
        }

        #region 语音控制
        /// <summary>
        /// Stops listening first so no late partial result lands in the cleared box, then resets
        /// the text, its opaque white colour and the hint flag.
        /// </summary>
        private void InitVoiceText()
        {
            EndListen();
            mVoiceInputString = string.Empty;
            barrageSendView.barrageInputTextTip.enabled = false;
            barrageSendView.voiceText.text = string.Empty;
            barrageSendView.voiceText.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
            Is_show_sdkTip = false;
        }


        /// <summary>
        /// Ignores text that StringUtil rejects. Otherwise it shows the saved text followed by str,
        /// so each partial result replaces the previous one: saved "hi " with partial "there" shows
        /// "hi there". is_Display turns on barrageInputTextTip, which the limit branch uses when it
        /// cuts text.
        /// </summary>
        private void SetVoiceText(string str, bool is_Display = false) {
            if (!StringUtil.IsValid(str)) {
                return;
            }
            SetTextTip(true);
            if (is_Display)
            {
                barrageSendView.barrageInputTextTip.enabled = true;
            }
            barrageSendView.voiceText.text = string.Format("{0}{1}", mSaveString, str);
        }

        /// <summary>
        /// If the box holds the dimmed retry hint instead of user text, the hint is wiped first, so
        /// it never becomes saved text.
        /// </summary>
        private string GetVoiceText() {
            if (barrageSendView != null) {
                if (Is_show_sdkTip) {
                    barrageSendView.voiceText.text = string.Empty;
                    barrageSendView.voiceText.color = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
                    Is_show_sdkTip = false;
                }
                return barrageSendView.voiceText.text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the box without wiping the hint.
        /// </summary>
        private string VoiceText() {
            return barrageSendView.voiceText.text;
        }

        #region sdk
        /// <summary>
        /// True while voiceText shows the hint set in SDKEndOfListen.
        /// </summary>
        bool Is_show_sdkTip = false;
        /// <summary>
        /// Set when ASR reports that listening has started; SDKEndOfListen restarts listening if
        /// the end arrives before that.
        /// </summary>
        bool Is_sdkInit = false;
        /// <summary>
        /// With no network it shows the error state and does not start ASR. Otherwise it clears
        /// that state, plays the search sound and starts listening, either at once or after 0.2
        /// seconds.
        /// </summary>
        private void StartVoiceListen(bool is_Retry, bool delayStart = false) {
            if (is_Retry) {
                InitVoiceText();
            }
            // Captured before the network check so partial results are appended after whatever the
            // box holds now.
            mSaveString = GetVoiceText();
            if (Application.internetReachability == NetworkReachability.NotReachable){
                UIStateNetError(true);
                return;
            }
          
            UIStateNetError(false);
            AudioManager.Instance().PlayVoiceSearch();
            if (delayStart)
            {
                _coroutineListen = barrageSendView.StartCoroutine(ListenVoiceDelay());
            }
            else
            {
                ListenVoice();
            }
        }
        /// <summary>
        /// The guard stops a second subscription, which would make each result run twice.
        /// </summary>
        private void ListenVoice()
        {
            if (!mIsVoiceListening)
            {
                mASRService.OnResult += OnVoiceResult;
                mASRService.ListenVoice();
                barrageSendView.voiceText.Is_Open = true;
                mIsVoiceListening = true;
            }
        }

        /// <summary>
        /// Logs the ASR session, with the recognised text as token when there is any, then
        /// unsubscribes and quits the service.
        /// </summary>
        private void EndListen()
        {
            if (mIsVoiceListening)
            {
                if (!string.IsNullOrEmpty(mVoiceInputString))
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatOverWithToken(rpag, "chatInput", "ASR", mVoiceInputString);
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatOver(rpag, "chatInput", "ASR");
                }
                mASRService.OnResult -= OnVoiceResult;
                mASRService.QuitVoice();
                barrageSendView.voiceText.Is_Open = false;
                mIsVoiceListening = false;
            }
        }

        IEnumerator ListenVoiceDelay()
        {
            yield return new WaitForSeconds(0.2f);
            ListenVoice();
        }

        private void OnVoiceResult(ASRService.ASRResult result)
        {
            //回调会在子线程操作，抛到主线程中执行
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
            {
                switch (result.ResultType)
                {
                    // The service is ready to hear speech: the prompt and animation are shown and
                    // send is disabled.
                    case ASRService.ASRResultType.ResultReady:
                        ShowAnimatorPleaseSpk();
                        break;
                    case ASRService.ASRResultType.ResultDownloadFailed:
                        UIStateNetError(true);
                        break;
                    case ASRService.ASRResultType.ResultNormal:
                        // The final string is not written to the box, which keeps the last partial
                        // text. A non-empty result ends listening and re-evaluates send; an empty
                        // one leaves listening running.
                        mVoiceInputString = result.ResultString;
                        if (!string.IsNullOrEmpty(mVoiceInputString))
                        {
                            EndVoiceListen();
                        }
                        break;
                    case ASRService.ASRResultType.ResultPartial:
                        
                        mVoiceInputString = result.ResultString;
                        // For example, 10 saved characters and a 20-character partial give 30,
                        // which is over 25, so the partial is cut to 15, shown with the tip, and
                        // listening ends.
                        if (mVoiceInputString.Length + mSaveString.Length <= characterlimit)
                        {
                            SetVoiceText(mVoiceInputString, false);
                        }
                        else
                        {
                            mVoiceInputString = mVoiceInputString.Substring(0, characterlimit - mSaveString.Length);
                            SetVoiceText(mVoiceInputString, true);
                            EndVoiceListen();
                        }
                        break;
                    case ASRService.ASRResultType.ResultError:
                        mVoiceInputString = string.Empty;

                        // UIStateNetError(true) itself ends listening.
                        if (result.ResultString.ToLower().Contains(ERROR_NETWORK))
                        {
                            UIStateNetError(true);
                        }
                        // 设备或者网络问题反馈
                        else if (result.ResultString.ToLower().Contains(ERROR_EMPTY))
                        {
                            // Empty errors restart listening without resubscribing,
                            // since the subscription is still held.
                            mASRService.ListenVoice();
                        }
                        // 没有权限
                        else if (result.ResultString.ToLower().Contains(ERROR_PERMISSION))
                        {
                            // Listening ends without a retry.
                            new Toast(YKPageType.SportLiveChatSendPage).Show("没有麦克风权限", false, ToastStyleEnum.Normal);
                            EndVoiceListen();
                        }
                        break;
                    case ASRService.ASRResultType.ResultState:
                        // Compared after ToLower against exact state strings: the listening-ended
                        // string leads to SDKEndOfListen, and the listening-started string marks
                        // the service as started.
                        string stateResult = result.ResultString.ToLower();
                        if (stateResult.Equals("监听结束"))
                        {
                            SDKEndOfListen();
                        }
                        else if (stateResult.Equals("开始监听"))
                        {
                            Is_sdkInit = true;
                        }
                        break;
                    case ASRService.ASRResultType.ResultListenWave:
                        // Parsed as a float and truncated to int for the ring animator;
                        // float.Parse throws FormatException on non-numeric text.
                        barrageSendView.voiceAnimation._asrValue = (int)float.Parse(result.ResultString);
                        ScriptManager.GetInstance().TipMgr.TipInfo("实时音量" + result.ResultString);
                        break;
                    case ASRService.ASRResultType.ResultInputTimeout:
                        // Switches the prompt to the speak-louder text and hides the voice icon.
                        SetTextTip(false);
                        break;
                    default:
                        break;
                }
            }, result);
        }
        #endregion

        /// <summary>
        /// Last tip state applied; it starts true, so a first SetTextTip(true) does nothing.
        /// </summary>
        bool is_FirstSet = true;
        /// <summary>
        /// Does nothing when the view is missing or the state is unchanged, so repeated partial
        /// results do not reset the prompt.
        /// </summary>
        private void SetTextTip(bool temp)
        {
            if (barrageSendView == null || temp == is_FirstSet)
            {
                return;
            }
            is_FirstSet = temp;
            if (temp)
            {
                barrageSendView.barrageInputSearchVoiceText.text = "请说话";
                barrageSendView.barrageInputVoiceIcon.enabled = true;
            }
            else
            {
                barrageSendView.barrageInputSearchVoiceText.text = "请说话大点声";
                barrageSendView.barrageInputVoiceIcon.enabled = false;
            }
        }

        /// <summary>
        /// If listening ended before the service reported it had started, listening restarts as a
        /// delayed redo. Otherwise listening ends, and if nothing was recognised a semi-transparent
        /// white hint is shown and flagged, so GetVoiceText wipes it later.
        /// </summary>
        private void SDKEndOfListen()
        {
            if (!Is_sdkInit)
            {
                DordatorLog.LogInfo("BarrageSendCtrl_StartVoiceListen:主动重试");
                StartVoiceListen(true, true);
                return;
            }
            EndVoiceListen();
            if (!StringUtil.IsValid(VoiceText()))
            {
                barrageSendView.voiceText.color = YKViewHelper.TryParseHtmlString("#FFFFFF66");
                barrageSendView.voiceText.text = "点击重说按钮，重新进入弹幕语音识别";
                Is_show_sdkTip = true;
            }
        }

        /// <summary>
        /// Send is enabled only when voiceText holds text that StringUtil accepts.
        /// </summary>
        private void EndVoiceListen()
        {
            EndListen();
            HideAnimator();
            if (StringUtil.IsValid(VoiceText()))
            {
                //发送按钮可交互
                barrageSendView.sendBoxCollider.enabled = true;
                barrageSendView.sendMenuButton.Interactable = true;
            }
            else
            {
                barrageSendView.sendBoxCollider.enabled = false;
                barrageSendView.sendMenuButton.Interactable = false;
            }

        }

        #endregion

        #region 语音的相应UI的切换
        private void ShowAnimatorPleaseSpk()
        {
            SetTextTip(true);
            UIStateSpeakRecognizing();
        }

        /// <summary>
        /// Hides the listening animation, icon and prompt; UIStateSpeakRecognizing shows the same
        /// three.
        /// </summary>
        private void HideAnimator()
        {
            barrageSendView.voiceAnimation.enabled = false;
            barrageSendView.barrageInputVoiceIcon.enabled = false;
            barrageSendView.barrageInputSearchVoiceText.enabled = false;
        }

        private void UIStateSpeakRecognizing()
        {
            barrageSendView.voiceAnimation.enabled = true;
            barrageSendView.barrageInputVoiceIcon.enabled = true;
            barrageSendView.barrageInputSearchVoiceText.enabled = true;

            //发送按钮不可点击
            barrageSendView.sendBoxCollider.enabled = false;
            // Send stays off while recognition is running.
            barrageSendView.sendMenuButton.Interactable = false;
        }
        #endregion

        #region  中间网络错误

        /// <summary>
        /// Last network-error state applied, so UIStateNetError skips calls that would not change
        /// it.
        /// </summary>
        bool is_NetError = false;
        /// <summary>
        /// Toggles the five error elements together. Entering the error state ends listening and
        /// hides the voice animation object; leaving it shows the object again.
        /// </summary>
        private void UIStateNetError(bool temp)
        {
            if (barrageSendView == null || temp == is_NetError)
            {
                return;
            }
            is_NetError = temp;
            barrageSendView.barrageInputNetErrorIcon.enabled = temp;
            barrageSendView.recognitionBtnBg.SetActive(temp);
            barrageSendView.barrageInputTryNetErrorIcon.enabled = temp;
            barrageSendView.NetErrorIconText.enabled = temp;
            barrageSendView.barrageInputVoiceText.enabled = temp;

            if (temp)
            {
                EndVoiceListen();

                barrageSendView.voiceAnimationGameObject.SetActive(false);
            }
            else
            {
                barrageSendView.voiceAnimationGameObject.SetActive(true);
            }
        }
        #endregion

        private void OnCheckCallback(object obj)
        {
            // Listening restarts as a redo only when the box has no valid text.
            if (!StringUtil.IsValid(VoiceText()))
            {
                StartVoiceListen(true);
            }
        }



        #region
        public void OnSuccess(object param)
        {
            // Uses the same path as a successful send result.
            SendSportLiveSucess();
        }

        public void OnFailed(ValleTra.LiveChatDefs.LiveChatMessageParam param)
        {
            // Reports the failure and lets the user send again.
            new Toast(YKPageType.SportLiveChatSendPage).Show("发送失败请重试", false, ToastStyleEnum.Normal);
            OnEndLoad();
        }

        public void OnNetworkError()
        {
            // Shows the toast and re-enables send so the user can try again.
            new Toast(YKPageType.SportLiveChatSendPage).Show("网络异常请检查后重试", false, ToastStyleEnum.Normal);
            OnEndLoad();
        }
        #endregion


        /// <summary>关闭打点
        /// </summary>
        public override void OnMessage(UIMessageData messageData)
        {
            // system_shutdown is logged only when play-next arrives while this page is shown.
            if ((messageData.messageKey == MessageKey.OnPlayNext) && (this.ViewStatus == ViewStatus.Show))
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "chatInput", "system_shutdown",string.Empty);
            }
        }

        public override void OnBack() {
            // Repeats OnShow's statistics and event, but does not set up the ASR service or start
            // listening.
            base.OnBack();
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage(rpag, string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("chatInput", string.Empty, string.Empty);
            EventMgr.TriggerEvent(EventMgr.ShowSportLiveBlock);
        }
    }
}
