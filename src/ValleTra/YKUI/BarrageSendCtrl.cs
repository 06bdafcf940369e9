/*
 * Controls the page where a viewer speaks a bullet comment, picks its colour and sends it for the
 * playing video. On show, it reads the video info, sets the statistics page name and configures
 * the speech recognition service, then starts listening at once. Recognition events arrive in
 * OnVoiceResult and are handled through the game object service's event action. Partial text is
 * appended to the text kept from before the session, up to 25 characters. Sending goes through
 * PreparePublish with this object as the callback. OnSuccess and OnFailed both hand the text and
 * colour to the video play view and leave the page. The flags is_NetError and is_FirstSet remember
 * the last UI state so repeated calls do nothing, and OnKill resets them.
 */
using Passport;
using System;
using UnityEngine;
using VRStandardAssets.Menu;
using ValleTra.VideoModule;
using ICSharpCode.SharpZipLib.Zip;
using ValleTra.YKUI.Voice;
using System.Collections;

namespace ValleTra.YKUI
{

    public class BarrageSendCtrl : YKBaseView, BarrageSendColorSelect.IBarrageSendColor, LoginService.IRequestCallback
    {
        #region 数据
        /// <summary>
        /// 接受数据
        /// </summary>
        private BarrageSendData.BarrageSendAcceptInfo barrageSendAcceptInfo;
        /// <summary>
        /// UI 脚本
        /// </summary>
        private BarrageSendView barrageSendView;
        //缓存颜色
        private Color mColor;
        /// <summary>
        /// Fetched and configured again on every OnShow.
        /// </summary>
        private ASRService mASRService;
        /// <summary>
        /// True while OnVoiceResult is subscribed; it keeps ListenVoice from subscribing twice and
        /// EndListen from unsubscribing twice.
        /// </summary>
        private bool mIsVoiceListening;
        /// <summary>
        /// The latest recognised text of the current session only; the earlier text lives in
        /// mSaveString.
        /// </summary>
        private string mVoiceInputString = string.Empty;
        /// <summary>
        /// Maximum length of the saved text plus the recognised text, checked on each partial
        /// result.
        /// </summary>
        private readonly int characterlimit = 25;
        /// <summary>
        /// These are matched as substrings of the lower-cased error text in the ResultError case.
        /// </summary>
        private readonly string ERROR_NETWORK = "network";
        private readonly string ERROR_EMPTY = "empty";
        private readonly string ERROR_PERMISSION = "permission";
        /// <summary>
        /// Statistics page name, chosen in OnShow from the barrage type and passed with every
        /// statistics event.
        /// </summary>
        private string rpag = string.Empty;
        /// <summary>
        /// Text already in the input box when a listening session starts; each partial result is
        /// shown after it.
        /// </summary>
        private string mSaveString = string.Empty;
        /// <summary>
        /// Handle of the pending delayed start, so OnHide can stop it before it starts listening on
        /// a hidden page.
        /// </summary>
        private Coroutine _coroutineListen;
        /// <summary>
        /// True while voiceText holds the grey retry hint instead of the viewer's text; while it is
        /// set, the hint is not saved as input or recoloured.
        /// </summary>
        private bool Is_show_sdkTip = false;
        /// <summary>
        /// Set when the service reports that listening started; SDKEndOfListen uses it to tell a
        /// session that never started from one that ended.
        /// </summary>
        private bool Is_sdkInit = false;
        /// <summary>
        /// Last state applied by UIStateNetError; it starts false, so the first call with false
        /// changes nothing.
        /// </summary>
        private bool is_NetError = false;
        /// <summary>
        /// True unless the page is closed by the close button or after a send; in that case leaving
        /// the page is logged as control_shutdown.
        /// </summary>
        private bool is_SelfShut = true;
        /// <summary>
        /// Last value applied by SetTextTip; because it starts true, the first SetTextTip(true) is
        /// skipped and only a change to false takes effect.
        /// </summary>
        private bool is_FirstSet = true;

        public override string AbName { get { return "barrage"; } }
        public override string AssetName { get { return "barrageInput"; } }
        #endregion

        #region 跳转至上一页
        /// <summary>
        /// 跳转至上一页
        /// </summary>
        /// <param name="usedJoystick">是否需要跳转动画</param>
        /// <returns>是否可跳转到上一页(现在一直都可以跳)</returns>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            // The close button and a successful send clear is_SelfShut before leaving, so their
            // exits are not logged a second time here.
            if (is_SelfShut)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "control_shutdown");
            }
            
            return true;
        }
        #endregion

        #region 初始化资源
        /// <summary>
        /// 初始化资源
        /// </summary>
        public override void OnCreate()
        {
            // Every other method reads barrageSendView, so this lookup must come before any button
            // handler or show logic runs.
            barrageSendView = viewGameobject.GetComponent<BarrageSendView>();
            //弹幕颜色选择框事件绑定
            barrageSendView.mBarrageInpuManager.InitClick(this);
            //关闭按钮
            barrageSendView.closeMenuButton.SetOnSelected(null, CloseView);
            //发生按钮
            barrageSendView.sendMenuButton.SetOnSelected(null, SendBarrage);
            //颜色按钮
            barrageSendView.colorMenuButton.SetOnOver(null, ColorSelectEvent);
            //说话按钮
            barrageSendView.sayMenuButton.SetOnSelected(true, TrySayBtn);
            // Both buttons call TrySayBtn with a bool. True, from the say button, logs retell and
            // clears the text; false, from the retry button, logs retry and keeps the existing
            // text as the prefix.
            barrageSendView.recognitionMenuButton.SetOnSelected(false, TrySayBtn);
        }

        #region 外部按钮事件

        /// <summary>
        /// 关闭当前页面
        /// </summary>
        /// <param name="param"></param>
        private void CloseView(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "shutdown");
            // Cleared before switching so CanSwitchToPreviousPage does not also log
            // control_shutdown.
            is_SelfShut = false;
            SwitchToPreviousPageSimulateJoyStick();
        }

        /// <summary>
        /// 发送弹幕
        /// </summary>
        /// <param name="param"></param>
        private void SendBarrage(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "send");

            // Disables the send collider while the request is pending, so a second tap cannot
            // publish the same text twice; OnEndLoad turns it back on.
            OnStartLoad();
            // Passing this routes the server answer to OnSuccess, OnFailed or OnNetworkError.
            VRServiceManager.GetDeCompressDanmuService().PreparePublish(barrageSendAcceptInfo.tvid, barrageSendView.voiceText.text, this.mColor, barrageSendAcceptInfo.play_time_second, this);
        }

        private void OnStartLoad()
        {
            barrageSendView.barrageInputBtnSendBgIcon.enabled = false;
            barrageSendView.sendBoxCollider.enabled = false;
            barrageSendView.loadingAnimation.StartLoading();
        }

        private void OnEndLoad()
        {
            barrageSendView.sendBoxCollider.enabled = true;
            barrageSendView.barrageInputBtnSendBgIcon.enabled = true;
            barrageSendView.loadingAnimation.EndLoading();
        }

        /// <summary>
        /// 发送弹幕成功
        /// </summary>
        private void SendBarrageSucess()
        {
            OnEndLoad(); //关闭弹幕LOGO加载动画
            BarrageSendData.BarrageSendInfo info = new BarrageSendData.BarrageSendInfo();
            info.sendColor = mColor;
            info.sendInputString = barrageSendView.voiceText.text;
            // The video play view receives the colour and text just sent.
            SendMessageToView(YKViewType.YKVideoPlay, new UIMessageData(MessageKey.SendBararge, info));

            // Marks this as a self-driven exit so CanSwitchToPreviousPage logs nothing.
            is_SelfShut = false;
            SwitchToPreviousPage();
        }

        /// <summary>
        /// 颜色选择器
        /// </summary>
        /// <param name="param"></param>
        private void ColorSelectEvent(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "color");
            barrageSendView.mBarrageInpuManager.gameObject.SetActive(true);
        }

        /// <summary>
        ///  再次语音
        /// </summary>
        private void TrySayBtn(object param)
        {
            bool isInit = false;
            if (param is bool)
            {
                isInit = (bool)param;
            }
            if (isInit)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "retell");
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "retry");
            }
            // delayStart true makes listening begin after a 0.2 second coroutine instead of
            // immediately.
            StartVoiceListen(isInit, true);
        }

        #endregion

        /// <summary>
        /// 结束时
        /// </summary>
        public override void OnHide()
        {
            // Listening must stop and the delayed start must be cancelled here, or the coroutine
            // could start a new session after the page is hidden.
            EndVoiceListen();
            mVoiceInputString = string.Empty;
            if (_coroutineListen != null)
                barrageSendView.StopCoroutine(_coroutineListen);
            base.OnHide();
        }

        /// <summary>
        /// 退出时
        /// </summary>
        public override void OnKill()
        {
            // Resets the cached UI states so a later show compares against their initial values
            // again.
            is_NetError = false;
            is_FirstSet = true;
            base.OnKill();
        }

        /// <summary>
        /// 界面展示时
        /// </summary>
        public override void OnShow(ViewData data)
        {
            // If content is not a BarrageSendAcceptInfo, rpag keeps its previous value and the
            // page rotation is not set.
            barrageSendAcceptInfo = data.content as BarrageSendData.BarrageSendAcceptInfo;
            if (barrageSendAcceptInfo != null)
            {
                DordatorLog.LogInfo("BarrageSendData", " barrageSendAcceptInfo :" + barrageSendAcceptInfo.ToString());
                if (barrageSendAcceptInfo.mBarrageType == YKBarrageType.Normal2d)
                {
                    // For 2D playback, the page name also depends on whether the current video is
                    // a sports video.
                    rpag = (ViewUtil.PageData.CurVideoDataProvider.IsSport) ? "sport_barrage" : "2D_3D_barrage";
                }
                else if (barrageSendAcceptInfo.mBarrageType == YKBarrageType.Panorama)
                {
                    rpag = "panorama_barrage";
                }
                else
                {
                    DordatorLog.LogError("BarrageSendData", " rpag is null");
                }
                // Turns the page to the rotation supplied by the caller.
                viewTransform.rotation = barrageSendAcceptInfo.mQuaternion;
            }
            else
            {
                DordatorLog.LogError("BarrageSendData", " barrageSendAcceptInfo is null");
            }

            mASRService = VRServiceManager.GetASRService();
            mASRService.setProcessDelay(0);
            mASRService.SetOverTime(5000);
            mASRService.SetInputTimeout(3000);

            // Starts with a cleared input box and listens immediately, without the 0.2 second
            // delay.
            StartVoiceListen(true, false);
            base.OnShow(data);
            // Reset on every show, so each visit logs a control_shutdown unless it ends by the
            // close button or a send.
            is_SelfShut = true;
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage(rpag);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("barrageInput");
        }

        #endregion

        #region 业务
        #region 语音
        private void InitVoiceText()
        {
            // Stops any running session first, so no late result writes into the box after it is
            // cleared.
            EndListen();
            //重置语音输入临时文字
            mVoiceInputString = string.Empty;
            barrageSendView.barrageInputTextTip.enabled = false;
            //弹幕输入框
            barrageSendView.voiceText.text = string.Empty;
            //颜色
            barrageSendView.voiceText.color = mColor;
            Is_show_sdkTip = false;
        }

        /// <summary>
        /// 设置语音文字
        /// </summary>
        /// <param name="recognizedText"></param>
        private void SetVoiceText(string recognizedText,bool is_Display = false)
        {
            // Empty partial results are ignored, so the text already shown stays.
            if (!StringUtil.IsValid(recognizedText))
            {
                return;
            }
            SetTextTip(true);
            if (is_Display)
            {
                barrageSendView.barrageInputTextTip.enabled = true;
            }
            //弹幕输入框
            barrageSendView.voiceText.text = string.Format("{0}{1}", mSaveString, recognizedText);
        }

        private string GetVoiceText()
        {
            if(barrageSendView != null)
            {
                // If the box shows the retry hint, it is cleared and recoloured first, so the hint
                // is never taken as saved text.
                if (Is_show_sdkTip)
                {
                    //弹幕输入框
                    barrageSendView.voiceText.text = string.Empty;
                    //颜色
                    barrageSendView.voiceText.color = mColor;
                    Is_show_sdkTip = false;
                }
                return barrageSendView.voiceText.text;
            }
            return string.Empty;
        }

        private string VoiceText()
        {
            return barrageSendView.voiceText.text;
        }

        /// <summary>
        /// 开始接受语言
        /// </summary>
        private void StartVoiceListen(bool is_Retry, bool delayStart = false)
        {
            if (is_Retry)
            {
                InitVoiceText();
            }
            // After a retry this is empty; without a retry, the text in the box is kept and new
            // speech is appended to it.
            mSaveString = GetVoiceText();
            // With no network, the page shows a toast and the retry UI and does not listen at all.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                new Toast(YKPageType.BarrageSendPage).Show("网络异常，请检查", false, ToastStyleEnum.Normal);
                UIStateNetError(true);
                return;
            }
            UIStateNetError(false);
            AudioManager.Instance().PlayVoiceSearch();
            if (delayStart)
            {
                // The coroutine runs on the view's MonoBehaviour; its handle is kept so OnHide can
                // stop it.
                _coroutineListen = barrageSendView.StartCoroutine(ListenVoiceDelay());
            }
            else
            {
                ListenVoice();
            }
        }

        private void ListenVoice()
        {
            // The handler is added before ListenVoice so no early result is missed.
            if (!mIsVoiceListening)
            {
                mASRService.OnResult += OnVoiceResult;
                mASRService.ListenVoice();
                barrageSendView.voiceText.Is_Open = true;
                mIsVoiceListening = true;
            }
        }

        /// <summary>
        /// 结束接受语音
        /// </summary>
        private void EndListen()
        {
            if (mIsVoiceListening)
            {
                // A non-empty result is logged with its token, an empty one as a plain ASR end.
                // The service is told to quit either way, as a partial result leaves it listening.
                if (!string.IsNullOrEmpty(mVoiceInputString))
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatOverWithToken(rpag, "barrageInput", "ASR", mVoiceInputString);
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatOver(rpag, "barrageInput", "ASR");
                }
                mASRService.QuitVoice();
                mASRService.OnResult -= OnVoiceResult;
                barrageSendView.voiceText.Is_Open = false;
                mIsVoiceListening = false;
            }
        }

        private IEnumerator ListenVoiceDelay()
        {
            yield return new WaitForSeconds(0.2f);
            ListenVoice();
        }
        /// <summary>
        /// 语音回调
        /// </summary>
        private void OnVoiceResult(ASRService.ASRResult result)
        {
            // The switch runs inside the action registered with the game object service, with
            // result passed along as the param; the lambda itself reads the captured result.
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, (System.Object param) =>
            {
                switch (result.ResultType)
                {
                    case ASRService.ASRResultType.ResultReady:
                        ShowAnimatorPleaseSpk();
                        break;
                    case ASRService.ASRResultType.ResultDownloadFailed:
                        UIStateNetError(true);
                        break;
                    case ASRService.ASRResultType.ResultNormal:

                        // A final result only records the text; the box already shows it from the
                        // partial results. A non-empty result ends the session.
                        mVoiceInputString = result.ResultString;
                        if (!string.IsNullOrEmpty(mVoiceInputString))
                        {
                            EndVoiceListen();
                        }
                        break;
                    case ASRService.ASRResultType.ResultPartial:
                        //赋结果
                        mVoiceInputString = result.ResultString;
                        // For example, saved text of 10 characters with a partial result of 18
                        // makes 28, which is over 25. The result is cut to 15 characters, shown
                        // with the tip, and listening ends.
                        if (mVoiceInputString.Length + mSaveString.Length <= characterlimit)
                        {
                            SetVoiceText(mVoiceInputString);
                        }
                        else
                        {
                            mVoiceInputString = mVoiceInputString.Substring(0, characterlimit - mSaveString.Length);
                            SetVoiceText(mVoiceInputString,true);
                            EndVoiceListen();
                        }
                        break;
                    case ASRService.ASRResultType.ResultError:
                        // Network errors switch to the retry UI. Empty errors restart
                        // listening on the same subscription, a permission error is reported
                        // and ends listening, and other errors are ignored.
                        mVoiceInputString = string.Empty;
                        //说话内容为空,出现在无网时
                        if (result.ResultString.ToLower().Contains(ERROR_NETWORK))
                        {
                            UIStateNetError(true);
                        }
                        else if(result.ResultString.ToLower().Contains(ERROR_EMPTY))
                        {
                            // Listens again on the existing subscription, so mIsVoiceListening and
                            // the OnResult handler stay as they were.
                            mASRService.ListenVoice();
                        }
                        else if (result.ResultString.ToLower().Contains(ERROR_PERMISSION))
                        {
                            new Toast(YKPageType.BarrageSendPage).Show("没有麦克风权限", false, ToastStyleEnum.Normal);
                            EndVoiceListen();
                        }
                        break;
                    case ASRService.ASRResultType.ResultState:
                        // The state text from the service is compared with the fixed
                        // end-of-listening and start-of-listening strings.
                        string key = result.ResultString.ToLower();
                        if (key.Equals("监听结束"))
                        {
                            SDKEndOfListen();
                        }
                        else if (key.Equals("开始监听"))
                        {
                            Is_sdkInit = true;
                        }
                        break;
                    case ASRService.ASRResultType.ResultListenWave:
                        // The wave value arrives as text; it is parsed as a float and truncated to
                        // an int for the ring animation.
                        barrageSendView.voiceAnimation._asrValue = (int)float.Parse(result.ResultString);
                        ScriptManager.GetInstance().TipMgr.TipInfo("实时音量" + result.ResultString);
                        break;
                    case ASRService.ASRResultType.ResultInputTimeout:
                        // An input timeout switches the prompt to the louder-please text and hides
                        // the voice icon.
                        SetTextTip(false);
                        break;
                    default:
                        break;
                }

            }, result);
        }

        private void SetTextTip(bool temp)
        {
            // Skips the update when the state has not changed, so the texts and icon are only
            // written on a switch.
            if(barrageSendView == null||temp == is_FirstSet)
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
        /// SDK 结束监听
        /// </summary>
        private void SDKEndOfListen()
        {
            // If the service ends before ever reporting that it started, the session is treated as
            // failed and restarted with a cleared box after the short delay.
            if (!Is_sdkInit)
            {
                DordatorLog.LogInfo("BarrageSendCtrl_StartVoiceListen:主动重试");
                StartVoiceListen(true, true);
                return;
            }
            EndVoiceListen();
            // An empty result leaves a grey hint in the box and sets Is_show_sdkTip, so
            // GetVoiceText and ClickColor treat the text as a hint, not as input.
            if (!StringUtil.IsValid(VoiceText()))
            {
                barrageSendView.voiceText.color = YKViewHelper.TryParseHtmlString("#FFFFFF66");
                barrageSendView.voiceText.text = "点击重说按钮，重新进入弹幕语音识别";
                Is_show_sdkTip = true;
            }
        }

        /// <summary>
        /// 结束语言接受
        /// </summary>
        private void EndVoiceListen()
        {
            EndListen();
            HideAnimator();
            // The send button is usable only when the box holds valid text after listening ends.
            if (StringUtil.IsValid(VoiceText()))
            {
                barrageSendView.sendBoxCollider.enabled = true;
                barrageSendView.sendMenuButton.Interactable = true;
            }
            else
            {
                barrageSendView.sendBoxCollider.enabled = false;
                barrageSendView.sendMenuButton.Interactable = false;
            }
        }

        /// <summary>
        /// 显示动画效果
        /// </summary>
        private void ShowAnimatorPleaseSpk()
        {
            // Shows the speak prompt and the recognition animation, and blocks sending while
            // speech is being taken in.
            SetTextTip(true);
            UIStateSpeakRecognizing();
        }

        /// <summary>
        /// 隐藏动画效果
        /// </summary>
        private void HideAnimator()
        {
            if (barrageSendView == null)
                return;
            if (barrageSendView.voiceAnimation != null)
            {
                barrageSendView.voiceAnimation.enabled = false;
            }
            barrageSendView.barrageInputVoiceIcon.enabled = false;
            barrageSendView.barrageInputSearchVoiceText.enabled = false;
        }
        #endregion
        #region 动画相关

        /// <summary>
        /// 语言识别动画
        /// </summary>
        private void UIStateSpeakRecognizing()
        {
            barrageSendView.voiceAnimation.enabled = true;
            barrageSendView.barrageInputVoiceIcon.enabled = true;
            barrageSendView.barrageInputSearchVoiceText.enabled = true;
            barrageSendView.sendBoxCollider.enabled = false;
            barrageSendView.sendMenuButton.Interactable = false;
        }

        /// <summary>
        /// 切换状态  有无网
        /// </summary>
        /// <param name="temp">是否无网</param>
        private void UIStateNetError(bool temp)
        {
            // Applies only on a change of state; true shows the retry controls, ends listening and
            // hides the voice animation, while false reverses the visibility.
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

        /// <summary>
        /// 点击tips 中颜色实现事件 BarrageSendColorSelect.IBarrageSendColor
        /// </summary>
        /// <param name="selectColor"></param>
        /// <param name="index"></param>
        public void ClickColor(Color selectColor, int index)
        {
            // Index 1 is the VIP choice: its text colour is fixed to #DAB071FF whatever
            // selectColor is, and the gradient overlays are turned on.
            if (index == 1)
            {
                barrageSendView.barrageInputColorVip.enabled = true;
                barrageSendView.barrageInputColor1UI.enabled = true;
                barrageSendView.barrageInputColor2UI.enabled = true;
                mColor = YKViewHelper.TryParseHtmlString("#DAB071FF");
            }
            else
            {
                barrageSendView.barrageInputColorVip.enabled = false;
                barrageSendView.barrageInputColor1UI.enabled = false;
                barrageSendView.barrageInputColor2UI.enabled = false;
                mColor = selectColor;
            }
            // The swatches always use selectColor; the background gets the same colour at alpha
            // 0.078.
            barrageSendView.barrageInputColor1.color = new Color(selectColor.r, selectColor.g, selectColor.b, 0.078f);
            barrageSendView.barrageInputColor2.color = selectColor;
            // While the grey hint is showing, its colour is left alone; mColor still applies to
            // the next real text through InitVoiceText or GetVoiceText.
            if (!this.Is_show_sdkTip)
            {
                this.barrageSendView.voiceText.color = this.mColor;
            }
        }
        /// <summary>
        /// 达标要求 BarrageSendColorSelect.IBarrageSendColor
        /// 颜色开通权限
        /// </summary>
        public bool CanClick(int index)
        {
            // For index 1, a non-VIP user has listening stopped and the video play view's purchase
            // flow opened. Whatever that flow's step result is, OnCheckCallback then runs.
            if (index == 1)
            {
                if (!PassportUtil.IsVipUser())
                {
                    EndVoiceListen();
                    YKVideoPlayView ctrl = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
                    ctrl.DoVideoModuleAuthByType((ECashierStep bt) => {
                        OnCheckCallback(null);
                    }, AuthenButtonsType.BarrageColorVip);
                }
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "VIPcolor");
                // Returns the VIP status at this moment, so a non-VIP click is refused even if the
                // flow later grants VIP.
                return PassportUtil.IsVipUser();
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "Another");
            }
            return true;
        }

        private void OnCheckCallback(object obj)
        {
            // After the purchase flow, listening restarts with a cleared box only if no text was
            // entered before.
            if (!StringUtil.IsValid(VoiceText()))
            {
                StartVoiceListen(true, false);
            }

            if (PassportUtil.IsVipUser())
            {
                barrageSendView.mBarrageInpuManager.SetIndex(0);
            }
        }


        #endregion
        //实现回调
        #region ImplementationCallback
        #region 发送弹幕回调

        //服务器数据回调
        public void OnSuccess(object param)
        {
            //发送成功   
            SendBarrageSucess();
        }

        /// <summary>
        /// On failure, the text is published once more with no callback, and the page then
        /// continues exactly as on success.
        /// </summary>
        public void OnFailed(int ret, string msg)
        {
            VRServiceManager.GetDeCompressDanmuService().PreparePublish(barrageSendAcceptInfo.tvid, barrageSendView.voiceText.text, this.mColor, barrageSendAcceptInfo.play_time_second, null);
            SendBarrageSucess();
        }

        public void OnNetworkError()
        {
            new Toast(YKPageType.BarrageSendPage).Show("网络异常请检查后重试", false, ToastStyleEnum.Normal);
            // Only restores the send button; the page stays open with its text so the viewer can
            // send again.
            OnEndLoad();
        }

        #endregion
        #endregion
        public override void OnMessage(UIMessageData messageData)
        {
            // Both messages are handled only while the page is showing; OnPlayNext only logs, and
            // StopBararge ends listening as if the service had stopped.
            if (messageData.messageKey == MessageKey.OnPlayNext&& ViewStatus == ViewStatus.Show)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpag, "barrageInput", "system_shutdown");
            }
            if(messageData.messageKey == MessageKey.StopBararge && ViewStatus == ViewStatus.Show)
            {
                SDKEndOfListen();
            }
        }

        public override void OnBack()
        {
            base.OnBack();
            // Logs the page and block again when the page is returned to, as OnShow does.
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage(rpag);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("barrageInput");
        }
    }
}
