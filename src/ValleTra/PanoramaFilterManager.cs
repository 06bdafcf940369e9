/*
 * Coordinates three jobs driven by message-service events. It fetches the panorama filter list
 * that decides which cards are hidden on this device model, shows a UFO widget on hall-type pages,
 * and shows a movie-lights widget around 2D theater playback. Init must run first, since every
 * behavior starts from a registered message. Each widget is loaded from an asset bundle the first
 * time it is activated and is afterwards toggled through its Init and UnInit. messageManager
 * records which widgets are wanted, so the OnPrepareHuDongYingXiaoWeiCloudTextureDone message can
 * activate them once their textures are ready.
 */
using System.Collections.Generic;
using System.Linq;
using Eppy;
using brariVio;
using static ValleTra.DordatorVideo;
using UnityEngine;
using ValleTra.YKUI;

namespace ValleTra
{
    public class PanoramaFilterManager
    {
        /// <summary>
        /// Key kept in messageManager while the UFO widget is wanted.
        /// </summary>
        private const    string       UfoMessage  = "UfoMessage";
        /// <summary>
        /// Wanted widget keys; RegisterInit and UnRegisterInit keep each key at most once.
        /// </summary>
        private readonly List<string> messageManager = new List<string>();

        /// <summary>
        /// Token of the latest UFO or lights prepare request. Both share it, so starting one makes
        /// a pending response to the other be ignored.
        /// </summary>
        private uint _token;
        /// <summary>
        /// Separate token for filter-list requests, so widget requests never cancel them.
        /// </summary>
        private uint _filterToken;
        /// <summary>
        /// Page type from the last non-login page switch or 3D entry, used to tell whether the user
        /// just arrived at a hall page.
        /// </summary>
        public YKPageType prePage;
        
        /// <summary>
        /// False while the view is locked; it is also applied to the lights widget when that widget
        /// finishes loading.
        /// </summary>
        private bool _show = true;
        
        /// <summary>
        /// Static, so only the first OnStartDownLoadResources message across all instances starts
        /// the filter load.
        /// </summary>
        static private bool bInitial = false;
        private string _logTag = "PanoramaFilterManager";

        /// <summary>
        /// Both lists stay null until a response is parsed; GetData and GetCardByID treat null as
        /// no data yet.
        /// </summary>
        private List<string> _devicesFilter;
        private List<int>    _cardFilter;

        /// <summary>
        /// Set by GetData and never cleared, so every later filter response also invokes it with
        /// its status.
        /// </summary>
        private System.Action<int> _callAction;

        /// <summary>
        /// Device model cached by SplitDeviceModel.
        /// </summary>
        string model = string.Empty;
        public PanoramaFilterManager()
        {
        }
        
        public static bool IsInitial()
        {
            return bInitial;
        }
        
        public void Init()
        {
            // Clearing makes a repeated Init start with no wanted widgets.
            messageManager.Clear();
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnStartDownLoadResources,
                this.GetPanoramaFilter);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.PageSwitchedTo,
                this.OnPageSwitchedTo);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.PageBackSwitched,
                this.OnPageSwitchedTo);
            // These two keys are literal strings rather than MessageServiceKeys constants, so
            // senders must use the same spelling.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnEnter3D",
                this.OnEnterFromCBScene);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnExit3D",
                this.OnExit3DFromCBScene);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged,
                this.OnVideoInfoChanged);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnPrepareHuDongYingXiaoWeiCloudTextureDone",
                this.OnPrepareHuDongYingXiaoWeiDone);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewLock,
            this.OnViewLockMsg);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewUnLock,
            this.OnViewUnlockMsg);
        }

        protected virtual void OnEnterFromCBScene(object obj)
        {
            // Records the current base page and, if it is a hall page, requests UFO resources; the
            // answer arrives in OnPrepareHuDongYingXiaoWei.
            prePage = YKPageManager.GetInstance().GetCurrentBasePage().type;
            if (Hall(prePage))
            {
                _token = ProxyServer.Inst.GetToken();
                ProxyServer.Inst.PrepareHuDongYingXiaoWeiYunDuoTieTu(_token, OnPrepareHuDongYingXiaoWei);
            }
        }

        protected virtual void OnExit3DFromCBScene(object obj)
        {
            // Leaving 3D deactivates the UFO and drops its key, so a later texture-done message
            // does not bring it back.
            YKGiftGiving(false);
            UnRegisterInit(UfoMessage);
        }
        void OnViewUnlockMsg(object obj)
        {
            // Remembers the unlocked state so a lights widget loaded later also receives it.
            this._show = true;
            YKMovieLightsShow(this._show);
        }
        void OnViewLockMsg(object obj)
        {
            this._show = false;
            YKMovieLightsShow(this._show);
        }
        protected virtual void OnPageSwitchedTo(object obj)
        {
            // Payloads of other types are ignored.
            YKPageManager.SwitchToPrePageData d = obj as YKPageManager.SwitchToPrePageData;
            if(d != null){
                // The login page disables the UFO effect and returns before prePage is updated, so
                // prePage still holds the page before login.
                if(d.curPage == YKPageType.LoginPage){
                    UfoEffective(false);
                    return;
                }
                UfoEffective(true);
                // Leaving the hall set deactivates the UFO, while arriving from outside it
                // requests resources again. For example, MainPage then LoginPage then MainPage
                // makes no request, because prePage is still MainPage.
                if (!Hall(d.curPage))
                {
                    YKGiftGiving(false);
                    UnRegisterInit(UfoMessage);
                }
                else if (!Hall(prePage))
                {
                    _token = ProxyServer.Inst.GetToken();
                    ProxyServer.Inst.PrepareHuDongYingXiaoWeiYunDuoTieTu(_token, OnPrepareHuDongYingXiaoWei);
                }
                // On every non-login switch, pops the lights block if the lights widget reports
                // itself effective.
                TriggerShowLightsBlock();
                // Updated last, so the checks above compare against the previous page.
                prePage = d.curPage;
            }
        }

        private void OnVideoInfoChanged(object obj)
        {
            // Panorama pages and live chat never drive the movie lights.
            if (ViewUtil.PageData.IsPanorama || ViewUtil.PageData.CurVideoDataProvider.IsLiveChat)
            {
                return;
            }

            EppyTuple<VideoInfoStatus, object> eppyTuple = obj as EppyTuple<VideoInfoStatus, object>;

            switch (eppyTuple.Item1)
            {
                // Entering the 2D theater only marks the lights as wanted; activation waits for
                // the texture-done message.
                case VideoInfoStatus._2dTheaterEnter:
                    this._pause = false;
                    RegisterInit(MovieLightsMessage);
                    break;
                // Playback start drops the key and requests lights resources;
                // OnPrepareHuDongYingXiaoWeiDengPai then activates or deactivates the widget and
                // registers the key again.
                case VideoInfoStatus.EnterVideoPlay:
                    this._pause = false;
                    UnRegisterInit(MovieLightsMessage);
                    _token = ProxyServer.Inst.GetToken();
                    ProxyServer.Inst.PrepareHuDongYingXiaoWeiYingYuanDengPai(_token, OnPrepareHuDongYingXiaoWeiDengPai);
                    break;
                case VideoInfoStatus._2dTheaterExit:
                    UnRegisterInit(MovieLightsMessage);
                    YKMovieLights(false);
                    break;
                // Stop, Error and Pause pause the lights and every other status resumes them;
                // _pause is also handed to Init whenever the widget is activated.
                case VideoInfoStatus.Stop:
                case VideoInfoStatus.Error:
	            case VideoInfoStatus.Pause:
                    this._pause = true;
                    YKMovieLightsPause(this._pause);
	               break;
                default:
                    this._pause = false;
                    YKMovieLightsPause(this._pause);
	               break;
            }
        }

        private void OnPrepareHuDongYingXiaoWei(uint token, int ret)
        {
            // Stale tokens are ignored, and so is any current page outside the hall set, login
            // included. A zero ret activates the UFO and any other value deactivates it. In both
            // cases the key is registered, so a later texture-done message activates it.
            if (_token == token)
            {
                YKPageType page = YKPageManager.GetInstance().GetCurrentPageType();
                if (page == YKPageType.LoginPage && !Hall(prePage))
                {
                    return;
                }
                if (!Hall(page))
                {
                    return;
                }
                if (ret == 0)
                {
                    YKGiftGiving(true);
                }
                else
                {
                    YKGiftGiving(false);
                }
                RegisterInit(UfoMessage);
            }
        }

        private void OnPrepareHuDongYingXiaoWeiDengPai(uint token, int ret)
        {
            // Works like the UFO callback for the lights, but applies only when the current page
            // is outside the hall set, except a login page reached from a hall page. A zero ret
            // activates the lights and any other value deactivates them, and the key is registered
            // for the texture-done message.
            if (_token == token)
            {
                YKPageType page = YKPageManager.GetInstance().GetCurrentPageType();
                if (page == YKPageType.LoginPage && Hall(prePage))
                {
                    return;
                }
                if (Hall(page))
                {
                    return;
                }
                if (ret == 0)
                {
                    YKMovieLights(true);
                }
                else
                {
                    YKMovieLights(false);
                }
                RegisterInit(MovieLightsMessage);
            }
        }
        bool Hall(YKPageType page){
            // The hall set is the eight page types listed here; every other type, the login page
            // included, gives false.
            bool ret = false;
            switch(page)
            {
                case YKPageType.MainPage:
                case YKPageType.HallSelectPage:
                case YKPageType.SecondPage:
                case YKPageType.SearchPage:
                case YKPageType.HistoryPage:
                case YKPageType.DownloadPage:
                case YKPageType.MyPage:
                case YKPageType.SportPage:
                    ret = true;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        //获取全景过滤 判断是否展示
        private void GetPanoramaFilter(object obj)
        {
            // Only the first start message starts the load.
            if (bInitial)
            {
                return;
            }
            bInitial = true;
            DordatorLog.LogInfo(_logTag, "StartPanoramaFilterManager");

            SartLoad();
        }

        private void SartLoad()
        {
            // A fresh token makes any earlier pending filter response be ignored.
            _filterToken = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PreparePanoramaFilterList(_filterToken, this.PreparePanoramaFilterListDoneCallback);
        }

        public void GetData(System.Action<int> callAction)
        {
            // When both lists are present, the callback gets 0 at once. Otherwise it is stored and
            // the list is requested, and the response callback later passes it the server status.
            if (_cardFilter != null && _devicesFilter != null)
            {
                callAction.Invoke(0);
            }
            else
            {
                _callAction = callAction;
                SartLoad();
            }
        }
        
        void PreparePanoramaFilterListDoneCallback(uint token, int status, object resp)
        {
            // Response to an older filter request.
            if (_filterToken != token)
            {
                return;
            }

            if (status != 0)
            {
                // On failure the stored callback receives the non-zero status, and no
                // OnPanoramaFilter message is sent.
                if (_callAction != null)
                {
                    _callAction?.Invoke(status);
                }
                return;
            }
            DordatorLog.LogInfo(_logTag, "PreparePanoramaFilterListDoneCallback() called.");
           
            var panoramaFilterData = resp as PanoramaFilterData;
            // A payload of another type leaves the lists unchanged, but still reports the status
            // and sends the loaded message.
            if (panoramaFilterData != null)
            {
                _cardFilter = panoramaFilterData.cardFilter;
                _devicesFilter = panoramaFilterData.devicesFilter;
                GetDevices();
            }

            if (_callAction != null)
            {
                _callAction?.Invoke(status);
            }
            // OnPanoramaFilter is broadcast through the timer manager after each successful
            // response.
            ScriptManager.GetInstance().TimerMgr.RegisterTimer(new TimerOut(this.SendLoadedMsg, 1));

        }

        void GetDevices()
        {
            // PosterTextAndSizeUtils.displayEightStr becomes true only when a device list exists
            // and lacks this model. With no list, or with the model listed, it becomes false.
            if (_devicesFilter != null)
            {
                if (!_devicesFilter.Contains(SplitDeviceModel))
                {
                    PosterTextAndSizeUtils.displayEightStr = true;
                    return;
                }
            }

            PosterTextAndSizeUtils.displayEightStr = false;
        }

        private string SplitDeviceModel
        {
            get
            {
                // The model is queried from the system info service on first use; an empty result
                // is queried again on the next read.
                if (string.IsNullOrEmpty(model))
                {
                    model = VRServiceManager.GetSystemInfoService().GetDeviceModel();
                    DordatorLog.LogInfo(_logTag, "DeviceModel:" + model);
                }

                return model;
            }
        }

        public UfoManager MUfoManager
        {
            get { return mUfoManager; }
            set { mUfoManager = value; }
        }
        //过滤展示
        public bool GetCardByID(int cardId, out bool _show)
        {
            // Returns false with _show true until filter data has arrived. Otherwise it returns
            // true and hides the card only when both the device model and the card id are listed.
            // For example, with this model listed and cardFilter {3, 7}, card 7 gives false and
            // card 5 gives true. The out parameter hides the _show field, which stays unchanged.
            if (_devicesFilter == null || _cardFilter == null)
            {
                _show = true;
                return false;
            }
            if (_devicesFilter.Contains(SplitDeviceModel) && _cardFilter.Contains(cardId))
            {
                _show = false;
            }
            else
            {
                _show = true;
            }
            return true;
        }

        void SendLoadedMsg()
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnPanoramaFilter, null);
        }
        public void RegisterInit(string message)
        {
            // Registering an existing key has no effect.
            if (!messageManager.Contains(message))
            {
                messageManager.Add(message);
            }
        }

        public void UnRegisterInit(string message)
        {
            // Removing a key that is absent has no effect.
            if (messageManager.Contains(message))
            {
                messageManager.Remove(message);
            }
        }
        
        //初始化
        private void OnPrepareHuDongYingXiaoWeiDone(object progress)
        {
            // Activates every widget whose key is still registered. Keys are not removed here, so
            // each later texture-done message activates them again.
            if (messageManager.Contains(UfoMessage))
            {
                YKGiftGiving(true);
            }

            if (messageManager.Contains(MovieLightsMessage))
            {
                YKMovieLights(true);
            }
        }

        #region UFO
        /// <summary>
        /// Both widgets load from this bundle; the UFO uses the ufo asset.
        /// </summary>
        const string abName = "yk_launcherTips";
        const string assetName = "ufo";
        private UfoManager mUfoManager;
        /// <summary>
        /// True while the UFO prefab load is in flight, so repeated activations start only one
        /// load.
        /// </summary>
        bool is_Load = false;
        void YKGiftGiving(bool active)
        {
            // Before the widget exists, deactivation does nothing and activation starts an
            // asynchronous prefab load. Once loaded, activation calls Init and deactivation calls
            // UnInit.
            if (mUfoManager == null)
            {
                if(is_Load || !active)
                    return;
                is_Load = true;
                ScriptManager.GetInstance().ResMgr.LoadPrefab(abName, assetName, (Object objs) =>
                {
                    if (objs != null)
                    {
                        DordatorLog.LogInfo("UNITY", "UFOView():LoadPrefab sucessfull");
                        var prefab = objs as GameObject;
                        // The instance is placed under the UI widget layer and kept inactive
                        // before initialization.
                        var item = Object.Instantiate(prefab, YKRootReference.Ins.mUIWidgetLayer);
                        item.name = assetName;
                        item.SetActive(false);
                        mUfoManager = item.GetComponent<UfoManager>();
                        mUfoManager.Init();
                    }
                    else
                    {
                        DordatorLog.LogInfo("UNITY", "UFOView():fail");
                    }
                    // Cleared on both success and failure, so after a failed load the next
                    // activation tries again.
                    is_Load = false;
                });
            }
            else
            {
                if (active)
                    mUfoManager.Init();
                else
                    mUfoManager.UnInit();
            }
        }
        void UfoEffective(bool active)
        {
            // Setter form; the parameterless overload below reports UfoActive and gives false
            // before the widget is loaded.
            if(mUfoManager != null)
                mUfoManager.Effective(active);
        }
        bool UfoEffective()
        {
            if(mUfoManager != null)
                return mUfoManager.UfoActive;
            return false;
        }
        bool LightsEffective()
        {
            if(mLightsManager  != null)
                return mLightsManager.MovieLights;
            return false;
        }
        public void TriggerShowUFOBlock()
        {
            // Pops the UFO block at once and clears the static IsNeedShowAtFirstShow when the UFO
            // is active; otherwise it only sets that flag to true.
            if(UfoEffective())
            {
                UfoManager.IsNeedShowAtFirstShow = false;
                mUfoManager.TriggerPopBlock();
            }
            else
                UfoManager.IsNeedShowAtFirstShow = true;
        }
        public void TriggerShowLightsBlock()
        {
            // Does nothing until the lights widget is loaded and effective.
            if(LightsEffective())
            {
                mLightsManager.PopBlock();
            }
        }
        #endregion
        #region MovieLights
        /// <summary>
        /// Key kept in messageManager while the lights widget is wanted.
        /// </summary>
        const string MovieLightsMessage = "MovieLightsMessage";
    	MovieLightsManager mLightsManager;
        /// <summary>
        /// True while playback is stopped, errored or paused.
        /// </summary>
        bool _pause;
        const string assetLightName = "lightText";
        bool is_LightLoad = false;
        /// <summary>
        /// Latest requested activation state. It is read when the asynchronous load finishes, so a
        /// deactivation that arrives during the load makes the new widget call UnInit instead of
        /// Init.
        /// </summary>
        bool is_Active;
        
        void YKMovieLights(bool active)
        {
            // Saved before the load check so the load callback sees the newest request.
            is_Active = active;
            if (mLightsManager == null)
            {
                if(is_LightLoad || !active)
                    return;
                is_LightLoad = true;
                ScriptManager.GetInstance().ResMgr.LoadPrefab(abName, assetLightName, (Object objs) =>
                {
                    if (objs != null)
                    {
                        var prefab = objs as GameObject;
                        var item = Object.Instantiate(prefab, YKRootReference.Ins.mUIWidgetLayer);
                        item.name = assetLightName;
                        item.SetActive(false);
                        Transform item_t = item.transform;
                        // The widget is scaled 2.5 times and given fixed local position, rotation
                        // and collider values; a Mesh child, if present, is hidden.
                        item_t.localScale = Vector3.one * 2.5f;
                        item_t.localPosition = new Vector3(0f, -1788f, 3742f);
                        item_t.localEulerAngles = new Vector3(30f, 0f, 0f);
                        Transform mesh = item_t.Find("Mesh");
                        if(mesh != null)
                        {
                            mesh.gameObject.SetActive(false);
                        }
                        BoxCollider box = item_t.GetComponent<BoxCollider>();
                        box.center = new Vector3(0f, -75.5f, -979.9f);
                        box.size = new Vector3(348.1f, 40f, 0);
                        mLightsManager = item.GetComponent<MovieLightsManager>();
                        if(is_Active)
                        {
                            mLightsManager.Init(_pause);
                        }
                        else
                        {
                            mLightsManager.UnInit();
                        }
                        // Passes on the current view lock state, so a widget loaded while the view
                        // is locked gets false.
                        mLightsManager.Show(_show);
                    }
                    else
                    {
                        DordatorLog.LogInfo("UNITY", "MovieLightsManager():fail");
                    }
                    // Cleared whatever the outcome, so a failed load can be retried.
                    is_LightLoad = false;
                }); 
            }
            else
            {
                if (active)
                    mLightsManager.Init(_pause);
                else
                    mLightsManager.UnInit();
            }
        }

        void YKMovieLightsPause(bool pause)
        {
            // Before loading, this call does nothing; the load still applies the latest _pause
            // through Init.
            if (mLightsManager != null)
            {
                mLightsManager.Pause(pause);
            }
        }

        void YKMovieLightsShow(bool show)
        {
            // Before loading, this call does nothing; the load still applies the latest _show.
            if (mLightsManager != null)
            {
                mLightsManager.Show(show);
            }
        }
        public void YKMovieLightsEffective(bool active)
        {
            // Unlike pause and show, an effective request made before the widget loads is not
            // kept.
            if (mLightsManager != null)
            {
                mLightsManager.Effective(active);
            }
        }
        #endregion MovieLights
    }
}
