/*
 * Passes string-keyed messages between parts of the app and from native code. Receivers register a
 * callback under a key. SendMessage copies the current receivers for that key under a lock and
 * calls each one on the sending thread. Initialize starts a background thread that repeatedly
 * takes a key and a text from the native player library and forwards them through the same
 * SendMessage. Receivers of native keys therefore run on that thread, not on Unity's main thread.
 * Uninitialize, which also runs on application quit, clears the loop flag and asks the native side
 * to stop. MessageServiceKeys collects the key strings used with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Threading;
using ValleTra;

namespace ValleTra
{
    /// <summary>
    /// Matching uses the string values, not the field names, and several values differ from their
    /// names; for example, ExitLogin is "MessageKeyExitLogin" and OnClickUpSelectorsAnthology is
    /// "OnClickUpSelectors". The const entries are compile-time values, while the static string
    /// entries are ordinary fields read at run time.
    /// </summary>
    public class MessageServiceKeys
    {
        public const string MessageKeyOnWebviewClosed = "MessageKeyOnWebviewClosed";
        public const string HandleJoystickCancel = "HandleJoystickCancel";
        public const string OnDownloadTaskCompleted = "OnDownloadTaskCompleted";
        public const string OnVideoBeforeEnterPlay = "OnVideoBeforeEnterPlay";
        public const string OnVideoShutDown = "OnVideoShutDown";
        public const string OnBeforeManualTryPlayVideo = "OnBeforeManualTryPlayVideo";
        public const string On8KChangedDolby = "On8KChangedDolby";
        public const string OnDownloadTaskAddSuccess = "OnDownloadTaskAddSuccess";
        public const string OnRecenteredDevices = "OnRecenteredDevices";
        public const string OnGetNextVideoSquareDone = "OnGetNextVideoSquareDone";
        public const string OnTryManualPlayNextVideoSquare = "OnTryManualPlayNextVideoSquare";
        public const string OnGetServerClinetResListDone = "OnGetServerClinetResListDone";
        public const string OnInitTVApiDone = "OnInitTVApiDone";
        public const string OnYKGetSportVipPop = "OnYKGetSportVipPop";
        public const string OnCBLoginBack = "OnCbLoginBack";
        public const string OnEnter3D = "OnEnter3D";
        public const string OnExit3D = "OnExit3D";
        public const string UpdateSDKPingbackSidInistype = "UpdateSDKPingbackSidInistype";
        public const string RefreshPingBackParam = "RefreshPingBackParam";
        public const string OnPrepareHuDongYingXiaoWeiPopupWindowDone = "OnPrepareHuDongYingXiaoWeiPopupWindowDone";
        public const string OnPrepareHuDongYingXiaoWeiCloudTextureDone = "OnPrepareHuDongYingXiaoWeiCloudTextureDone";
        public const string OnSliceScreenNeedToRefreshScreenLayout = "OnSliceScreenNeedToRefreshScreenLayout";
        public const string OnSyncRecordsDone = "SyncRecordsDone";
        public const string OnInteractionProblemOptionSelect = "OnInteractionProblemOptionSelect";
        public static string OnFirstEnterSelecFilmView = "OnFirstEnterSelecFilmView";
        public static string OnCDNResDownLoadCompleted = "OnCDNResDownLoadCompleted";

        public static string OnStartDownLoadResources = "OnStartDownLoadResources";
        public static string OnCommonResourcesReady = "OnCommonResourcesReady";
        public static string OnEnterYK3DSceneEntryAwake = "OnEnterYK3DSceneEntryAwake";

        public static string LoginSucceeded = "LoginSucceeded";
        public static string LoginBindSucceeded = "LoginBindSucceeded";
        public static string ExitLogin = "MessageKeyExitLogin";
        public static string UserInfoChange = "UserInfoChange";
        public static string OnMovieHallSwitchStart = "OnMovieHallSwitchStart";
        public static string OnStartLoadHomeBox = "OnStartLoadHomeBox";
        public static string OnSetUFOVisible = "OnSetUFOVisible";
        public static string OnClickUpSelectorsAnthology = "OnClickUpSelectors";
        public static string OnClickUpSelectorsIndex = "OnClickUpSelectorsIndex";
        public static string OnClickUpSelectorsPlay = "OnClickUpSelectorsPlay";
        public static string OnDefinitionClick = "OnDefinitionClick";
        public static string OnCurrentDefinitionOver = "OnCurrentDefinitionOver";
        public static string OnThreeDSceneReady = "OnThreeDSceneReady";      
        public static string OnIAPBuyUIClosed = "IAP_Buy_Closed";
        public static string OnDownloadTriged = "OnDownloadTriged";
        public static string OnPlayVideoType = "OnPlayVideoType";
        public static string OnShowResetViewButton = "OnShowResetViewButton";
        public static string OnGlobalClicked = "OnGlobalClicked";
        public static string OnGlobalSwipe = "OnGlobalSwipe";
        public static string LoginOptionOnDownloadPanel = "LoginOptionOnDownloadPanel";

        public static string OnShowPlayVideoPanel = "OnShowPlayVideoPanel";
        public static string OnExitLoginPanel = "OnExitLoginPanel";
        public static string OnCountdownDialogPause = "OnCountdownDialogPause";
        public static string OnOpenSettingPanel = "OnOpenSettingPanel";
        public static string OnCloseSettingPanel = "OnCloseSettingPanel";

        public static string OnEnterStarActiveMode = "OnEnterStarActiveMode";
        public static string OnExitStarActiveMode = "OnExitStarActiveMode";

        public static string OnClickSearchFilterTab = "OnClickSearchFilterTab";
        public static string OnVRInputTypeChanged = "OnVRInputTypeChanged";
        public static string OnAlertDialogDataHasChanged = "OnAlertDialogDataHasChanged";
        /// <summary>
        /// Holds the same string as OnCBControllerStatusChanged, so sending or registering with
        /// either field reaches the same receivers.
        /// </summary>
        public static string OnCBControllerEnabled = "OnCBControllerStatusChanged";
        public static string OnCBControllerStatusChanged = "OnCBControllerStatusChanged";
        public static string OnCBControllerClicked = "OnCBControllerClicked";
        public static string OnCBControllerSwipe = "OnCBControllerSwipe";
        public static string OnCBControllerContineSwipe = "OnCBControllerContineSwipe";
        public static string OnBackBarClicked = "OnBackBarClicked";
        public static string OnPolymerizationBackbarClicked = "OnPolymerizationBackbarClicked";
        public static string OnReticleShow = "OnReticleShow";
        public static string OnProgressPanelShow = "OnProgressPanelShow";
        public static string OnShowHomeBox = "OnShowHomeBox";
        public static string OnShowReticle = "OnShowReticle";
        public static string OnRightRecommendShow = "OnRightRecommendShow";

        public static string MediaFileDone = "MediaFileDone";
        public static string StartUpProgressDone = "StartUpProgressDone";
        public static string CurEpisodeIndexChanged = "CurEpIdChanged";

        public static string ClickSelectFilmBtn = "ClickSelectFilmBtn";
        public static string ClickDetailDownloadBtn = "ClickDetailDownloadBtn";
        public static string ClickDetailDownloadBtnClose = "ClickDetailDownloadBtnClose";
        public static string ClickEnterDownloadLogin = "ClickEnterDownloadLogin";
        public static string DownloadVideoAuthChangeToRestartVideo = "DownloadVideoAuthChangeToRestartVideo";

        public static string EnterDownloadMode = "EnterDownloadMode";
        public static string ExitDownloadMode = "ExitDownloadMode";
        public static string DownloadStatusChangeForUI = "DownloadStatusChangeForUI";
        public static string ShowDownloadFirstSucGuide = "ShowDownloadFirstSucGuide";
        public static string ClickEpisodeTryDownload = "ClickEpisodeTryDownload";
        public static string MessageBootPrepareVideoDataOver = "MessageBootPrepareVideoDataOver";
        public static string PageBackSwitched = "PageBackSwitched";
        public static string PageSwitchedTo = "PageSwitchedTo";
        public static string TheaterUpdateMaterialSettings = "TheaterSettings";
        public static string TheaterSetMaterialTexture = "SetTheaterTexture";
        public static string NeedToUpdateTextureSameEye = "NeedToUpdateTextureSameEye";
        public static string PadControllerModelShowStatusChanged = "PadModelShowStatusChanged";
        public static string ViewLock = "ViewLock";
        public static string ViewUnLock = "ViewUnLock";
        public static string LightOn = "CinemaLightOn";
        public static string LightOff = "CinemaLightOff";
        public static string ShowTheater = "Showtheater";
        public static string HideTheater = "Hidetheater";
        public static string SignAlertConfirm = "SignAlertConfirm";
        public static string UserHeadIconChange = "HeadIconChange";
        public static string SignOutCancel = "SignOutCancel";
        public static string UpDownSwipePad = "UpDownSwipePad";
        public static string BarrageServerStatusChange = "BarrageServerStatusChange";
        public static string OnShowDordaTorModelController = "ShowModelGuideMiController";
        public static string OnControllerTransformChange = "ControllerTransformChange";

        public static string MessageKeyConsoleStatusChange = "MessageKeyConsoleStatusChange";
        public static string BarrageDataGetOver = "BarrageDataGetOver";
        public static string MessageKeyOnDynamicEffectLoaded = "MessageKeyOnDynamicEffectLoaded";

        public static string MessageKey_ChangeSTAR = "MessageKey_ChangeSTAR";
        public static string MessageKey_SpecialEffects = "MessageKey_SpecialEffects";
        public static string MessageKey_ForcedStartRefresh = "MessageKey_ForcedStartRefresh";

        public static string MessageKey_LanlaRioConsole = "MessageKey_LanlaRioConsole";
        public static string MessageKey_LanlaRioSwip = "MessageKey_LanlaRioSwip";
        public static string MessageKey_LanlaRioIsHandle = "MessageKey_LanlaRioIsHandle";
        public static string MessageKey_LanlaRioChange = "MessageKey_LanlaRioChange";
        public static string MessageKey_LanlaRioBroadcast = "MessageKey_LanlaRioBroadcast";
        public static string GetDownloadTaskOverCallBack = "GetDownloadTaskOverCallBack";
        public static string DORDATORVideoInfoChanged = "DORDATORVideoInfoChanged";
        public static string DORDATORVideoScreenChanged = "DORDATORVideoScreenChanged";
        public static string OnMovieHallTexDownloaded = "OnMovieHallTexDownloaded";   //大厅图片下载结束 需要刷新ui
        public static string OnPanoramaFilter = "OnPanoramaFilter";   //全景影视剧集筛选
        public static string DORDATORVideoNeedRefreshUIPosition= "DORDATORVideoNeedRefreshUIPosition";
    }
}

/// <summary>
/// Declared at global scope, outside the ValleTra namespace.
/// </summary>
public class MessageService : VRService
{
    /// <summary>
    /// Receivers get the message as an object: for native messages it is the decoded string, and
    /// for managed callers it is whatever they passed, possibly null.
    /// </summary>
    public delegate void MessageReceiver(System.Object msg);
    // 消息体
    public struct NativeMessage
    {
        /// <summary>
        /// Filled by HandleNativeMessage with two pointers to native strings; ThreadFunc copies
        /// both, then hands each back through ReleaseStr.
        /// </summary>
        public System.IntPtr key;
        public System.IntPtr message;
    }
    private delegate void CallbackNativeMessage(string key, string message);

    /// <summary>
    /// Private, so instances come only from Create. The receiver table and its lock are built here,
    /// before Initialize, so receivers can register before the native thread starts.
    /// </summary>
    private MessageService()
    {
        dictReceiver = new Dictionary<string, HashSet<MessageReceiver>>();
        lockDictReceiver = new System.Object();
    }

    public static MessageService Create()
    {
        return new MessageService();
    }

    // 初始化函数
    public override int Initialize(System.Object param)
    {
        DordatorLog.LogDebug("UNITY", "MessageService.Initialize");
        // Starts the pump thread first, then hooks Uninitialize to AppQuit so the loop is told to
        // stop on quit. Start() passes null to ThreadFunc, which ignores its parameter.
        nativeThread = new System.Threading.Thread(ThreadFunc);
        nativeThread.Start();

        VRServiceManager.GetGameObjectService().RegisterEventAction(
            GameObjectService.EventType.AppQuit, 
            new Action<object>((_param) => 
            {
                this.Uninitialize();
            }), null, false);

        mIsInitialized = true;
        return 0;
    }

    public override int Uninitialize()
    {
        // The loop checks this flag only between native calls, so it ends after the call in
        // progress returns; StopHandlingNativeMessage is the native half of the shutdown.
        this.isHandlingNativeMessage = false;
        LibDordatorPlayer.StopHandlingNativeMessage();
        mIsInitialized = false;
        return 0;
    }

    // 发送消息
    public void SendMessage(string key, System.Object msg = null)
    {
        // Copies the receiver set to an array while holding the lock, then calls the receivers
        // after releasing it. This keeps the lock short, lets a receiver register or unregister
        // during dispatch without changing the set being walked, and keeps user code from running
        // under the lock. A key with no receivers does nothing. Call order follows the HashSet and
        // is not defined.
        MessageReceiver[] receiver = null;
        lock (lockDictReceiver)
        {
            if (dictReceiver.ContainsKey(key))
            {
                receiver = dictReceiver[key].ToArray();
            }
        }
        if(receiver != null)
        {
            foreach (MessageReceiver r in receiver)
            {
                // An exception from one receiver is logged and the loop continues, so later
                // receivers still get the message and the sender never sees the error.
                try
                {
                    r(msg);
                }
                catch (System.Exception e)
                {
                    DordatorLog.LogError("UNITY", "------>Unity Fatal Error : MessageService.SendMessage : " + e + ", " + e.StackTrace, false);
                }
            }
        }
    }

    // 注册消息接收器
    public bool RegisterMessageReceiver(string key, MessageReceiver receiver)
    {
        // A null key or receiver returns false. The first registration for a key creates its set.
        // Adding a delegate already in the set leaves the set unchanged, so a receiver is called
        // once per send however often it registers. Both cases return true.
        if (key == null || receiver == null)
        {
            return false;
        }

        lock (lockDictReceiver)
        {
            HashSet<MessageReceiver> hs = null;
            if (dictReceiver.ContainsKey(key))
            {
                hs = dictReceiver[key];
            }
            else
            {
                hs = new HashSet<MessageReceiver>();
                dictReceiver.Add(key, hs);
            }
            hs.Add(receiver);
        }
        return true;
    }

    // 取消结果接收
    public bool UnregisterMessageReceiver(string key, MessageReceiver receiver)
    {
        // Returns true whether or not the receiver was registered; the key's set stays in the
        // table even after it becomes empty.
        if (key == null || receiver == null)
        {
            return false;
        }

        lock (lockDictReceiver)
        {
            if (dictReceiver.ContainsKey(key))
            {
                HashSet<MessageReceiver> hs = dictReceiver[key];
                if (hs.Contains(receiver))
                {
                    hs.Remove(receiver);
                }
            }
        }
        return true;
    }

    // 注销key
    public bool UnregisterMessageReceiverByKey(string key)
    {
        // Removes every receiver for the key at once; a null or empty key returns false, and an
        // unknown key returns true.
        if (key == null || key.Equals(string.Empty))
        {
            return false;
        }
        
        lock (lockDictReceiver)
        {
            if (dictReceiver.ContainsKey(key))
            {
                dictReceiver.Remove(key);
            }
        }
        return true;
    }

    private Dictionary<string, HashSet<MessageReceiver>> dictReceiver;
    private System.Object lockDictReceiver;

    private System.Threading.Thread nativeThread;
    /// <summary>
    /// Runs on nativeThread. Each pass calls HandleNativeMessage for the next message, converts
    /// both pointers to managed strings, dispatches when the key is non-empty, and then releases
    /// both native strings. The release comes after the conversion because PtrToStringAnsi copies
    /// the text into a managed string, so the pointers are no longer needed.
    /// </summary>
    private void ThreadFunc(System.Object taskParamsObj)
    {
        isHandlingNativeMessage = true;

        while (isHandlingNativeMessage)
        {
            NativeMessage msg = new NativeMessage();

            LibDordatorPlayer.HandleNativeMessage(out msg);

            string keyManaged = GetString(msg.key);
            string msgManaged = GetString(msg.message);

            // A null or empty key becomes String.Empty and is skipped, but both pointers are still
            // released below.
            if (keyManaged != String.Empty)
            {
                // Send
                SendMessage(keyManaged, msgManaged);
            }

            LibDordatorPlayer.ReleaseStr(msg.key);
            LibDordatorPlayer.ReleaseStr(msg.message);
        }
    }

    /// <summary>
    /// Marked volatile so the loop sees a write made by Uninitialize on another thread.
    /// </summary>
    private volatile bool isHandlingNativeMessage;
    private string GetString(System.IntPtr ptr)
    {
        // Null pointers become empty strings rather than null, so receivers of native messages
        // never get a null text.
        if(ptr == System.IntPtr.Zero)
        {
            return string.Empty;
        }
        return Marshal.PtrToStringAnsi(ptr);
    }
}
