/*
 * Each frame, picks a guide state from the current UI page and applies it to a platform guidance
 * object that shows or hides the controller model, magic stick, gamepad hints and per-screen
 * guides. Update lazily initialises until ScriptManager provides both the input and guidance
 * objects; only then are message receivers registered. Connection changes arrive by message or are
 * detected from the input type. preState holds the last applied state, so UpdateGuideState runs
 * only on a change, and ForceRefreshGuidance clears it to force a reapply.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ValleTra
{
    public class YKMiControlleGuideManager : MonoBehaviour
    {
       
        /// <summary>
        /// Update assigns only the lobby states itself. The play-page states reach m_guideState
        /// only through the SetGuideState setter, because the video play page case does not assign
        /// one.
        /// </summary>
        public enum GuideState
        {
            None = 0,
            SelectFilmGuide = 1,
            WithBackAndScrollGuide = 2,
            DownLoadPageGuide = 3,
            LoginPageGuide = 4,
            PlayFilmUnLock = 5,
            PlayFilmQuit = 6,
            PlayFilmQuit_ForwardBack = 7,
            PlayFilmQuit_Screen = 8,
            PlayFilmQuit_Screen_ForwardBack = 9,
            PlayFilmSelectFilm = 10,
            PlayFilmInteractFilm = 11,
            PlayFilmHideController = 12,
            PlayFilmHideOnlyController = 13,
            YKLanlaRioGuide = 14,//爱奇秀状态
            YKLanlaRio_LongClickVoice = 15,//长按选择语音
            YKLanlaRio_LongClickVoiceCancle = 16,//长按取消语音输入
            YKLanlaRio_GiftSend = 17,//赠送道具
            YKLanlaRioCommon = 18,//常态首页
            YKLanlaRio_Star = 19,//星星引导态
            YKLanlaRio_OnlyBack = 20,//爱奇秀只有back

            SendBarrageGuide = 21,//发弹幕引导态
            FaceBarrageGuide = 22,//表情引导态
            OnlyBack = 23,//全局显示back
        }

        /// <summary>
        /// Set once both platform objects are found, the receivers registered and the guide objects
        /// initialised; Update does nothing until then.
        /// </summary>
        private bool m_initOver = false;
        private AbstractPlatformVRInput mPlatformVRInput;
        private AbstractPlatformGuidance mPlatformGuidance;
        private GuideState m_guideState = GuideState.SelectFilmGuide;
        /// <summary>
        /// Starts true. Inside this class only ForceRefreshGuidance changes it: from Update with
        /// false, or from the controller model status message.
        /// </summary>
        private bool mIsConnected = true;
        /// <summary>
        /// 记录之前的引导状态
        /// </summary>
        private GuideState preState = GuideState.None;

        /// <summary>
        /// A plain accessor with no side effects; a new value takes effect when the next Update
        /// compares it with preState.
        /// </summary>
        public GuideState SetGuideState
        {
            get
            {
                return m_guideState;
            }
            set
            {
                m_guideState = value;
            }
        }

        /// <summary>
        /// obj must be a boxed bool, because the cast throws otherwise. The flag is stored even
        /// before initialisation, and clearing preState makes the next connected Update reapply the
        /// state.
        /// </summary>
        private void ForceRefreshGuidance(object obj)
        {
            TryInitGuideManager();
            mIsConnected = (bool)obj;
            preState = GuideState.None;

            if (m_initOver == true)
            {
                if (mIsConnected == false)
                {
                    // While disconnected, both the model and the magic stick are hidden.
                    mPlatformGuidance.ShowModelAndGuide = false;
                    mPlatformGuidance.ShowMagicStick(false);
                }
                else
                {
                    mPlatformGuidance.ShowModelAndGuide = true;
                }
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.GuidaneAndModelController, "ForceRefreshGuidance() status=" + (bool)obj + " initOver=" + m_initOver);
        }

        /// <summary>
        /// Called only from TryInitGuideManager after both platform objects are found, so the
        /// handlers never see a null mPlatformGuidance.
        /// </summary>
        private void RegisterModeConnect()
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.PadControllerModelShowStatusChanged, ForceRefreshGuidance);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnShowDordaTorModelController, OnForceChangeModeStatus);
        }

        private void UnRegisterModeConnect()
      {
          VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.PadControllerModelShowStatusChanged, ForceRefreshGuidance);
          VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnShowDordaTorModelController, OnForceChangeModeStatus);
      }

        /// <summary>
        /// A show request is ignored while disconnected, so the model stays hidden. Unlike
        /// ForceRefreshGuidance, this does not reset preState.
        /// </summary>
        private void OnForceChangeModeStatus(object status)
        {
            if (mIsConnected == true)
            {
                mPlatformGuidance.ShowModelAndGuide = (bool)status;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.GuidaneAndModelController, string.Format("OnForceChangeModeStatus() status={0},isConnected={1}", status, mIsConnected));
        }

        /// <summary>
        /// Retried every frame and on each refresh message until it succeeds; the m_initOver guard
        /// keeps the receivers from being registered twice.
        /// </summary>
        private void TryInitGuideManager()
        {
            if (m_initOver == false)
            {
                mPlatformVRInput = ScriptManager.GetInstance() != null ? ScriptManager.GetInstance().AbstractPlatformVRInput : null;
                mPlatformGuidance = ScriptManager.GetInstance() != null ? ScriptManager.GetInstance().AbstractPlatformGuidance : null;
                if (mPlatformVRInput != null && mPlatformGuidance != null)
                {
                    RegisterModeConnect();
                    // The guide objects are initialised before m_initOver becomes true, so no
                    // state is applied to them beforehand.
                    mPlatformGuidance.InitGuideGOs();
                    m_initOver = true;
                }
            }
        }

        private void Update()
        {
            TryInitGuideManager();
            if (m_initOver == false)
            {
                return;
            }
            // If the input is no longer a controller, a disconnect is pushed once; after that
            // mIsConnected is false and later frames skip this call.
            if (!mPlatformVRInput.IsControllerVrInputType)
            {
                // 断开连接，手动push连接状态
                if (mIsConnected == true)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.GuidaneAndModelController, "Update() Need Push Disconnect Event");
                    ForceRefreshGuidance(false);
                }
            }
            // Set true by pages whose guides need the controller model visible. The video play
            // page leaves it false.
            var forceShowController = false;
            
            var page = YKUI.YKPageManager.GetInstance().GetCurrentPage();
            if ( page != null)
            {
                // For example, MainPage gives SelectFilmGuide, and History, Download, Sport and
                // Second pages give WithBackAndScrollGuide.
                switch (page.type)
                {
                    case YKUI.YKPageType.MainPage:
                        forceShowController = true;
                        SetGuideState = GuideState.SelectFilmGuide;
                        break;
                    case YKUI.YKPageType.LoginPage:
                    case YKUI.YKPageType.MyPage:
                    case YKUI.YKPageType.BarrageSendPage:
                        forceShowController = true;
                        SetGuideState = GuideState.OnlyBack;
                        break;
                    case YKUI.YKPageType.SecondPage:
                    case YKUI.YKPageType.HistoryPage:
                    case YKUI.YKPageType.DownloadPage:
                    case YKUI.YKPageType.SportPage:
                        forceShowController = true;
                        SetGuideState = GuideState.WithBackAndScrollGuide;
                        break;
                    case YKUI.YKPageType.SearchPage:
                        // The scroll guide is used only while search results are shown; otherwise
                        // only back is shown.
                        if (YKUI.YKViewManager.GetInstance().GetYKView(YKUI.YKViewType.SearchResultView).ViewStatus == YKUI.ViewStatus.Show)
                        {
                            SetGuideState = GuideState.WithBackAndScrollGuide;
                        }
                        else
                        {
                            SetGuideState = GuideState.OnlyBack;
                        }
                        forceShowController = true;
                        break;
                    case YKUI.YKPageType.YKVideoPlayPage:
                        // The play page keeps the state set from outside and reapplies it on every
                        // frame, whether or not it changed.
                        UpdateGuideState();
                        break;
                    default:
                        break;
                }
            }
            else//默认页和进入页面启动执行
            {
                // With no current page, as at startup, the main page guide is used.
                forceShowController = true;
                SetGuideState = GuideState.SelectFilmGuide;
             
            }
         

            if (mIsConnected == true)
            {
                // Example: going from MainPage to HistoryPage gives pre=SelectFilmGuide and
                // new=WithBackAndScrollGuide, so the new guides are applied and recorded within
                // the same frame.
                if (preState != SetGuideState)
                {
                    //状态切换后，需要立马应用状态，以免等下一帧（上面跳出看判断） 
                    DordatorLog.LogInfo(YKDebugLogPrefix.GuidaneAndModelController, $"preState != SetGuideState  pre={preState.ToString()},new={SetGuideState},forceshowController={forceShowController},showmodelandguide={mPlatformGuidance.ShowModelAndGuide}");
                    UpdateGuideState();

                    preState = SetGuideState;

                    // These LanlaRio states need the controller model visible even though the play
                    // page does not force it.
                    if (SetGuideState == GuideState.YKLanlaRio_OnlyBack
                        || SetGuideState == GuideState.YKLanlaRioCommon
                        || SetGuideState == GuideState.YKLanlaRio_GiftSend
                        || SetGuideState == GuideState.YKLanlaRio_LongClickVoice
                        || SetGuideState == GuideState.YKLanlaRio_LongClickVoiceCancle)
                    {
                        forceShowController = true;
                    }

                    // The model is shown only if it is currently hidden; the magic stick is hidden
                    // at the same time.
                    if (forceShowController == true && mPlatformGuidance.ShowModelAndGuide == false)
                    {
                        mPlatformGuidance.ShowModelAndGuide = true;
                        mPlatformGuidance.ShowMagicStick(false);
                        if (ScriptManager.GetInstance().DordaTorControllerLaser != null)
                        {
                            //判断是否突然隐藏了遥控器，隐藏了精准点击 则直接显示，这种做法防止遥控器消失的时候显示精准点击控制
                            ScriptManager.GetInstance().DordaTorControllerLaser.NeedShowLaser = SetGuideState != GuideState.YKLanlaRio_GiftSend ? true : false;
                        }
                    }
                }
                else
                {
                    // Runs only on frames where the state did not change.
                    CheckHideController();
                }
            }
            else
            {
                // While disconnected, no guide state is applied and preState stays as it was;
                // after a reconnect, the None reset from ForceRefreshGuidance makes the state
                // apply again.
                mPlatformGuidance.ShowMagicStick(false);
            }
        }

        /// <summary>
        /// In the star state, hides the model and laser once while they are showing, and keeps the
        /// magic stick shown on every frame.
        /// </summary>
        private void CheckHideController()
        {
            //隐藏遥控器操作，只剩下魔法棒
            if (SetGuideState == GuideState.YKLanlaRio_Star)
            {
                if (mPlatformGuidance.ShowModelAndGuide == true)
                {
                    mPlatformGuidance.ShowModelAndGuide = false;
                    if (ScriptManager.GetInstance().DordaTorControllerLaser != null)
                    {
                        ScriptManager.GetInstance().DordaTorControllerLaser.NeedShowLaser = false;
                    }
                }
                mPlatformGuidance.ShowMagicStick(true);
            }
        }

        /// <summary>
        /// Each guide group's root visibility is computed from the state, so entering one group
        /// hides the others. Each state matches at most one of the three switches. States that
        /// match none, such as YKLanlaRioGuide, None or PlayFilmHideController, leave the gamepad
        /// as it was last set.
        /// </summary>
        private void UpdateGuideState()
        {
            if (ScriptManager.GetInstance() != null)
            {
                mPlatformGuidance.DoShowLanlaRioGiftGivingGuide(
                    m_guideState == GuideState.YKLanlaRioGuide ||
                     m_guideState == GuideState.YKLanlaRio_LongClickVoice ||
                     m_guideState == GuideState.YKLanlaRioCommon ||
                     m_guideState == GuideState.YKLanlaRio_Star ||
                     m_guideState == GuideState.YKLanlaRio_GiftSend ||
                     m_guideState == GuideState.YKLanlaRio_LongClickVoiceCancle ||
                     m_guideState == GuideState.YKLanlaRio_OnlyBack);

                // Example: YKLanlaRio_GiftSend sets only the fifth and seventh flags, while
                // YKLanlaRioCommon sets the first three and the seventh.
                mPlatformGuidance.DoShowLanlaRioGiftContents(
                    m_guideState == GuideState.YKLanlaRioCommon,
                    m_guideState == GuideState.YKLanlaRioCommon,
                    m_guideState == GuideState.YKLanlaRioCommon,
                    m_guideState == GuideState.YKLanlaRio_LongClickVoice,
                    m_guideState == GuideState.YKLanlaRio_GiftSend,
                    m_guideState == GuideState.YKLanlaRio_Star,
                    m_guideState == GuideState.YKLanlaRioCommon || m_guideState == GuideState.YKLanlaRio_OnlyBack || m_guideState == GuideState.YKLanlaRio_GiftSend,
                    m_guideState == GuideState.YKLanlaRio_LongClickVoiceCancle || m_guideState == GuideState.YKLanlaRio_LongClickVoice);

                switch (m_guideState)
                {
                    case GuideState.YKLanlaRioCommon://爱奇秀常态
                        mPlatformGuidance.DoShowGamePad(true);
                        mPlatformGuidance.DoShowGamePadArrow(true, true, true, true, true);
                        break;
                    case GuideState.YKLanlaRio_LongClickVoice://爱奇秀长按触发语音
                    case GuideState.YKLanlaRio_LongClickVoiceCancle://爱奇秀长按取消语音
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    case GuideState.YKLanlaRio_GiftSend://赠送道具状态
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    case GuideState.YKLanlaRio_Star://开始照亮任务
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    case GuideState.YKLanlaRio_OnlyBack://啥也不能操作状态下显示back键
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    default:
                        break;
                }

                // The index guide covers the lobby states plus PlayFilmSelectFilm, which shares
                // the lobby layout below.
                mPlatformGuidance.DoShowIndexGuide(
                    m_guideState == GuideState.PlayFilmSelectFilm || m_guideState == GuideState.SelectFilmGuide || m_guideState == GuideState.WithBackAndScrollGuide || m_guideState == GuideState.OnlyBack);

                // Runs after the LanlaRio switch, so in these lobby states the gamepad visibility set
                // here wins.
                switch (m_guideState)
                {
                    case GuideState.OnlyBack:
                        mPlatformGuidance.DoLobbyShowBackAndScroll(true, false, false);
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    case GuideState.WithBackAndScrollGuide:
                        mPlatformGuidance.DoLobbyShowBackAndScroll(true, true, false);
                        mPlatformGuidance.DoShowGamePad(true);
                        mPlatformGuidance.DoShowGamePadArrow(false, false, true, true, true);
                        break;
                    case GuideState.SelectFilmGuide:
                    case GuideState.PlayFilmSelectFilm:
                        mPlatformGuidance.DoLobbyShowBackAndScroll(true, true, true);
                        mPlatformGuidance.DoShowGamePad(true);
                        mPlatformGuidance.DoShowGamePadArrow(true, true, true, true, true);
                        break;
                    default:
                        break;
                }

                // PlayFilmSelectFilm is left out here because its guides come from the lobby
                // group.
                mPlatformGuidance.DoShowVideoPlayGuideRoot(
                    m_guideState == GuideState.PlayFilmQuit ||
                    m_guideState == GuideState.PlayFilmQuit_ForwardBack ||
                    m_guideState == GuideState.PlayFilmQuit_Screen ||
                    m_guideState == GuideState.PlayFilmQuit_Screen_ForwardBack ||
                    m_guideState == GuideState.PlayFilmUnLock ||
                    m_guideState == GuideState.PlayFilmInteractFilm);

                switch (m_guideState)
                {
                    case GuideState.None:
                        break;
                    case GuideState.PlayFilmQuit:
                        mPlatformGuidance.DoShowVideoPlayGamePadGuide(true, false, true, false, false, false);
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    case GuideState.PlayFilmQuit_ForwardBack:
                        mPlatformGuidance.DoShowVideoPlayGamePadGuide(true, false, true, false, true, false);
                        mPlatformGuidance.DoShowGamePad(true);
                        mPlatformGuidance.DoShowGamePadArrow(true, true, false, false, true);
                        break;
                    case GuideState.PlayFilmQuit_Screen:
                        mPlatformGuidance.DoShowVideoPlayGamePadGuide(true, false, true, true, false, false);
                        mPlatformGuidance.DoShowGamePad(true);
                        mPlatformGuidance.DoShowGamePadArrow(false, false, true, true, true);
                        break;
                    case GuideState.PlayFilmQuit_Screen_ForwardBack:
                        mPlatformGuidance.DoShowVideoPlayGamePadGuide(true, false, true, true, true, false);
                        mPlatformGuidance.DoShowGamePad(true);
                        mPlatformGuidance.DoShowGamePadArrow(true, true, true, true, true);
                        break;
                    case GuideState.PlayFilmUnLock:
                        mPlatformGuidance.DoShowVideoPlayGamePadGuide(true, true, false, false, false, false);
                        mPlatformGuidance.DoShowGamePad(false);
                        break;
                    case GuideState.PlayFilmInteractFilm:
                        // The arrows are not set here, so they keep whatever the previous state
                        // left.
                        mPlatformGuidance.DoShowVideoPlayGamePadGuide(true, false, false, true, true, true);
                        mPlatformGuidance.DoShowGamePad(true);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
