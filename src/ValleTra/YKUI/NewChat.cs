/*
 * Voice input panel for sending a chat barrage. On show it starts ASR listening and subscribes
 * OnVoiceResult, mutes the video and blocks clicks on the detail view. Recognized text, capped at
 * 18 characters, appears in a bubble sized by its length. When listening ends with text, send and
 * close buttons appear. Send posts the text to the room through VoiceDataController. On success it
 * fetches the sender's roles info, builds a BarrageMsg, adds it to the model and hides the view.
 * ASR callbacks are handled in a later Update, and mIsVoiceListening keeps subscribe and
 * unsubscribe paired.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.YKUI;
using Newtonsoft.Json;
namespace ValleTra.YKUI
{
    public class NewChat : YKBaseView, LoginService.IRequestCallback
    {
        /// <summary>
        /// Latest recognized text. The partial handler caps it at 18 characters; it is what gets
        /// sent and what becomes barrageMessage.
        /// </summary>
        private string mVoiceInputString = string.Empty;
        private ConsoleBtnVoiceView mConsoleBtnVoiceView;
        private ASRService mASRService;
        private VoiceDataController mVoiceDataController;

        private YKRingAnimator voiceAnimation;
        private GameObject voiceAnimationGameObejct;
        private Text myText;
        private RectTransform textRectrans;
        private RectTransform arrowRectrans;
        private RectTransform deleteRectrans;

        /// <summary>
        /// True from subscribing in StartVoiceListenSuccess until unsubscribing in EndAnimator. It
        /// blocks a second subscription and turns queued callbacks into no-ops once listening
        /// stops.
        /// </summary>
        private bool mIsVoiceListening = false;

        /// <summary>
        /// Substrings searched for in ASR result strings to tell error kinds apart.
        /// </summary>
        private static string ERROR_NETWORK = "network";
        private static string ERROR_EMPTY = "empty";
        private static string ERROR_PERMISSION = "permission";

        private LanlarioRequest mLanlarioRequest = null;
        /// <summary>
        /// Set by the first real recognition result so UIStateSpeakRecognizing runs once; only the
        /// ResultError branch clears it.
        /// </summary>
        private bool _voiceCallbackHappen = false;

        public override string AbName
        {
            get
            {
                return "yk_consoleBtnVoice";
            }
        }
        public override string AssetName
        {
            get
            {
                return "consoleBtnVoice";
            }
        }

        private YKLanlarioModel lanlarioModel;
        /// <summary>
        /// Fetches the singleton on first access and caches it.
        /// </summary>
        public YKLanlarioModel LanlarioModel
        {
            get
            {
                if (lanlarioModel == null)
                {
                    lanlarioModel = YKLanlarioModel.Instance;
                }
                return lanlarioModel;
            }
        }
        public override void OnCreate()
        {
            mASRService = VRServiceManager.GetASRService();
            mASRService.SetOverTime(5000);
            mASRService.setProcessDelay(0);

            // The view component must exist before SetEvents, which reads its button and text
            // references.
            mConsoleBtnVoiceView = viewGameobject.AddComponent<ConsoleBtnVoiceView>();
            if (mVoiceDataController == null)
            {
                mVoiceDataController = new VoiceDataController();
            }
            SetEvents();
        }

        public override void OnKill()
        {
            // EndAnimator runs before mASRService is nulled, because it unsubscribes from and
            // quits the service.
            base.OnKill();
            EndAnimator();
            mVoiceInputString = string.Empty;
            mConsoleBtnVoiceView = null;
            mVoiceDataController = null;
            mASRService = null;
            mLanlarioRequest = null;
        }

        public override void OnHide()
        {
            // Undoes RetInit. Send and close are hidden, console and handle messages go back to
            // true, and the guide returns to the common state.
            mVoiceInputString = string.Empty;
            EndAnimator();
            base.OnHide();
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceSendBg.gameObject.SetActive(false);
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceCloseBg.gameObject.SetActive(false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
        }

        /// <summary>
        /// Listening starts immediately on show. A null nav, as sent by LanlarioRestartVoice, keeps
        /// the previous room request.
        /// </summary>
        public override void OnShow(ViewData nav)
        {
            // Only LanlarioRequest content replaces the stored request; other content keeps the
            // previous one.
            if (nav != null)
            {
                if (nav.content is LanlarioRequest)
                {
                    mLanlarioRequest = (LanlarioRequest)nav.content;
                }
            }
            // RetInit runs first so the buttons are hidden and the text reset before listening
            // begins.
            RetInit();
            StartVoiceListenSuccess(null);
            base.OnShow(nav);
        }

        private void RetInit()
        {
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceSendBg.gameObject.SetActive(false);
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceCloseBg.gameObject.SetActive(false);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_LongClickVoiceCancle;
            // Sends false to console and handle while the panel is active; OnHide sends true
            // again.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
            mVoiceInputString = string.Empty;
            // The placeholder is set directly; SetVoiceText ignores the empty string set just
            // above.
            SetVoiceText("倾听中");
        }
        private void SetEvents()
        {
            // Buttons are wired once at creation, not on each show.
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceSendBg.GetComponent<MenuButton>().SetOnSelected(null, OnSendClick);
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceCloseBg.GetComponent<MenuButton>().SetOnSelected(null, OnDeleteClick);
            myText = mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceText.GetComponent<Text>();
            voiceAnimation = mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect.GetComponent<YKRingAnimator>();
            voiceAnimationGameObejct = mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect.gameObject;
            textRectrans = mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceText.GetComponent<RectTransform>();
            deleteRectrans = mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceCloseBg.GetComponent<RectTransform>();
            arrowRectrans = mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceTextBg.GetComponent<RectTransform>();
        }


        private void AfterSendMsgToServer(int ret, object param)
        {
            // A ret of 0 moves on to fetching roles info. Any other value shows the server's
            // string if it is non-empty, or a default network message.
            if (ret == 0)
            {
                // The flow continues in OnSuccess, or stops silently in OnFailed or
                // OnNetworkError.
                InquireInfo();
            }
            else
            {
                string tip = "发送失败，请检查网络连接";
                if (param != null)
                {
                    string value = (string)param;
                    if (!string.IsNullOrEmpty(value))
                    {
                        tip = (string)param;
                    }
                }
                new Toast(YKPageType.YKVideoPlayPage).Show(tip, false);
            }
        }

        private void InquireInfo()
        {
            // This throws if mLanlarioRequest is null. OnSendClick returns early in that case, so
            // no send, and therefore no callback, ever happens without a request.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRolesInfo(mLanlarioRequest.RoomId, this);
        }

        /// <summary>
        /// 获取信息成功
        /// </summary>
        public void OnSuccess(object param)
        {
            // The identity is badge text, then guard text, then nickname, the same format used for
            // "entered" messages. The text is whatever mVoiceInputString holds when this callback
            // runs.
            DordatorVideo.LanlarioRolesInfo body = (DordatorVideo.LanlarioRolesInfo)param;
            BarrageMsg msg = new BarrageMsg();
            msg.charm_level = body.charm_level.ToString();
            string nickName = body.nick_name;
            string badge_level = LanlarioHelper.BadgeConversion(body.badge_level);
            string guardLevel = LanlarioHelper.GuardConversion(body.guardLevel);
            msg.barrageMessage = mVoiceInputString;
            msg.user_identify = badge_level + guardLevel + nickName;
            // The model queues the message, and the barrage controllers pull it from there.
            LanlarioModel.addMsg(msg);
            // The panel closes only on success, so the buttons stay visible after a failure.
            HideVoiceResultView();
        }

        /// <summary>
        /// 信息获取失败
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="msg"></param>
        public void OnFailed(int ret, string msg)
        { }

        /// <summary>
        /// 网络异常
        /// </summary>
        public void OnNetworkError()
        { }

        private void HideVoiceResultView()
        {
            HideView(YKViewType.Voice);
        }

        /// <summary>
        /// 发送按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        private void OnSendClick(object param)
        {
            // OnKill nulls the controller, so it is rebuilt here on demand.
            if (mVoiceDataController == null)
            {
                mVoiceDataController = new VoiceDataController();
            }

            // Without a room request, nothing is sent and no message is shown.
            if (mLanlarioRequest == null)
            {
                return;
            }

            // Checked before sending so an offline device gets a toast instead of a request.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Toast toast = new Toast(YKPageType.None);
                toast.Show("网络异常，请检查", false);
                return;
            }
            mVoiceDataController.SendMessageToServer(mLanlarioRequest.RoomId, mVoiceInputString, AfterSendMsgToServer);
        }

        /// <summary>
        /// 删除按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        private void OnDeleteClick(object param)
        {
            // An error while hiding is logged instead of escaping the button handler.
            try
            {
                HideVoiceResultView();
            }
            catch (Exception e)
            {
                DordatorLog.LogError("UNITY", e);
            }
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        /// <param name="param"></param>
        private void StartVoiceListenSuccess(object param)
        {
            // When offline, listening is not started. UIStateNetError(true) also stops any
            // listening already under way.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Toast toast = new Toast(YKPageType.None);
                toast.Show("网络异常，请检查", false);
                UIStateNetError(true);
                return;
            }
            UIStateNetError(false);
            // The sound plays on every call, including when already listening.
            AudioManager.Instance().PlayVoiceSearch();
            // A re-show through LanlarioRestartVoice does not add a second handler or restart a
            // running session.
            if (!mIsVoiceListening)
            {
                mASRService.OnResult+=OnVoiceResult;
                mASRService.ListenVoice();
                // Mutes the video and blocks detail clicks; EndAnimator reverses this.
                TryMuteVideo(true);
                mIsVoiceListening = true;
            }
        }

        private void EndAnimator()
        {
            // Reverses StartVoiceListenSuccess only when it took effect; HideAnimator always runs.
            if (mIsVoiceListening)
            {
                mASRService.OnResult-= OnVoiceResult;
                mASRService.QuitVoice();
                this.TryMuteVideo(false);
                mIsVoiceListening = false;
            }
            HideAnimator();
        }

        /// <summary>
        /// 结束或取消录音
        /// </summary>
        private void EndVoiceListen()
        {
            // After this, mIsVoiceListening is false, so callbacks still queued return early.
            this.EndAnimator();
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            // With text, the send and close buttons and the text are shown for confirmation;
            // without text, the panel closes.
            if (StringUtil.IsValid(mVoiceInputString))
            {
                mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceSendBg.gameObject.SetActive(true);
                mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceCloseBg.gameObject.SetActive(true);
                ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_LongClickVoice;
                SetVoiceText(mVoiceInputString);
            }
            else
            {
                HideVoiceResultView();
            }
        }

        private void OnVoiceResult(ASRService.ASRResult result)
        {
            // The result is handled in a later Update through GameObjectService, with the result
            // captured by the lambda. mIsVoiceListening is checked at that time, so results
            // arriving after a stop are dropped.
            VRServiceManager.GetGameObjectService().
            RegisterEventAction(GameObjectService.EventType.Update,
                (object param) =>
                {
                    if (!mIsVoiceListening)
                    {
                        return;
                    }
                    // The first result that is not wave, state, ready or download-failed, and
                    // whose string has none of the error words, switches the UI to the recognizing
                    // state once. These Contains checks are case-sensitive, while the error branch
                    // lowercases first.
                    if ((result.ResultType != ASRService.ASRResultType.ResultListenWave) &&
                        (result.ResultType != ASRService.ASRResultType.ResultState) &&
                        (result.ResultType != ASRService.ASRResultType.ResultReady) &&
                        (result.ResultType != ASRService.ASRResultType.ResultDownloadFailed) &&
                        (!_voiceCallbackHappen) &&
                        result.ResultString.Contains(ERROR_NETWORK) == false &&
                        result.ResultString.Contains(ERROR_EMPTY) == false &&
                        result.ResultString.Contains(ERROR_PERMISSION) == false)
                    {
                        UIStateSpeakRecognizing();
                        _voiceCallbackHappen = true;
                    }

                    switch (result.ResultType)
                    {
                        case ASRService.ASRResultType.ResultReady:
                            ShowAnimatorPleaseSpk();
                            break;
                        case ASRService.ASRResultType.ResultDownloadFailed:
                            UIStateNetError(true);
                            break;
                        case ASRService.ASRResultType.ResultNormal:
                            // A final result with text ends listening; an empty final result
                            // leaves listening running.
                            mVoiceInputString = result.ResultString;
                            if (!string.IsNullOrEmpty(mVoiceInputString))
                            {
                                EndVoiceListen();
                            }
                            break;
                        case ASRService.ASRResultType.ResultPartial:
                            ShowAnimatorRecognizing();
                            mVoiceInputString = result.ResultString;
                            // Partial text is capped at 18 characters. A 20-character partial
                            // keeps its first 18 and ends listening, which shows the send and
                            // close buttons.
                            if (mVoiceInputString.Length <= 18)
                            {
                                SetVoiceText(mVoiceInputString);
                            }
                            else
                            {
                                mVoiceInputString = mVoiceInputString.Substring(0, 18);
                                SetVoiceText(mVoiceInputString);
                                EndVoiceListen();
                            }
                            break;
                        case ASRService.ASRResultType.ResultError:
                            // Clearing the flag lets the next real result show the recognizing
                            // state again.
                            mVoiceInputString = string.Empty;
                            _voiceCallbackHappen = false;
                            // An empty-speech error restarts listening without resubscribing,
                            // because the handler is still attached; a permission error is
                            // reported and ends listening. Any other error only clears the text.
                            if (result.ResultString.ToLower().Contains(ERROR_NETWORK))
                            {
                                UIStateNetError(true);
                            }
                            else if (result.ResultString.ToLower().Contains(ERROR_EMPTY))
                            {
                                //回到倾听状态				
                                mASRService.ListenVoice();
                            }
                            else if (result.ResultString.ToLower().Contains(ERROR_PERMISSION))
                            {
                                new Toast(YKPageType.YKVideoPlayPage).Show("没有麦克风权限", false);
                                EndVoiceListen();
                            }
                            break;
                        case ASRService.ASRResultType.ResultState:
                            // Lowercasing leaves these phrases unchanged, so both checks are plain
                            // matches. The start phrase does nothing, and the end phrase ends
                            // listening.
                            string string1 = result.ResultString.ToLower();
                            if (result.ResultString == "开始监听")
                            { }
                            else if (string1.Equals("监听结束"))
                            {
                                EndVoiceListen();
                            }
                            break;
                        case ASRService.ASRResultType.ResultListenWave:
                            //调节此值调节声波动画
                            int waveV = (int)float.Parse(result.ResultString);
                            voiceAnimation._asrValue = waveV;
                            break;
                    }
                }, result, false);
        }

        private void SetVoiceText(string str)
        {
            // Invalid input leaves the current text and layout as they were.
            if (!StringUtil.IsValid(str))
            {
                return;
            }
            string showStr = str;
            // Shows at most 18 characters, matching the cap on recognized text.
            if (showStr.Length > 18)
            {
                showStr = showStr.Substring(0, 18);
            }
            // Up to 9 characters, the bubble is 17 units per character plus 27 wide and 46 high,
            // with the close button at half that width plus 21. For example, 5 characters give 112
            // wide and the button at 77. Longer text gets a fixed 180 by 61 bubble with the button
            // at 115.
            if (showStr.Length <= 9)
            {
                arrowRectrans.sizeDelta = new Vector2(showStr.Length * 17 + 27f, 46);
                deleteRectrans.SetLocalPosition(arrowRectrans.sizeDelta.x / 2 + 21.0f, deleteRectrans.localPosition.y, deleteRectrans.localPosition.z);
            }
            else
            {
                arrowRectrans.sizeDelta = new Vector2(180, 61);
                deleteRectrans.SetLocalPosition(115f, deleteRectrans.localPosition.y, deleteRectrans.localPosition.z);
            }
            myText.text = showStr;
        }

        private void TryMuteVideo(bool mute)
        {
            // The mute flag goes to the current page's cached views.
            UIMessageData msg6 = new UIMessageData(MessageKey.MuteVideo, mute);
            YKPageManager.GetInstance().GetCurrentBasePage().SendMessageToCacheView(msg6);

            // Unmuting shows the camera selection radial and unblocks detail clicks; muting hides
            // the radial and blocks them.
            if (!mute)
            {
                ScriptManager.GetInstance().CameraSelectionRadial.Show();
                ScriptManager.GetInstance().CameraSelectionRadial.SetVisible(true);
                UIMessageData msg1 = new UIMessageData(MessageKey.LanlarioBolckClick, false);
                SendMessageToView(YKViewType.LanlarioDetail, msg1);
            }
            else
            {
                UIMessageData msg = new UIMessageData(MessageKey.LanlarioBolckClick, true);
                SendMessageToView(YKViewType.LanlarioDetail, msg);
                ScriptManager.GetInstance().CameraSelectionRadial.Hide();
                ScriptManager.GetInstance().CameraSelectionRadial.SetVisible(false);
            }
        }
        /// <summary>
        /// 默认状态，等待录音
        /// </summary>
        private void ShowAnimatorPleaseSpk()
        {
            // The ready state turns on the ring animation and shows the listening placeholder.
            voiceAnimationGameObejct.SetActive(true);
            voiceAnimation.enabled = true;
            SetVoiceText("倾听中...");
        }

        /// <summary>
        /// 正在录音状态
        /// </summary>
        private void ShowAnimatorRecognizing()
        {
            SetVoiceText("识别中");
        }

        private void HideAnimator()
        {
            // Turns the ring off and puts back the placeholder; any recognized text is replaced on
            // screen but kept in mVoiceInputString.
            voiceAnimation.enabled = false;
            voiceAnimationGameObejct.SetActive(false);
            SetVoiceText("倾听中...");
        }

        private void UIStateSpeakRecognizing()
        {
            // Shows the ring and the close button so the user can cancel during recognition.
            voiceAnimation.gameObject.SetActive(true);
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceCloseBg.gameObject.SetActive(true);
        }

        /// <summary>
        /// Last net-error state applied, so repeated calls with the same value do nothing.
        /// </summary>
        private bool is_NetError;
        private void UIStateNetError(bool temp)
        {
            // Also does nothing before the view component exists.
            if (null == mConsoleBtnVoiceView || temp == is_NetError)
            {
                return;
            }
            is_NetError = temp;
            mConsoleBtnVoiceView.ConsoleBtnVoiceNonetIcon.enabled = temp;
            mConsoleBtnVoiceView.ConsoleBtnVoiceNonetText.enabled = temp;
            // Swaps the text and bubble for the no-network icon and text.
            myText.enabled = !temp;
            mConsoleBtnVoiceView.ConsoleBtnVoice_consoleBtnVoiceTextBg.gameObject.SetActive(!temp);
            // Entering the error state stops listening. Leaving it does not restart listening;
            // StartVoiceListenSuccess does that itself after this call.
            if (temp)
            {
                this.EndAnimator();
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
            }
        }


        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            // Back navigation closes the voice view and returns false, so the page itself is not
            // left.
            HideView(YKViewType.Voice);
            return false;
        }

        public override void OnMessage(UIMessageData msg)
        {
            // Each key is checked on its own. OnclickVoice ends listening, RestartVoice re-runs
            // OnShow with the stored request, and OnCloseVoice hides the view.
            if (msg.messageKey == MessageKey.LanlarioOnclickVoice)
            {
                EndVoiceListen();
            }
            if (msg.messageKey == MessageKey.LanlarioRestartVoice)
            {
                OnShow(null);
            }
            if (msg.messageKey == MessageKey.LanlarioOnCloseVoice)
            {
                HideView(YKViewType.Voice);
            }
        }
    }
}
