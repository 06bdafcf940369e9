/*
 * Builds the VR camera system in a fixed chain that platform subclasses extend. Awake registers
 * the controller with ScriptManager and starts loading resources: camera objects (a subclass
 * hook), the camera view component, and an asynchronously loaded UI prefab. When the prefab
 * callback finds the view, the main camera and the UI all present, it parents and caches the UI,
 * sets up the right and main cameras, and builds the tip and log popups. PostCreate then picks the
 * culling masks and raises OnInitializeComplete. The StartUpProgressDone message later re-enables
 * input and ray casting and applies the normal masks.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using System.Collections.Generic;
using VRStandardAssets.Utils;
using System;
using UnityEngine.EventSystems;
using ValleTra.YKUI;

//this is a base vr camera controller, other(gear or daydream...) platform
//should extend this class
namespace ValleTra
{
    public abstract class AbstractCameraController : BaseController
    {
        /// <summary>
        /// Raised at the end of PostCreate, after the culling masks are set, so subscribers see a
        /// fully built camera.
        /// </summary>
        public event Action OnInitializeComplete;

        protected AbstractCameraView mCameraView;

        protected string mPlatformName;

        protected PlatformType mPlatformType;

        public AbstractCameraView CameraView
        {
            get
            {
                return mCameraView;
            }
            set
            {
                mCameraView = value;
            }
        }

        public string PlatformName
        {
            get
            {
                return mPlatformName;
            }
            set
            {
                mPlatformName = value;
            }
        }

        public PlatformType PlatformType
        {
            get
            {
                return mPlatformType;
            }
            set
            {
                mPlatformType = value;
            }
		}

		/// <summary>
		/// The default answer of GetHeadTrackEnabled.
		/// </summary>
		public bool headTracked = true;


        //return to initial position
		public virtual void ResetHeadTracker(){
			// Recenters through UniformVR first, then broadcasts "OnRecenteredDevices" with a null
			// payload so other listeners can react to the new orientation.
			VRBase<UniformVR>.Inst.ResetHeadTracker();

			VRServiceManager.GetMessageService().SendMessage("OnRecenteredDevices", null);
		}

        //temperoray invalid head tracking
        public virtual void UntrackHead()
        {
            
        }

        protected virtual void Quit()
        {
            Util.AppQuit();
        }

        public virtual void BegeinHeadTrackAndReset(){

        }

        //get or create a gameobject to emit ray
		public virtual Transform CreateNewRayEmitter(){
			// Reads the controller registered in ScriptManager rather than this instance; after
			// Awake these are the same object.
			return ScriptManager.GetInstance().CameraController.CameraView.MainCameraTf;
		}

        //checkout if head track is available
        public virtual bool GetHeadTrackEnabled()
        {
            return headTracked;
        }

		private void Awake()
        {
            // Registration comes before Initialize, so code reached during initialization that
            // looks up ScriptManager's CameraController finds this instance.
            ScriptManager.GetInstance().CameraController = this;
			Initialize();

			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.StartUpProgressDone, OnStartUpProgressOver);
        }

        //Initialize camera system
		protected void Initialize()
        {
            // Loading may finish later, because the UI prefab arrives through a callback.
            StartLoadResource();
        }

        //Start load game objects of VRCamera
        protected virtual void StartLoadResource()
        {
            // The order matters. AddCameraView must assign CameraView before the prefab callback
            // runs, because that callback writes into CameraView.
            LoadCameras();

            AddCameraView();

            LoadCameraUIAndPopup();
        }

        protected virtual void LoadCameras()
        {
            
        }

        protected virtual void AddCameraView()
        {
            // An override must still assign CameraView; otherwise LoadResourceDone's null check
            // stops the whole initialization.
            CameraView = gameObject.AddComponent<UniformVRCameraView>();

			VRBase<UniformVR>.Inst.HideReticleRelative();
        }

        //Start load camera ui and popup consolidate perfab
        protected void LoadCameraUIAndPopup()
        {
            string uiPrefabName = "VRCameraUI";
            // The callback places the UI at the origin (it is reparented later in
            // InitializeCameraUi), caches its transform, and then tries to finish initialization.
            mResMgr.LoadPrefab("camera", uiPrefabName, delegate (UnityEngine.Object objs) {
                GameObject tmpCameraUI = objs as GameObject;
                CameraView.CameraUI = Instantiate(tmpCameraUI, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                CameraView.CameraUI.name = "VRCameraUI";
                CameraView.CameraUITf = CameraView.CameraUI.transform;

                LoadResourceDone();
                });
        }

        //Start Initialize Camera if all the perfabs is ready
        protected void LoadResourceDone()
        {
            // If any of these is still missing when the prefab callback runs, InitializeCamera is
            // skipped.
            if (CameraView != null 
                && CameraView.MainCamera != null
                && CameraView.CameraUI != null)
            {
                InitializeCamera();
            }
        }

        /// <summary>
        /// Runs in this order: the UI must be parented and its reticle parts cached, both cameras
        /// configured, and the popups built before PostCreate raises OnInitializeComplete.
        /// </summary>
        private void InitializeCamera()
        {
            //initialize camera ui
            InitializeCameraUi();

            //initialize right VR camera if device support
            InitializeRightCamera();

            //initialize main vr camera
            InitializeMainCamera();

            //initialize popup tip
            InitPopTip();

            //initialize end
            PostCreate();
        }

        private void InitPopTip()
        {
            // The UI prefab must contain TipContainer/TipImg, TipContainer/TipText and ScrollView
            // with Viewport/Content/Text, pre and next. Transform.Find returns null for a missing
            // child, and the chained call then throws.
            var popTrans = CameraView.CameraUITf.Find("TipContainer");
            RectTransform rectTrans = popTrans.Find("TipImg").GetComponent<RectTransform>();
            Text txt = popTrans.Find("TipText").GetComponent<Text>();
            
            var logTrans = CameraView.CameraUITf.Find("ScrollView");
            Text logTxt = logTrans.Find("Viewport/Content/Text").GetComponent<Text>();
            MenuButton preBtn = logTrans.Find("pre").GetComponent<MenuButton>();
            MenuButton nextBtn = logTrans.Find("next").GetComponent<MenuButton>();

            // A separate root is loaded from Resources and published through YKRootReference, so
            // widget layers can parent under FollowCameraUILayer/UIWidgetLayer.
            var topParent = (GameObject)Resources.Load("prefab/FollowCameraUIRotationRoot");
            var topGO = Instantiate(topParent);
            YKRootReference.Ins.FollowCameraUIRoot = topGO.transform;
            YKRootReference.Ins.FollowCameraUILayerRoot = topGO.transform.Find("FollowCameraUILayer/UIWidgetLayer");

            ScriptManager.GetInstance().TipMgr.Init(rectTrans, txt);
            ScriptManager.GetInstance().TipMgr.InitLog(logTrans.gameObject, logTxt, preBtn, nextBtn);

            // The follower starts disabled, with the main camera as its target. The tween manager
            // on the main camera receives it, which may be null if the prefab lacks FollowTarget.
            var follow = topGO.GetComponent<FollowTarget>();
            if (follow != null)
            {
                follow.EnableFollow = false;
                follow.enabled = false;
                follow.target = CameraView.MainCameraTf;
                follow.follower = topGO.transform;
                follow.orginInitTrs = YKRootReference.Ins.mUIWidgetLayer;
            }

            YKFollowCameraTweenManager manager = CameraView.MainCamera.AddComponent<YKFollowCameraTweenManager>();
            manager.mFollowTarget = follow;
            manager.InitFollowCameraTweenManager();
        }

        private void InitializeCameraUi()
        {
            //set camera ui's parent is main camera, and relative position's zero
            CameraView.CameraUITf.SetParent(CameraView.MainCameraTf, false);
            // With worldPositionStays false, the local position is taken in camera space. Example:
            // a main camera at world x 0.032 gives the UI a local position of (-0.032, 0, 0.32).
            var offsetX = -CameraView.MainCameraTf.position.x;
            CameraView.CameraUITf.localPosition = new Vector3(offsetX, 0.0f, 0.32f);

            //Cache camera ui children parts
            CameraView.GuiReticleTf = CameraView.CameraUITf.Find("GUIReticle");
            // The GUIReticle child and its CenterPoint, UIActiveReticle, UISelectionBar and
            // UIActiveBar children must exist, or these lookups throw.
            CameraView.GuiReticle = CameraView.GuiReticleTf.gameObject;
            CameraView.UiCenterPointTf = CameraView.GuiReticleTf.Find("CenterPoint");
            CameraView.UiCenterPoint = CameraView.UiCenterPointTf.gameObject;
            CameraView.UIActiveReticleTf = CameraView.GuiReticleTf.Find("UIActiveReticle");
            CameraView.UIActiveReticle = CameraView.UIActiveReticleTf.gameObject;
            CameraView.UiSelectionBarTf = CameraView.GuiReticleTf.Find("UISelectionBar");
            CameraView.UiSelectionBar = CameraView.UiSelectionBarTf.gameObject;
            CameraView.UiActtiveBarTf = CameraView.GuiReticleTf.Find("UIActiveBar");
            CameraView.UiActtiveBar = CameraView.UiActtiveBarTf.gameObject;
        }

        protected virtual void InitializeMainCamera()
        {
            //set main camera's behavior & attribute
            CameraView.MainCamera.AddComponent<CommonVRInput>();
            CameraView.MainCamera.AddComponent<Opening>();
            CameraView.MainCameraCamera.backgroundColor = Color.black;
            CameraView.MainCameraCamera.enabled = true;

            VRInput vrInput = CameraView.MainCamera.AddComponent<VRInput>();
            // During startup, input stays off. OnStartUpProgressOver enables it again by fetching
            // this same component with GetComponent.
            if (Entry.Instance.InStartUpProgress)
            {
                vrInput.enabled = false;
            }

            CameraView.MainCamera.AddComponent<SelectionRadial>();
            CameraView.MainCamera.AddComponent<ActiveRadial>();
            CameraView.MainCamera.AddComponent<Reticle>();

            // The raycaster is also off during startup, and CurInteractiveItemCount and
            // CurInteractibleList read it later.
            VREyeRaycaster rayCaster = CameraView.MainCamera.AddComponent<VREyeRaycaster>();
            CameraView.MainCamera.AddComponent<ControllerLaser>();
            if (Entry.Instance.InStartUpProgress)
            {
                rayCaster.enabled = false;
            }
        }

        protected virtual void InitializeRightCamera()
        {
            //set right camera's behavior & attribute
            if (CameraView.RightCamera != null)
            {
                // Skipped on platforms whose view returns no right camera.
                CameraView.RightCameraCamera.backgroundColor = Color.black;
                CameraView.RightCameraCamera.enabled = true;
            }
        }
        protected void SetVRCameraCullingMaskToNormal()
        {
            //set main camera's culling mask (unVisible layer is invisible, and other layers are all visible)
            CameraView.MainCameraCamera.cullingMask = ~(1 << 9);

            int mask = LayerMask.NameToLayer("UnVisibleLayer");
            if (mask != -1)
            {
                CameraView.MainCameraCamera.cullingMask &= ~(1 << mask);
            }

            mask = LayerMask.NameToLayer("TheaterUnVisible");
            if (mask != -1)
            {
                CameraView.MainCameraCamera.cullingMask &= ~(1 << mask);
            }

			if (CameraView.RightCameraCamera != null)
			{
				// The right camera starts from layer 8 excluded instead of layer 9, and then gets
				// the same two named layers removed.
				CameraView.RightCameraCamera.cullingMask = ~(1 << 8);
				mask = LayerMask.NameToLayer("UnVisibleLayer");
				if (mask != -1)
				{
					CameraView.RightCameraCamera.cullingMask &= ~(1 << mask);
				}
				mask = LayerMask.NameToLayer("TheaterUnVisible");
				if (mask != -1)
				{
					CameraView.RightCameraCamera.cullingMask &= ~(1 << mask);
				}
			}

			// UniformVR receives the main camera's final mask.
			VRBase<UniformVR>.Inst.OnVRCameraCullingMaskReady(CameraView.MainCameraCamera.cullingMask);
		}

		protected virtual void PostCreate()
        {
			// Outside the editor, both cameras render no layers here. In the editor, the mask
			// depends on whether startup is still running. On a device, only OnStartUpProgressOver
			// later sets the normal mask.
			if (!PlatformManager.CheckIfEditor())
            {
                CameraView.MainCameraCamera.cullingMask = 0;

                if (CameraView.RightCameraCamera != null)
                {
                    CameraView.RightCameraCamera.cullingMask = 0;
                }
            }
			else if (!Entry.Instance.InStartUpProgress)
			{
				SetVRCameraCullingMaskToNormal();
			}
			else
			{
				// The same single startup layer that SetUpCamera applies.
				CameraView.MainCameraCamera.cullingMask = 1 << LayerMask.NameToLayer("StartUpContent-single");
				if (CameraView.RightCameraCamera != null)
				{
					CameraView.RightCameraCamera.cullingMask = 1 << LayerMask.NameToLayer("StartUpContent-single");
				}
			}

			if (OnInitializeComplete != null)
			{
				OnInitializeComplete();
			} 
        }

		/// <summary>
		/// Handles StartUpProgressDone. It relies on InitializeMainCamera having added VRInput and
		/// VREyeRaycaster, and it sets the normal masks whichever branch PostCreate took.
		/// </summary>
		private void OnStartUpProgressOver(object param)
		{
			VRInput vrInput = CameraView.MainCamera.GetComponent<VRInput>();
			vrInput.enabled = true;

			VREyeRaycaster rayCaster = CameraView.MainCamera.GetComponent<VREyeRaycaster>();
			rayCaster.enabled = true;

			SetVRCameraCullingMaskToNormal();
			DordatorLog.LogInfo ("UNITY", "------> [Start Up]Set Camera Culling mask and enable VRINPUT and VREYERAYCASTER script ##");
		}

        public virtual Quaternion GetCameraRotation()
        {
			return CameraView.MainCameraTf.rotation;
        }

        public virtual Vector3 GetCameraPosition()
        {
			return CameraView.MainCameraTf.position;
        }

        public virtual void ResetCameraRotationPosition()
        {
            //do nothing
        }

		public virtual bool LockViewSupport(){
			return true;
		}

		protected virtual bool NeedStartDynamic(){
			return false;
		}

		public virtual void ApplicationQuit(){
			Quit ();
		}

        private void ShowUIReticle()
        {
            ShowUIReticle(true);
        }

        /// <summary>
        /// Toggles the GUIReticle object and the shared CameraReticle together, then broadcasts
        /// OnReticleShow with the same flag.
        /// </summary>
        private void ShowUIReticle(bool visible)
        {
			mCameraView.GuiReticle.SetActive(visible);
            
            if (visible)
            {
                ScriptManager.GetInstance().CameraReticle.Show();
            }
            else
            {
                ScriptManager.GetInstance().CameraReticle.Hide();
            }

			VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnReticleShow, visible);
        }

		public bool CheckInputCancel(){
			return true;
		}

        public virtual GameObject InstantiateController()
        {
			return null;
        }

        public virtual string GetControllerPrefabUrl()
        {
            return string.Empty;
        }

        /// <summary>
        /// A repeating timer that fires every 3000 ms.
        /// </summary>
        public class MyTimer : TimerService.Timer
        {
            public MyTimer(Action onTimer) : base(onTimer){}

            public override bool IsRepeated(){ return true; }
            protected override int GetDelayedTimeMs(){ return 3000;}
        }

        /// <summary>
        /// Cached lazily by the two accessors below. While no raycaster is found, each call repeats
        /// the GetComponent lookup.
        /// </summary>
        VREyeRaycaster m_rayCaster;

        /// <summary>
        /// Returns 0 when the main camera has no VREyeRaycaster.
        /// </summary>
        public int CurInteractiveItemCount()
        {
            if( m_rayCaster==null )
            {
                m_rayCaster = CameraView.MainCamera.GetComponent<VREyeRaycaster>();
            }

            if( m_rayCaster!=null )
            {
                return m_rayCaster.CurrentInteractibleCount;
            }

            return 0;
        }

        /// <summary>
        /// Returns null when no raycaster is present, so callers must check for null.
        /// </summary>
        public List<VRInteractiveItem> CurInteractibleList()
        {
            if( m_rayCaster==null )
            {
                m_rayCaster = CameraView.MainCamera.GetComponent<VREyeRaycaster>();
            }

            if( m_rayCaster!=null )
            {
                return m_rayCaster.CurInteractibleList;
            }

            return null;
        }
    }
}
