/*
 * Brings the app up step by step from the constructor, continuing through callbacks and storing
 * each created object on the ScriptManager singleton for other code to reach. The GameObject given
 * to the constructor hosts the tip manager and supplies the transform that the audio and
 * video-texture helpers are set up with. The main page appears only after two asynchronous waits,
 * the dialog resource load and the pool preload, so nothing can assume it or the pool exists when
 * the constructor returns.
 */
using UnityEngine;

namespace ValleTra {
	/// <summary>
	/// Each startup step is started from the previous one's callback: camera ready, then
	/// InitVelteVio, then dialog resources loaded, then the pool preloaded, then the main
	/// page.
	/// </summary>
	public class EnterScene {

		private GameObject mIQIYIVR;
        private ValleTra.ClientAsset.DORDATORClientAssetBaseManager mResMgr;
        private ScriptManager mScriptMgr;

        public EnterScene(GameObject obj)
        {
            mIQIYIVR = obj;
            ToInitCamera();
        }

        /// <summary>
        /// Read from the ScriptManager singleton on first access and cached. A null result is not
        /// cached, so the lookup repeats on the next read.
        /// </summary>
        protected ValleTra.ClientAsset.DORDATORClientAssetBaseManager ResMgr
        {
            get
            {
                if (mResMgr == null)
                {
                    mResMgr = ScriptManager.GetInstance().ResMgr;
                }

                return mResMgr;
            }
        }

        protected ScriptManager ScriptMgr
        {
            get
            {
                if (mScriptMgr == null)
                {
                    mScriptMgr = ScriptManager.GetInstance();
                }
                return mScriptMgr;
            }
        }

        /// <summary>
        /// Subscribing to OnInitializeComplete is the only thing that moves startup past the camera
        /// step. If that event never fires, nothing below runs.
        /// </summary>
        protected void ToInitCamera()
        {
            ScriptMgr.TipMgr = mIQIYIVR.AddComponent<TipManager>();
            ScriptMgr.CameraController = CameraFactory.CreateThirdPartyCamera();
            ScriptMgr.CameraController.OnInitializeComplete += OnInitStartDynamic;
        }

        void OnInitStartDynamic()
        {
            InitVelteVio();
        }

		void LoadResourceDone() 
		{
			LoadYKPool(LoadYKPoolFinish);
		}

		void LoadYKPool(YKGameobjPool.OnPreLoadFinish action)
		{
			// The pool component lives on the disable layer's GameObject and is also published on
			// ScriptManager, so later code can reach it.
			YKGameobjPool ykPool = YKRootReference.Ins.disableLayer.gameObject.AddComponent<YKGameobjPool>();
			ScriptManager.GetInstance ()._ykPool = ykPool;
			ykPool.PreLoadModule ("yk_module", 3);
			ykPool._loadFinish = action;
		}

		private void LoadYKPoolFinish(){
			YKDebugerConfig.stopwatch.Stop ();
			DordatorLog.LogInfo("UNITY", string.Format("VRApp into selectFilm: ({0})",YKDebugerConfig.stopwatch.ElapsedMilliseconds));
			YKDebugerConfig.stopwatch.Start ();
            ValleTra.YKUI.YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatOver("Virtual_pg","virtualBlock","homeScene");
            ValleTra.YKUI.YKPageManager.GetInstance().SwitchToPage(ValleTra.YKUI.YKPageType.MainPage, null);
		}

		/// <summary>
		/// The home box is requested before InitializeCommon starts the dialog load, and the first
		/// scene load is issued last, without waiting for either of them.
		/// </summary>
		void InitVelteVio()
		{
            ScriptManager.GetInstance().CameraReticle.Show();
			InitializeScript();
			InitHomeBox();
            InitializeCommon();

			InitAudio();
			// 加载第一个场景
            ScriptManager.GetInstance().SceneLoaderManager.LoadAndActiveScene(VelteVio.YK_SceneLoaderManager.DORDATORSceneName.CinemaTheater,true);
        }

        void InitializeScript()
        {
            CreateUI<VRStandardAssets.Menu.UiEvent>("UI");

        }

        void InitAudio()
        {
            AudioManager.Instance().Init(mIQIYIVR.transform);
            VideoTextureUtil.Instance().Init(mIQIYIVR.transform);
        }

		public void InitializeCommon()
		{

			ScriptMgr.CommonRsc.Initialize();
			CreateUI<WorldPosTipManager> ("toast");
			DialogBox dialog = CreateUI<DialogBox>("dialog");
			ScriptManager.GetInstance().MovieHallMgr.Init();
			ScriptManager.GetInstance().PanoramaFilterlMgr.Init();
			dialog.StartLoadResource (LoadResourceDone);
		}

		void InitHomeBox()
		{
			// Registration must come before the send, or the first message would find no receiver.
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnStartLoadHomeBox, this.LoadHomeBox);
			VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnStartLoadHomeBox, null);
		}

		/// <summary>
		/// When no ThreeDimensionScene exists, any message creates the HomeBox object and leaves
		/// the receiver registered, so a later message can show it. Once one exists, a null or true
		/// message unregisters and makes it visible; false does nothing, and a non-bool message
		/// makes the cast throw.
		/// </summary>
		void LoadHomeBox(object msg)
		{
			DordatorLog.LogDebug("UNITY", "## Load Home Box message=" + msg);

			if (ThreeDimensionScene.Instance == null) {
				GameObject home = new GameObject ("HomeBox");
				ThreeDimensionScene td = home.AddComponent<ThreeDimensionScene> ();
				td.InitInstance ();
			} else if (msg == null || (bool)msg) {
				VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnStartLoadHomeBox, this.LoadHomeBox);
                if (ThreeDimensionScene.Instance != null)
                {
                    ThreeDimensionScene.Instance.SetVisible(true);
                }
				DordatorLog.LogDebug("UNITY","## LoadHomeBox To show home box=true");
			}
		}

        /// <summary>
        /// The new GameObject is created at the scene root with only the requested component added.
        /// </summary>
        protected T CreateUI<T>(string name) where T : MonoBehaviour
        {
            GameObject obj = new GameObject(name);
            return obj.AddComponent<T>();
        }
	}
}
