/*
 * Controls star sending for a room viewer. Showing the view fetches the user's star count. With
 * stars left, it opens the guide until that has been completed once, and when the platform check
 * passes it enters light mode: the view moves under the stick root, the reticle is hidden and
 * clicks on the detail view are blocked. In light mode a click sends one star, while a long press
 * switches to active mode and sends one star per second until release. Every server reply sets
 * StarCount, and a count of zero hides the view, whose OnHide leaves star mode and drops the input
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
namespace ValleTra.YKUI
{
    // 奇秀送星控制器.
    public class YKStarModeCtrl : YKBaseView
    {

        /// <summary>
        /// Normal means star mode is off, Light means it is on and a click sends a star, and Active
        /// means a long press is in progress and ConsumeStar is sending.
        /// </summary>
        enum StarMode
        {
            Normal,
            Light,
            Active
        };

        public int StarCount { get; set; }
        public int MaxStarCount { get; private set; }


        private ShowStarLingView mShowStarLingView;
        private LanlarioRequest lanlarioRequest;

        /// <summary>
        /// Keeps OnAddAction from subscribing the handlers twice or removing handlers that were
        /// never added.
        /// </summary>
        private bool mIsListeningClickEvents;

        /// <summary>
        /// Makes EnterStarLightMode and ExitStarLightMode do their work only once per switch.
        /// </summary>
        private bool mShowingStar;
        private StarMode mStarMode = StarMode.Normal;

        /// <summary>
        /// Non-null only while the long-press coroutine runs. SendStar checks it to decide whether
        /// a confirmed star is announced now or counted for later.
        /// </summary>
        private IEnumerator mConsumeStarEnumerator;
        private int consumeStarCount;

        private WaitForSeconds forSeconds = new WaitForSeconds(0.2f);

        /// <summary>
        /// Time of the last accepted click, used by the 0.01 second repeat guard.
        /// </summary>
        private float lastButtonClickTime;
        private Coroutine delayCoroutine;
        /// <summary>
        /// Seconds left before DelayRun stops the particle effect. Setting it back to 2 while the
        /// countdown runs extends the countdown.
        /// </summary>
        private float time = 2f;
        /// <summary>
        /// True while DelayRun is counting down, so PlaySelfStarEffect extends that countdown
        /// instead of starting another.
        /// </summary>
        private bool is_Continue;

        public override string AbName
        {
            get
            {
                return "yk_showMiControllerShowStarLing";
            }
        }
        public override string AssetName
        {
            get
            {
                return "showMiControllerShowStarLing";
            }
        }

        /// <summary>
        /// Back input hides this view, which runs OnHide and leaves star mode, and then refuses the
        /// page switch.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
                HideView(YKViewType.LanlarioSendLight);
            return false;
        }

        public override void OnCreate()
        {
            mShowStarLingView = viewGameobject.AddComponent<ShowStarLingView>();
            viewGameobject.SetActive(false);
        }

        /// <summary>
        /// Leaves star mode while the view is still active and restores the common guide state. It
        /// then allows the console and handle again, tells listeners star mode has ended and
        /// removes the input handlers.
        /// </summary>
        public override void OnHide()
        {
            ExitStarLightMode();
            viewGameobject.SetActive(false);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode);
            OnAddAction(false);
        }

        public override void OnInactive()
        {
        }


        public override void OnKill()
        {
            base.OnKill();
        }

        public override void OnShow(ViewData data)
        {
            // When the content is not a request, the request from an earlier showing stays in use.
            if (data.content is LanlarioRequest)
            {
                lanlarioRequest = (LanlarioRequest) data.content;
            }
            OnStar();
            consumeStarCount = 0;
        }
        /// <summary>
        /// The handlers are subscribed at once, but each one acts only in Light or Active mode, so
        /// input does nothing until the fetched count has put the view in Light mode.
        /// </summary>
        public void OnStar(){
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareGetStar(new DORDATOR.LanlaRio.CommonCallback(RefreshData));
                OnAddAction(true);
        }
        public void OnAddAction(bool is_AddAction)
        {
            if (is_AddAction)
            {
                if (!mIsListeningClickEvents)
                {
                    VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_ChangeSTAR,
                        AcceptStarIncrease);

                    ScriptManager.GetInstance().MainCameraVrInput.OnClick += OnButtonClick;
                    ScriptManager.GetInstance().MainCameraVrInput.OnLongClickStart += OnButtonLongClickStart;
                    ScriptManager.GetInstance().MainCameraVrInput.OnLongClickEnd += OnButtonLongClickEnd;

                    mIsListeningClickEvents = true;

                }
            }
            else
            {
                if (mIsListeningClickEvents)
                {
                    VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_ChangeSTAR,
                        AcceptStarIncrease);

                    ScriptManager.GetInstance().MainCameraVrInput.OnClick -= OnButtonClick;
                    ScriptManager.GetInstance().MainCameraVrInput.OnLongClickStart -= OnButtonLongClickStart;
                    ScriptManager.GetInstance().MainCameraVrInput.OnLongClickEnd -= OnButtonLongClickEnd;

                    mIsListeningClickEvents = false;
                }

            }
        }

        /// <summary>
        /// 星光增加    
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void AcceptStarIncrease(System.Object param)
        {
            // Unlike RefreshData, this reply only updates the count and does not run Init again.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareGetStar(new DORDATOR.LanlaRio.CommonCallback(RefreshIncreaseData));
        }
        /// <summary>
        /// 星光增加刷新.
        /// </summary>
        private void RefreshIncreaseData(int ret, System.Object param)
        {
            // A non-zero result is ignored, and the shown count stays as it was.
            if (ret == 0)
            {
                LanlarioStarInfo tempInfo = (LanlarioStarInfo)param;
                RefreshStarCount(tempInfo);
            }
        }

        /// <summary>
        /// 星光刷新.
        /// </summary>
        private bool RefreshStarCount(LanlarioStarInfo lanlarioStarInfo)
        {
            // Passing null keeps StarCount as already set, which SendStar relies on after taking
            // the count from its reply. Example: a reply with star_num 0 shows the empty toast,
            // hides the view and returns false, so RefreshData skips Init.
            if (lanlarioStarInfo != null)
            {
                StarCount = lanlarioStarInfo.star_num;
                MaxStarCount = lanlarioStarInfo.star_limit_num;
            }
            if (StarCount <= 0)
            {
                new Toast(YKPageType.YKVideoPlayPage).Show("星光已送完，继续观看可收集星光");
                HideView(YKViewType.LanlarioSendLight);
                return false;
            }
            mShowStarLingView.StartText.text = StarCount.ToString();
            return true;
        }

        private void RefreshData(int ret, System.Object param)
        {
            if (ret == 0)
            {
                LanlarioStarInfo tempInfo = (LanlarioStarInfo)param;
                if (RefreshStarCount(tempInfo))
                {
                    Init();
                }
            }
        }

        private void Init()
        {
            if (!IsGuideLight())
            {
                OpenView(YKViewType.LanlarioGuide);
            }
            // Star mode is entered only on the IXDENIA platform and only from Normal, so repeated
            // refreshes do not reparent the view again.
            if (PlatformManager.CheckIfYK() && mStarMode == StarMode.Normal)
            {
                EnterStarLightMode();
            }
        }
        /// <summary>
        /// 送星成功
        /// </summary>
        /// <param name="ret">返回值0成功</param>
        /// <param name="param">星光数据</param>
        private void SendStar(int ret, System.Object param, System.Object obj)
        {
            if (ret == 0)
            {
                // An int obj marks a single click. That gift is announced at once; held sends add
                // to consumeStarCount and are announced when the hold ends, or at once if they
                // arrive after it.
                if (obj != null && obj is int)
                {
                    SendGiveStarMessageToInteractiveScreen((int)obj);
                }
                else if (mConsumeStarEnumerator == null)
                {
                    SendGiveStarMessageToInteractiveScreen(1);
                }
                else
                {
                    // Example: if three held sends are confirmed before release, consumeStarCount
                    // reaches 3, and the release announces one gift of 3.
                    ++consumeStarCount;
                }
                // The reply's param carries the remaining count. RefreshStarCount(null) then shows
                // that count, or at zero hides the view, which stops any running ConsumeStar
                // through ExitStarLightMode.
                StarCount = (int)param;
                RefreshStarCount(null);
            }
            else
            {
                // On failure StarCount is left as it was; the only results are a log line and a
                // toast.
                DordatorLog.LogInfo("UNITY", string.Format("LanlarioMiddleButton.give star err max:{0} cur:{1}", MaxStarCount, StarCount));
                new Toast(YKPageType.YKVideoPlayPage).Show("送星失败，请检查网络连接");
            }
        }

        private void OnButtonClick()
        {
            // Two clicks less than 0.01 seconds apart count as one; the second is logged and
            // dropped.
            if (Time.realtimeSinceStartup - lastButtonClickTime < 0.01f)
            {
                DordatorLog.LogError("UNITY", "LanlarioMiddleButtonWidget.OnButtonClick < 0.01f");
                return;
            }
            lastButtonClickTime = Time.realtimeSinceStartup;

            if (mStarMode == StarMode.Light)
            {
                EndGuideLight();
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    new Toast(YKPageType.YKVideoPlayPage).Show("送星失败，请检查网络连接");
                    return;
                }
                // The effect plays with auto-stop, so it ends about two seconds after the last
                // click.
                PlaySelfStarEffect(true);
                int lconsumeStarCount = 1;
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareSendStar(1, lanlarioRequest.RoomId, lanlarioRequest.UserId,
                    new DORDATOR.LanlaRio.CommonParamCallback(SendStar, lconsumeStarCount));
            }
        }


        private void OnButtonLongClickStart()
        {
            if (mStarMode == StarMode.Light)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    new Toast(YKPageType.YKVideoPlayPage).Show("送星失败，请检查网络连接");
                    return;
                }

                // Cancels any pending auto-stop countdown and stops the click effect before
                // ConsumeStar restarts the effect without auto-stop.
                StopDelayCoroutine(StopSelfStarEffect);
                EndGuideLight();

                // StartCoroutine runs ConsumeStar up to its first yield at once, so the first star
                // is sent before the mode becomes Active. The coroutine runs on mShowStarLingView,
                // which also owns the later StopCoroutine call.
                mShowStarLingView.StartCoroutine(mConsumeStarEnumerator = ConsumeStar());
                mStarMode = StarMode.Active;
            }
        }

        private void OnButtonLongClickEnd()
        {
            if (mStarMode == StarMode.Active)
            {
                // Only an Active press returns to Light, so a release without a matching start is
                // ignored.
                mStarMode = StarMode.Light;

                StopConsumeStarEnumerator();
            }
        }

        /// <summary>
        /// The enumerator is cleared last, so any reply that arrives after release is announced on
        /// its own by SendStar.
        /// </summary>
        private void StopConsumeStarEnumerator()
        {
            if (mConsumeStarEnumerator != null)
            {
                StopSelfStarEffect();
                mShowStarLingView.StopCoroutine(mConsumeStarEnumerator);
                if (consumeStarCount > 0)
                {
                    SendGiveStarMessageToInteractiveScreen(consumeStarCount);
                    consumeStarCount = 0;
                }
                mConsumeStarEnumerator = null;
            }
        }

        /// <summary>
        /// Restarts the particles from the beginning. With auto-stop, a first call starts a two
        /// second DelayRun, and a call during that countdown resets time to 2. Example: clicks at 0
        /// and 1.5 seconds stop the effect at about 3.5 seconds.
        /// </summary>
        private void PlaySelfStarEffect(bool is_AutoStop = false)
        {
            if (mShowStarLingView.StarParticleSystems.isPlaying){
                mShowStarLingView.StarParticleSystems.Stop(true);
            }
            mShowStarLingView.StarParticleSystems.Play(true);
            if (is_AutoStop)
            {
                if (!is_Continue)
                {
                    // Passing null cancels an old timer without stopping the particles that were
                    // just started.
                    StopDelayCoroutine(null);
                    delayCoroutine = mShowStarLingView.StartCoroutine(DelayRun(StopSelfStarEffect));
                }
                else
                {
                    time = 2;
                }
            }
        }


        /// <summary>
        /// Cancels the auto-stop coroutine, runs the given action at once and clears the countdown
        /// state, so the next PlaySelfStarEffect starts a fresh timer.
        /// </summary>
        private void StopDelayCoroutine(Action callAction)
        {
            if (delayCoroutine != null){
                mShowStarLingView.StopCoroutine(delayCoroutine);
                delayCoroutine = null;
            }
            if (callAction != null)
            {
                callAction();
            }
            time = 2f;
            is_Continue = false;
        }

        /// <summary>
        /// Lowers time by 0.2 every 0.2 seconds, about ten ticks from 2, then runs the action and
        /// clears is_Continue.
        /// </summary>
        private IEnumerator DelayRun(Action callAction)
        {
            time = 2f;
            while (time > 0)
            {
                is_Continue = true;
                time -= 0.2f;
                yield return forSeconds;
            }
            if (callAction != null)
            {
                callAction();
            }
            time = 2f;
            is_Continue = false;
        }

        private void StopSelfStarEffect()
        {
            mShowStarLingView.StarParticleSystems.Stop(true);
        }

        private void EnterStarLightMode()
        {
            if (mShowingStar)
            {
                return;
            }
            mShowingStar = true;
            DordatorLog.LogInfo("UNITY", "YKStarModeCtrl.EnterStarLightMode res loaded");
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_Star;

            // worldPositionStays keeps the world pose during reparenting. The local values set
            // just after then place the view at the stick root's origin with unit scale and no
            // rotation.
            viewTransform.SetParent(ScriptManager.GetInstance().AbstractPlatformGuidance.GetStickRoot(), true);


            YKViewHelper.SetLayerRecursively(viewGameobject, ScriptManager.GetInstance().AbstractPlatformGuidance.GetStickRoot().gameObject.layer);

            viewTransform.localPosition = new Vector3(0, 0, 0);
            viewTransform.localScale = new Vector3(1, 1, 1);
            viewTransform.localRotation = Quaternion.identity;
            viewGameobject.SetActive(true);

            // Hides the reticle and selection radial and tells the detail view to block clicks
            // before the mode turns Light.
            SetEnableInput(false);
            mStarMode = StarMode.Light;
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);

        }


        private void ExitStarLightMode()
        {
            if (!mShowingStar)
            {
                return;
            }
            mShowingStar = false;
            DordatorLog.LogInfo("UNITY", "YKStarModeCtrl.ExitStarLightMode res loaded");
            SetEnableInput(true);
            // Stops the auto-stop timer and the effect, then any long-press coroutine, announcing
            // the stars it had collected. Only after that does the mode return to Normal.
            StopDelayCoroutine(StopSelfStarEffect);
            StopConsumeStarEnumerator();
            if (YKViewManager.GetInstance().GetYKView(YKViewType.LanlarioGuide).ViewStatus == ViewStatus.Show)
            {
                HideView(YKViewType.LanlarioGuide);
            }

            mStarMode = StarMode.Normal;
        }

        private IEnumerator DelaySetEnableInput(Action enableAction)
        {
            yield return new WaitForEndOfFrame();
            if (enableAction != null)
            {
                enableAction();
            }
        }

        private void SetEnableInput(bool enableInput)
        {
            // The message value is the inverse of enableInput, so it is true while clicks on the
            // detail view must be blocked.
            UIMessageData uidata = new UIMessageData(MessageKey.LanlarioBolckClick, !enableInput);
            if (enableInput)
            {
                ScriptManager.GetInstance().CameraReticle.Show();
                ScriptManager.GetInstance().CameraSelectionRadial.Show();
                ScriptManager.GetInstance().CameraSelectionRadial.SetVisible(true);
                SendMessageToView(YKViewType.LanlarioDetail, uidata);
            }
            else
            {
                ScriptManager.GetInstance().CameraReticle.Hide();
                ScriptManager.GetInstance().CameraSelectionRadial.Hide();
                ScriptManager.GetInstance().CameraSelectionRadial.SetVisible(false);
                // Blocking is sent at the end of the frame through a coroutine, while unblocking
                // is sent at once.
                mShowStarLingView.StartCoroutine(DelaySetEnableInput(() =>
                {
                    SendMessageToView(YKViewType.LanlarioDetail, uidata);
                }
                ));
            }
        }

        /// <summary>
        /// Resets the batch count and starts the effect without auto-stop, then sends one star per
        /// second while StarCount is above zero. StarCount changes only as replies arrive. The loop
        /// ends when the count reaches zero or when the coroutine is stopped.
        /// </summary>
        private IEnumerator ConsumeStar()
        {
            DordatorLog.LogDebug("YKStarModeCtrl.ConsumeStar");
            consumeStarCount = 0;
            PlaySelfStarEffect(false);
            WaitForSeconds wait = new WaitForSeconds(1f);

            while (StarCount > 0)
            {
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareSendStar(1, lanlarioRequest.RoomId, lanlarioRequest.UserId,
                       new DORDATOR.LanlaRio.CommonParamCallback(SendStar, null));
                yield return wait;
            }
        }
        /// <summary>
        /// 发送给交互消息.
        /// </summary>
        private void SendGiveStarMessageToInteractiveScreen(int starCount)
        {
            // Fetches role info for the room and passes starCount along as the callback object,
            // which SendGiftMessaget reads back as the gift number.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRolesInfo(lanlarioRequest.RoomId, new DORDATOR.LanlaRio.CommonParamCallback(SendGiftMessaget, starCount));
        }
        /// <summary>
        /// 发送礼物给交互界面数据.
        /// </summary>
        private void SendGiftMessaget(int ret, System.Object param, System.Object obj)
        {
            // Only a successful reply adds a gift message to the model; on failure the
            // announcement is dropped.
            if (ret == 0)
            {
                LanlarioRolesInfo tempInfo = (LanlarioRolesInfo)param;
                GiftMessageData giftMessageData = new GiftMessageData();
                giftMessageData.UserName = tempInfo.nick_name;
                giftMessageData.GiftName = "星光";
                giftMessageData.CharmLevel = tempInfo.charm_level.ToString();
                giftMessageData.BadgeLevel = tempInfo.badge_level.ToString();
                giftMessageData.GuardLevel = tempInfo.guardLevel.ToString();
                giftMessageData.GiftNum = (int)obj;
                giftMessageData.GiftIcon = "http://images.example/gift/popup_img_starligt@2x.png";
                YKLanlarioModel.Instance.AddGiftMessage(giftMessageData);
            }

        }
        public void SetGuideLight(bool is_Complete)
        {
            if(is_Complete){
                PlayerPrefs.SetInt("CompleteLanlarioLight",1);
            }else{
                PlayerPrefs.SetInt("CompleteLanlarioLight",0);
            }
        }
        /// <summary>
        /// Called on each click and long press in Light mode. It sets the completion flag the first
        /// time and hides the guide if it is showing.
        /// </summary>
        public void EndGuideLight()
        {
            if(!IsGuideLight()){
                SetGuideLight(true);
            }
            if (YKViewManager.GetInstance().GetYKView(YKViewType.LanlarioGuide).ViewStatus == ViewStatus.Show)
            {
                HideView(YKViewType.LanlarioGuide);
            }
        }

        public bool IsGuideLight()
        {
            // A missing key reads as 0, so a device that has never completed the guide shows it.
            return PlayerPrefs.GetInt("CompleteLanlarioLight",0) == 1;
        }
    }
}
