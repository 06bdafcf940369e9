/*
 * Drives the render planes for panoramic video: a pair of full-sphere left/right renderers, a pair
 * of FOV renderers whose meshes are built for 180°, wide-angle or live field-of-view playback, and
 * two black-screen overlays. Reset clears every mode flag back to the 360 state. It then asks the
 * callback provider about each mode in a fixed order: wide angle, live 150, 180, live FOV. The
 * first mode that applies turns on the FOV renderers and picks their mesh. Those flags and
 * mLiveFOV then decide which material and transform the Get*Plane* overrides hand out. Static or
 * dynamic backgrounds go onto the sphere materials, sometimes later through message-service
 * callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValleTra;
using DG.Tweening;
using System.Linq;

namespace brariVio
{

    /// <summary>
    /// mVideoPlaneCallback is cast with as to both nested interfaces and used without a null check,
    /// so the callback object is expected to implement both.
    /// </summary>
    public class PanoramaVideoPlaneHandler : DordatorVideoPlaneBaseHandler
    {
        /// <summary>
        /// Answers which panorama mode and angles apply; it is queried on each Reset and type
        /// update rather than cached.
        /// </summary>
        public interface IPanoramaPlaneDataProvider : IVideoPlaneDataProvider
        {
            DordatorPlayType GetDordatorPlayType();

            VideoRenderType GetVideoPanoramaType();

			float[] GetWideAngle ();

            string GetLiveFOV();

			bool IsLive150();

            PlayCategory GetPlayCategory();
        }

        /// <summary>
        /// Supplies the background scene ids and the dynamic-effect state that
        /// SetStaticDynamicScene uses to choose the sphere background.
        /// </summary>
        public interface IPanoramaVideoDataProvider
        {
			string GetStaticBgId();

			string GetDynamicBgId();

			void UpdateRenderer();

			bool IsDynamicEffectLoaded();
        }

		protected Renderer mBlackScreenRenderer;
		protected Renderer mBlackScreen180Renderer;
		protected GameObject m180PanoramaMask;
		protected GameObject m180PanoramaLOGO;

        /// <summary>
        /// Non-empty while a live field of view owns the FOV renderers; the Get*Plane* overrides
        /// and UpdatePanoramaType treat any non-empty value as that mode.
        /// </summary>
        private string mLiveFOV = string.Empty;
		/// <summary>
		/// Key of the mesh last put on the FOV MeshFilters, either an AxB angle key or
		/// HALF_SPHERE_KEY; it lets SetMeshByFOV skip reassigning the same mesh.
		/// </summary>
		private string mLastLiveFOV = string.Empty;

		private Renderer mLeftFOVVideoRenderer;
		private Material mLeftFOVVideoMaterial;
		private Transform mLeftFOVTrs;
		private Renderer mRightFOVVideoRenderer;
		private Material mRightFOVVideoMaterial;
		private Transform mRightFOVTrs;

		/// <summary>
		/// Sphere radius used by both mesh generators; every generated vertex lies at this distance
		/// from the origin.
		/// </summary>
		private double mRadius = 1.0f;

		/// <summary>
		/// Caches generated meshes by key for the handler's lifetime, so each angle pair, and the
		/// half sphere, is built at most once.
		/// </summary>
		private Dictionary<string, Mesh> mLiveFOVMeshDic = new Dictionary<string, Mesh> ();

		// 180全景使用的半球面网格
		private const string HALF_SPHERE_KEY = "half_sphere";
 
		// 180°全景相关参数
		private const int mStepCount = 60; // 计算半球面上顶点经纬度的步骤数，纬度,180*PI/N
		private const int mSliceCount = 120; // 切片数，用于画圆（纬度)
		private const double mPhiGran = 0.05235987755982988; // 纬度步长,(180/60)*PI/180
		private const double mThetaGran = 0.05235987755982988; // 经度步长

		// 曲面矩形网格的格数
		private const int VERTICAL_SQUARES = 28;
		private const int HORIZONTAL_SQUARES = 60;

	    /// <summary>
	    /// Taken from the left FOV material during init and put back onto the sphere materials by
	    /// UpdateStaticBg.
	    /// </summary>
	    private Shader mDefaultShader;

	    /// <summary>
	    /// Reset's chain sets at most one of these three flags; any of them routes the Get*Plane*
	    /// calls to the FOV renderers.
	    /// </summary>
	    private bool mIsLive150;
	    private bool mIs180;
	    private bool mIsWideAngle;

        protected override  void OnAwake()
        {
            base.OnAwake();
        }

        /// <summary>
        /// Child objects are found by name, so the hierarchy must contain left, right, blackscreen,
        /// blackscreen180, panorama180mask, panorama180Logo, panoramaPlaneLeftFOV and
        /// panoramaPlaneRightFOV. Renderer.material gives per-renderer material instances, which
        /// are kept and edited directly.
        /// </summary>
        protected override  void OnInitPlaneTransforms()
        {
            m_planeRoot = this.gameObject;
            m_planeRootTrs = m_planeRoot.transform;
			m_leftRenderer     = m_planeRootTrs.Find( "left" ).GetComponent<Renderer> ();
			m_leftRenderTrs    = m_leftRenderer.transform;
			m_leftRenderGameObject = m_leftRenderTrs.gameObject;
			m_leftVideoPlaneMaterial = m_leftRenderer.material;
			m_rightRenderer     = m_planeRootTrs.Find( "right" ).GetComponent<Renderer> ();
			m_rightRenderTrs    = m_rightRenderer.transform;
			m_rightRenderGameObject = m_rightRenderTrs.gameObject;
			m_rightVideoPlaneMaterial = m_rightRenderer.material;
			mBlackScreenRenderer = m_planeRootTrs.Find("blackscreen").GetComponent<Renderer>();
            mBlackScreen180Renderer = m_planeRootTrs.Find("blackscreen180").GetComponent<Renderer>();
			m180PanoramaMask = m_planeRootTrs.Find ("panorama180mask").gameObject;
			m180PanoramaLOGO = m_planeRootTrs.Find ("panorama180Logo").gameObject;

            // Both black screens start on UnVisibleLayer with a black texture at brightness 1;
            // SetPanoTexture later moves one of them to the UI layer.
            if (mBlackScreenRenderer != null)
            {
                mBlackScreenRenderer.gameObject.SetLayerRecursively("UnVisibleLayer");

				mBlackScreenRenderer.material.mainTexture = Texture2D.blackTexture;
	            mBlackScreenRenderer.material.SetFloat("_Brightness", 1);
            }
            if (mBlackScreen180Renderer != null)
            {
                mBlackScreen180Renderer.gameObject.SetLayerRecursively("UnVisibleLayer");

				mBlackScreen180Renderer.material.mainTexture = Texture2D.blackTexture;
	            mBlackScreen180Renderer.material.SetFloat("_Brightness", 1);
            }

			// 180扁平视角平面
			mLeftFOVVideoRenderer     = m_planeRootTrs.Find( "panoramaPlaneLeftFOV" ).GetComponent<Renderer> ();
			// The FOV renderers start disabled with black textures; only a mode chosen in Reset
			// turns them on.
			mLeftFOVTrs    = mLeftFOVVideoRenderer.transform;
			mLeftFOVVideoMaterial = mLeftFOVVideoRenderer.material;
			mLeftFOVVideoRenderer.enabled = false;
			mLeftFOVVideoMaterial.mainTexture = Texture2D.blackTexture;
			mRightFOVVideoRenderer     = m_planeRootTrs.Find( "panoramaPlaneRightFOV" ).GetComponent<Renderer> ();
			mRightFOVTrs    = mRightFOVVideoRenderer.transform;
			mRightFOVVideoMaterial = mRightFOVVideoRenderer.material;
			mRightFOVVideoMaterial.mainTexture = Texture2D.blackTexture;
			mRightFOVVideoRenderer.enabled = false;
            mDefaultShader = mLeftFOVVideoRenderer.material.shader;

			// Must run after the FOV materials are fetched above, because InitVideoMaterials adds
			// them to m_Materials.
			InitVideoMaterials ();
		}

		public override void InitVideoMaterials()
		{
			base.InitVideoMaterials ();
			m_Materials.Add (mRightFOVVideoMaterial);
			m_Materials.Add (mLeftFOVVideoMaterial);
		}

		#region Provide Materials

		private void ResetToBlack(Material mat)
		{
			if (mat == null) return;
			mat.mainTexture = Texture2D.blackTexture;
		}

		/// <summary>
		/// Any of the 180, live 150 or wide-angle flags, or a non-empty mLiveFOV, selects the FOV
		/// material; otherwise the full-sphere material is returned. The other three getters use
		/// the same test.
		/// </summary>
		public override Material GetLeftVideoPlaneMaterial()
		{
			if (mIs180 || mIsLive150 || mIsWideAngle) return mLeftFOVVideoMaterial;

			if (!string.IsNullOrEmpty(mLiveFOV)) return mLeftFOVVideoMaterial;

			return m_leftVideoPlaneMaterial;
		}

		public override Material GetRightVideoPlaneMaterial()
		{
			if (mIs180 || mIsLive150 || mIsWideAngle) return mRightFOVVideoMaterial;

			if (!string.IsNullOrEmpty(mLiveFOV)) return mRightFOVVideoMaterial;

			return m_rightVideoPlaneMaterial;
		}

		public override Transform GetLeftPlaneTransform()
		{
			if (mIs180 || mIsLive150 || mIsWideAngle) return mLeftFOVTrs;

			if (!string.IsNullOrEmpty(mLiveFOV)) return mLeftFOVTrs;

			return m_leftRenderTrs;
		}

		public override Transform GetRightPlaneTransform()
		{
			if (mIs180 || mIsLive150 || mIsWideAngle) return mRightFOVTrs;

			if (!string.IsNullOrEmpty(mLiveFOV)) return mRightFOVTrs;

			return m_rightRenderTrs;
		}

#endregion

#region IVideoPlaneBaseHandler Implementation


		/// <summary>
		/// With show set, the sphere and FOV objects go to the Left and Right layers; otherwise
		/// they go to the hidden layer. The black screens are hidden in both cases, so a call here
		/// undoes a black screen that SetPanoTexture moved to UI.
		/// </summary>
		public override void UpdateRenderPlaneLayer(bool show)
		{
			string HIDDEN_LAYER = "UnVisibleLayer";
			string leftLayer = "Left";
			string rightLayer = "Right";

			if( m_leftRenderTrs != null)
			{
				string layer = show ? leftLayer : HIDDEN_LAYER;
				m_leftRenderTrs.gameObject.SetLayerRecursively( layer );
			}

			if( m_rightRenderTrs != null)
			{
				string layer = show ? rightLayer : HIDDEN_LAYER;
				m_rightRenderTrs.gameObject.SetLayerRecursively( layer );
			}

			if (mLeftFOVVideoRenderer != null)
			{
				string layer = show ? leftLayer : HIDDEN_LAYER;
				mLeftFOVVideoRenderer.gameObject.SetLayerRecursively(layer);
			}

			if (mRightFOVVideoRenderer != null)
			{
				string layer = show ? rightLayer : HIDDEN_LAYER;
				mRightFOVVideoRenderer.gameObject.SetLayerRecursively(layer);
			}

			if (mBlackScreenRenderer != null)
			{
                string layer = HIDDEN_LAYER;
				mBlackScreenRenderer.gameObject.SetLayerRecursively(layer);
			}

            if (mBlackScreen180Renderer != null)
            {
                string layer = HIDDEN_LAYER;
                mBlackScreen180Renderer.gameObject.SetLayerRecursively(layer);
            }
		}

        /// <summary>
        /// Restores the defaults before any mode is chosen: black FOV and black-screen textures,
        /// sphere renderers on, and all flags and mLiveFOV cleared. This happens even when the
        /// callback is null, which leaves the plain 360 state.
        /// </summary>
        public override void Reset(object data)
        {
			DordatorLog.LogInfo (DebugPrefix.s_videoPlaneHandler, "Reset() PanoramaVideoPlaneHandler");
            ResetToBlack(mRightFOVVideoMaterial);
            ResetToBlack(mLeftFOVVideoMaterial);

			if( mBlackScreenRenderer != null )
			{
				mBlackScreenRenderer.material.mainTexture = Texture2D.blackTexture;
                mBlackScreenRenderer.material.SetFloat("_Brightness", 1);
			}
            if (mBlackScreen180Renderer != null)
            {
                mBlackScreen180Renderer.material.mainTexture = Texture2D.blackTexture;
                mBlackScreen180Renderer.material.SetFloat("_Brightness", 1); 
            }

            // The negative x mirrors the plane root along x, and all three axes scale by 42.
            m_planeRootTrs.localScale = new Vector3( -42.0f, 42.0f, 42.0f);
            m_leftRenderer.enabled = true;
            m_rightRenderer.enabled = true;
            m_rightRenderGameObject.SetActive(true);
            m_leftRenderGameObject.SetActive(true);
            mIs180 = false;
            mIsWideAngle = false;
            mIsLive150 = false;
            mLiveFOV = string.Empty;
            mLeftFOVVideoRenderer.enabled = false;
            mRightFOVVideoRenderer.enabled = false;

            if (mVideoPlaneCallback == null)
            {
                DordatorLog.LogWarning(DebugPrefix.s_videoPlaneHandler, "PanoramaVideoPlaneHandler VideoPlaneCallBack is null");
                return;
            }

			// Always passes Panorama360, so Reset360 clears state and hides the mask and logo
			// whatever the actual type is.
			UpdatePanoramaType (VideoRenderType.Panorama360);

			// Order matters: each Reset* returns true when its mode applies and the remaining ones
			// are skipped. So wide angle wins over live 150, live 150 over 180, and 180 over a
			// live FOV. Each call that runs also rewrites its own flag from the provider.
			if( ResetWideAngle () )
			{
			}
			else if (ResetLive150())
			{
			}
			else if (Reset180 ())
			{
			}
			else if(ResetLiveFOV())
			{
			}
        }

        /// <summary>
        /// Unlike Reset, this leaves the sphere renderers' enabled state and the plane scale
        /// unchanged.
        /// </summary>
        private void Reset360()
        {
	        mIs180 = false;
	        mIsWideAngle = false;
	        mIsLive150 = false;
	        mLeftFOVVideoMaterial.mainTexture = Texture2D.blackTexture;
	        mRightFOVVideoMaterial.mainTexture = Texture2D.blackTexture;
			mLiveFOV = string.Empty;
			mLeftFOVVideoRenderer.enabled = false;
			mRightFOVVideoRenderer.enabled = false;

			m180PanoramaMask.SetActive(false);
			m180PanoramaLOGO.SetActive(false);

			DordatorLog.LogInfo (DebugPrefix.s_videoPlaneHandler, "OnPreparedForSelectRenderPlane Reset360()");
        }

		/// <summary>
		/// Reapplies the provider's current type; a non-empty mLiveFOV makes UpdatePanoramaType
		/// return early for every type except Panorama360.
		/// </summary>
		public void RefreshPanoramaVideoRender()
		{
			VideoRenderType panoramaType = (mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetVideoPanoramaType();
			UpdatePanoramaType(panoramaType);
		}

		/// <summary>
		/// The provider's two angles, horizontal then vertical, pick the FOV mesh; if either is
		/// zero or negative, the mesh already on the FOV renderers is kept. The sphere gets a black
		/// background with the logo before the scene lookup.
		/// </summary>
		private bool ResetWideAngle()
		{
			mIsWideAngle = (mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetVideoPanoramaType() == VideoRenderType.WideAngle;
			if (mIsWideAngle)
			{
				float[] angle = (mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetWideAngle();
				mLeftFOVVideoRenderer.enabled = true;
				mRightFOVVideoRenderer.enabled = true;
				if(!(angle[0] <= 0 || angle[1] <= 0))
				{
					SetMeshByFOV(angle[0], angle[1]);
				}

				UpdateStaticBg(Texture2D.blackTexture, true);

				SetStaticDynamicScene();
				
				DordatorLog.LogInfo (DebugPrefix.s_videoPlaneHandler, "PanoramaVideoPlaneHandler ResetWideAngle()");
			}

			return mIsWideAngle;
		}

        /// <summary>
        /// Only live play can have a field of view; VOD and other play types always get an empty
        /// string.
        /// </summary>
        private string GetLiveFOV()
        {
            string fov = string.Empty;
            if ((mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetDordatorPlayType() == DordatorPlayType.Live)
            {
                fov = (mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetLiveFOV();
				// 周年庆151动态模型处理
				if (string.IsNullOrEmpty (fov) && !string.IsNullOrEmpty((mVideoPlaneCallback as IPanoramaVideoDataProvider).GetStaticBgId ())) 
				{
					fov = "180";
				}
            }
                
            return fov;
        }

        /// <summary>
        /// Example: a live FOV of "120" builds or reuses the "120x84" mesh, since the vertical
        /// angle is fixed at 84. float.Parse throws if the provider returns a non-numeric value.
        /// </summary>
        private bool ResetLiveFOV()
        {
			mLiveFOV = GetLiveFOV();
			bool enableRenderer = !string.IsNullOrEmpty (mLiveFOV);
			mLeftFOVVideoRenderer.enabled = enableRenderer;
			mRightFOVVideoRenderer.enabled = enableRenderer;

			DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "ResetLiveFOV() LiveFov=" + enableRenderer);
			if (!enableRenderer)
			{
                UpdateStaticBg(Texture2D.blackTexture, false);
				return false;
			}

            SetMeshByFOV(float.Parse(mLiveFOV), 84);
			// Only the exact string "180" shows the mask; this includes the value GetLiveFOV
			// substitutes when a static background id exists.
			if("180".Equals(mLiveFOV))
			{
				m180PanoramaMask.SetActive (true);
				m180PanoramaMask.GetComponent<MeshRenderer> ().enabled = true;
			}

            SetStaticDynamicScene();
			return true;
        }


		/// <summary>
		/// Clears the sphere materials to black and puts the cached half-sphere mesh on the FOV
		/// renderers, while the sphere renderers stay enabled. isLitchi180 forces this mode
		/// whatever the provider reports; Reset calls it without the argument.
		/// </summary>
		private bool Reset180(bool isLitchi180 = false)
		{
			mIs180 = (mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetVideoPanoramaType () == VideoRenderType.Panorama180 || isLitchi180;
			if (mIs180)
			{
				DordatorLog.LogInfo("UNITY", string.Format("{0} Reset180() mIs180={1}", DebugPrefix.s_videoPlaneHandler, mIs180));
				m_leftVideoPlaneMaterial.mainTexture = Texture2D.blackTexture;
				m_rightVideoPlaneMaterial.mainTexture = Texture2D.blackTexture;
				SetHalfSphereMesh();
				mLeftFOVVideoRenderer.enabled = true;
				mRightFOVVideoRenderer.enabled = true;
				SetStaticDynamicScene();
			}

			return mIs180;
		}

	    /// <summary>
	    /// Disables the sphere renderers when live 150 is on and re-enables them otherwise. The
	    /// mode uses a 160x84 mesh and sets mLiveFOV to "160", so the live-FOV checks elsewhere
	    /// also treat it as active.
	    /// </summary>
	    private bool ResetLive150()
	    {
		    mIsLive150 = (mVideoPlaneCallback as IPanoramaPlaneDataProvider).IsLive150();
		    m_leftRenderer.enabled = !mIsLive150;
		    m_rightRenderer.enabled = !mIsLive150;
		    if (mIsLive150)
		    {
			    mLiveFOV = "160";
			    SetMeshByFOV(160, 84);
			    mLeftFOVVideoRenderer.enabled = true;
			    mRightFOVVideoRenderer.enabled = true;
			    DordatorLog.LogInfo("UNITY", string.Format("{0} ResetLive150() mIsLive150={1}", DebugPrefix.s_videoPlaneHandler, mIsLive150));
		    }
		    return mIsLive150;
	    }

		public void UpdatePanoramaType()
		{
			UpdatePanoramaType(( mVideoPlaneCallback as IPanoramaPlaneDataProvider ).GetVideoPanoramaType());
		}

		/// <summary>
		/// Panorama360 resets to the sphere, and while mLiveFOV is set every other type changes
		/// nothing. WideAngle changes nothing here either. Panorama180 runs Reset180 and shows the
		/// mask; any other type hides the mask and logo.
		/// </summary>
		public void UpdatePanoramaType(VideoRenderType videoType)
		{
			DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "UpdatePanoramaType : " + videoType + ", " + mLiveFOV);
            if (videoType == VideoRenderType.Panorama360)
			{
				Reset360 ();
			}
			else if (!string.IsNullOrEmpty (mLiveFOV))
			{
				return;
			}
			else if (videoType == VideoRenderType.WideAngle)
			{
			}
			else if (videoType == VideoRenderType.Panorama180)
			{
				Reset180 ();
				m180PanoramaMask.SetActive (true);
				m180PanoramaMask.GetComponent<MeshRenderer> ().enabled = true;
			}
			else
			{
				m180PanoramaMask.SetActive (false);
				m180PanoramaLOGO.SetActive (false);
			}
		}

		/// <summary>
		/// The half sphere always comes from GenerateMeshByFOV with "180", not from MeshGenerator.
		/// </summary>
		private void SetHalfSphereMesh()
		{
			Mesh mesh = null;
			if (mLiveFOVMeshDic.ContainsKey(HALF_SPHERE_KEY ))
			{
				mesh = mLiveFOVMeshDic [HALF_SPHERE_KEY];
			}
			else
			{
				GenerateMeshByFOV ("180", out mesh);
				mLiveFOVMeshDic.Add (HALF_SPHERE_KEY, mesh);
			}

			// Setting the last key here makes a following SetMeshByFOV see a different key and
			// reassign its mesh instead of returning early.
			mLastLiveFOV = HALF_SPHERE_KEY;

			mLeftFOVVideoRenderer.GetComponent<MeshFilter> ().mesh = mesh;
			mRightFOVVideoRenderer.GetComponent<MeshFilter> ().mesh = mesh;
		}

		private void SetMeshByFOV(float viewAngleX, float viewAngleY)
		{
			// Example: 160 and 84 give the key "160x84".
			string viewAngle = viewAngleX.ToString() + "x" + viewAngleY.ToString();
			// Returns early when this angle pair is already applied, on the assumption that both
			// MeshFilters still hold that mesh.
			if (viewAngle.Equals (mLastLiveFOV))
				return;

			Mesh mesh = null;
			if (mLiveFOVMeshDic.ContainsKey (viewAngle))
			{
				mesh = mLiveFOVMeshDic [viewAngle];
			}
			else
			{
				Mesh meshNew = null;
				meshNew = MeshGenerator.generate (viewAngleX, viewAngleY, 1f);
				mLiveFOVMeshDic.Add (viewAngle, meshNew);
				mesh = meshNew;
			}
				
			mLastLiveFOV = viewAngle;

			// Both FOV renderers share the one cached Mesh instance.
			mLeftFOVVideoRenderer.GetComponent<MeshFilter> ().mesh = mesh;
			mRightFOVVideoRenderer.GetComponent<MeshFilter> ().mesh = mesh;
		}

    	/// <summary>
    	/// Only the Live and Vod play types get a background. A dynamic background id takes
    	/// priority over a static one. If its effect is already loaded, OnDynamicEffectLoaded runs
    	/// at once; otherwise the sphere shows black with the logo until the loaded message
    	/// arrives.
    	/// </summary>
    	private void SetStaticDynamicScene()
    	{
			if ((mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetDordatorPlayType() == DordatorPlayType.Live
				|| (mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetDordatorPlayType() == DordatorPlayType.Vod)
			{
	    		string dynamicBgId = (mVideoPlaneCallback as IPanoramaVideoDataProvider).GetDynamicBgId();
	    		string staticBgId = (mVideoPlaneCallback as IPanoramaVideoDataProvider).GetStaticBgId();
				DordatorLog.LogInfo("UNITY", string.Format("{0} SetStaticDynamicScene dynamicBgId={1}, staticBgId={2}", DebugPrefix.s_videoPlaneHandler, dynamicBgId, staticBgId));
	    		if(!string.IsNullOrEmpty(dynamicBgId))
	    		{
	    			if ((mVideoPlaneCallback as IPanoramaVideoDataProvider).IsDynamicEffectLoaded())
	    			{
	    				OnDynamicEffectLoaded(null);
	    			}
	    			else
	    			{
	    				UpdateStaticBg(Texture2D.blackTexture, true);
	    				VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKeyOnDynamicEffectLoaded, OnDynamicEffectLoaded);
	    			}
	    		}
				else if (!string.IsNullOrEmpty (staticBgId))
				{
                    UpdateStaticBg(Texture2D.blackTexture, true);
                    Texture2D staticBgTexture = null;
					// The static texture is applied at once if MovieHallMgr already has it; the
					// download receiver is registered either way. The logo stays shown until a
					// texture is applied.
					if (ScriptManager.GetInstance ().MovieHallMgr.GetTextureByID (staticBgId, out staticBgTexture) && staticBgTexture != null)
					{
                        UpdateStaticBg(staticBgTexture, false);
					}
					VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnMovieHallTexDownloaded, MovieHallTexLoaded);
					VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnMovieHallTexDownloaded, MovieHallTexLoaded);
				}
			}
    	}

		/// <summary>
		/// Removes itself first, so it handles only the first download message after registration.
		/// The background id is read again at that moment, not taken from the call that registered
		/// it.
		/// </summary>
		private void MovieHallTexLoaded(object param)
		{
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnMovieHallTexDownloaded, MovieHallTexLoaded);
			string staticBgId = (mVideoPlaneCallback as IPanoramaVideoDataProvider).GetStaticBgId();
			DordatorLog.LogInfo("UNITY", "MovieHallTexLoaded() staticBgId=" + staticBgId);
			if (!string.IsNullOrEmpty (staticBgId))
			{
				Texture2D staticBgTexture = null;
				if (ScriptManager.GetInstance ().MovieHallMgr.GetTextureByID (staticBgId, out staticBgTexture) && staticBgTexture != null)
				{
					UpdateStaticBg(staticBgTexture, false);
				}
			}
		}

    	/// <summary>
    	/// Ignores its argument; it blacks out the sphere materials, hides the logo and disables
    	/// both sphere renderers.
    	/// </summary>
    	private void OnDynamicEffectLoaded(object param)
    	{
            UpdateStaticBg(Texture2D.blackTexture, false);
			m_leftRenderer.enabled = false;
			m_rightRenderer.enabled = false;
    	}

        /// <summary>
        /// Writes to the sphere materials, not the FOV ones, and restores mDefaultShader before
        /// setting the texture.
        /// </summary>
        private void UpdateStaticBg( Texture staticBgTexture, bool isShowLogo )
        {
			DordatorLog.LogInfo("UNITY", string.Format("{0} staticBgTexture={1}, isShowLogo={2}", DebugPrefix.s_videoPlaneHandler, staticBgTexture, isShowLogo));
            
            m_leftVideoPlaneMaterial.shader = mDefaultShader;
			m_leftVideoPlaneMaterial.mainTexture = staticBgTexture;
            m_rightVideoPlaneMaterial.shader = mDefaultShader;
			m_rightVideoPlaneMaterial.mainTexture = staticBgTexture;
			m180PanoramaLOGO.SetActive(isShowLogo);
			m180PanoramaLOGO.GetComponent<MeshRenderer>().enabled = isShowLogo;
        }


		/// <summary>
		/// Picks the 180 black screen when the provider's type is Panorama180 and the regular one
		/// otherwise, then moves it to the UI layer at half brightness. A null texture keeps
		/// whatever texture the screen already has; Reset returns both screens to black at
		/// brightness 1.
		/// </summary>
		public void SetPanoTexture(Texture texture)
		{
			if((mVideoPlaneCallback as IPanoramaPlaneDataProvider).GetVideoPanoramaType() == VideoRenderType.Panorama180)
			{
				if( mBlackScreen180Renderer != null )
				{
					mBlackScreen180Renderer.gameObject.SetLayerRecursively("UI");

					if (texture != null)
					{
						mBlackScreen180Renderer.material.mainTexture = texture;
					}

					mBlackScreen180Renderer.material.SetFloat("_Brightness", 0.5f);
				}
			}
			else
			{
				if( mBlackScreenRenderer != null )
				{
					mBlackScreenRenderer.gameObject.SetLayerRecursively("UI");

					if (texture != null)
					{
						mBlackScreenRenderer.material.mainTexture = texture;
					}

					mBlackScreenRenderer.material.SetFloat("_Brightness", 0.5f);
				}
			}

		}
		#endregion

		#region 生成剪裁过的球体mesh方法
		/// <summary>
		/// Builds a UV sphere cut to a horizontal angle. It has a north pole vertex, 59 rings at 3°
		/// polar steps from 3° to 177°, 61 columns per ring, and a south pole vertex. That is 1 +
		/// 59 × 61 + 1 = 3601 vertices.
		/// </summary>
		private void GenerateMeshByFOV(string liveFOV, out Mesh mesh)
		{
			mesh = new Mesh();
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> triangles = new List<int>();
			Vector3 tmpVertice = new Vector3((float)mRadius * 0, (float)mRadius * 1, (float)mRadius * 0);
			vertices.Add(tmpVertice);

			Vector2 tmpUv = new Vector2(0.0f, 0.0f);
			uvs.Add(tmpUv);
			// 单个半球面的角度
			double FOVY = Convert.ToDouble(liveFOV) / 180 * Math.PI;     // 视域角度范围，弧度（也就是180度）
			// Columns start at -FOVY/2, which is -90° for "180"; 61 columns 3° apart then end at
			// +90°. The column step is mThetaGran and is not derived from FOVY.
			double FOVYHalf = -FOVY / 2;
			double FOVYEnd = -FOVYHalf;
			int offset = 0;
			for (int phi = 1; phi < mStepCount; phi++) // 往下穿点，最终生成一个半球面
			{
				double cirPhi = mPhiGran * phi;

				for (double theta = 0; theta <= mStepCount; theta++) // 同心圆的圆一度度加角度上去，最终成为一个圆
				{
					//截取半球面的一部分

					double cirTheta = (FOVYHalf + theta * mThetaGran);

					Vector3 v;
					v.x = (float)(mRadius * Math.Sin(cirPhi) * Math.Sin(cirTheta));
					v.y = (float)(mRadius * Math.Cos(cirPhi));
					v.z = (float)(mRadius * Math.Sin(cirPhi) * Math.Cos(cirTheta));

					// offset ends up as the first ring's column count, 61, and serves as the ring
					// stride in the index math below.
					if (phi == 1)
						offset++;

					vertices.Add(v);

					// u maps the column angle across FOVY, so for "180" -90° gives 0 and +90°
					// gives 1. v is the polar angle over π, so 3° gives 1/60.
					double temp1_Fovy = (cirTheta / FOVY + 0.5);
					double temp2_Fovx = cirPhi / Math.PI;
					Vector2 uv = new Vector2((float)temp1_Fovy, (float)temp2_Fovx);
					uvs.Add(uv);
				}
			}

			tmpVertice.x = 0;
			tmpVertice.y = (float)-mRadius * 1;
			tmpVertice.z = (float)mRadius * 0;

			vertices.Add(tmpVertice);

			tmpUv.x = 0.0f;
			tmpUv.y = 1.0f;
			uvs.Add(tmpUv);
			// construction triangle index 
			for( int i = 1; i < offset; i++ )
			{
				// Top fan: the north pole, index 0, joins each adjacent pair on the first ring,
				// indices 1 to 61.
				int triangle_index = 0;
				triangles.Add(triangle_index);
				triangles.Add(i + 1);
				triangles.Add(i);


			}
			// 58 bands join the 59 rings. Each cell between ring r and ring r+1 becomes two
			// triangles, with vertex index 1 + offset × ring + column.
			for (int circleIntervalCount = 0; circleIntervalCount < mStepCount - 2; circleIntervalCount++)
			{
				for (int interval = 0; interval < offset - 1; interval++)
				{
					int vertexIndex0 = 1 + offset * circleIntervalCount + interval;
					int vertexIndex1 = 1 + offset * circleIntervalCount + interval + 1;
					int vertexIndex2 = 1 + offset * (circleIntervalCount + 1) + interval;
					int vertexIndex3 = 1 + offset * (circleIntervalCount + 1) + interval + 1;

					triangles.Add(vertexIndex0);
					triangles.Add(vertexIndex1);
					triangles.Add(vertexIndex2);

					triangles.Add(vertexIndex2);
					triangles.Add(vertexIndex1);
					triangles.Add(vertexIndex3);
				}
			}
			// vertexCount is the index of the last ring's first vertex: 3601 − 1 − 61 = 3539,
			// which equals 1 + 58 × 61. The bottom fan joins the south pole, index 3600, to that
			// ring.
			int vCount = vertices.Count;
			int vertexCount = vCount - 1 - offset;
			for (int tmp_0 = 0; tmp_0 < offset - 1; tmp_0++)
			{
				triangles.Add(vCount - 1);
				triangles.Add(vertexCount + tmp_0);
				triangles.Add(vertexCount + tmp_0 + 1);
			}

			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.uv = uvs.ToArray();
		}

		/// <summary>
		/// Builds a grid patch of the sphere with 29 rows, 61 columns and no poles. A vertex index
		/// is 61 × row + column, and the 28 × 60 cells each make two triangles.
		/// </summary>
		private void GenerateRectMeshByFOV(string liveFOV, out Mesh mesh)
		{
			mesh = new Mesh();
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> triangles = new List<int>();

			double FOVY = Convert.ToDouble(liveFOV) / 180 * Math.PI;	// 视域角度范围，弧度
			double FOVYHalf = -FOVY / 2;
			double FOVYEnd = -FOVYHalf;

			for (int phi = 0; phi <= VERTICAL_SQUARES; phi++) // 往下穿点，最终生成一个半球面
			{
				// The polar angle runs from 16 × 3° = 48° to 44 × 3° = 132°, a band 42° either
				// side of the equator and 84° in all.
				double cirPhi = mPhiGran * (16 + phi);

				for (int theta = 0; theta <= HORIZONTAL_SQUARES; theta++) // 同心圆的圆一度度加角度上去，最终成为一个圆
				{
					//截取半球面的一部分

					double cirTheta = FOVYHalf + theta * FOVY / HORIZONTAL_SQUARES;

					// Unlike in GenerateMeshByFOV, the column step is FOVY / 60, so the columns
					// span exactly -FOVY/2 to +FOVY/2 for any liveFOV.
					float x = (float)(mRadius * Math.Sin(cirPhi) * Math.Sin(cirTheta));
					float y = (float)(mRadius * Math.Cos(cirPhi));
					float z = (float)(mRadius * Math.Sin(cirPhi) * Math.Cos(cirTheta));

					Vector3 v = new Vector3(x, y, z);


					vertices.Add(v);

					// u runs from 0 to 1 across the columns and v is the row over 28, so the
					// texture stretches over the whole patch.
					double temp1_Fovy = cirTheta / FOVY + 0.5;

					double temp2_Fovx = 1.0 * phi / VERTICAL_SQUARES;
					Vector2 uv = new Vector2((float)temp1_Fovy, (float)temp2_Fovx);
					uvs.Add(uv);
				}
			}

			for (int theta = 0; theta < VERTICAL_SQUARES; theta++)
			{
				for (int phi = 0; phi < HORIZONTAL_SQUARES; phi++)
				{
					int vertexIndex0 = (HORIZONTAL_SQUARES + 1) * theta + phi;
					int vertexIndex1 = (HORIZONTAL_SQUARES + 1) * theta + phi + 1;
					int vertexIndex2 = (HORIZONTAL_SQUARES + 1) * (theta + 1) + phi;
					int vertexIndex3 = (HORIZONTAL_SQUARES + 1) * (theta + 1) + phi + 1;

					triangles.Add(vertexIndex0);
					triangles.Add(vertexIndex1);
					triangles.Add(vertexIndex2);

					triangles.Add(vertexIndex2);
					triangles.Add(vertexIndex1);
					triangles.Add(vertexIndex3);
				}
			}

			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.uv = uvs.ToArray();
		}

		#endregion
	}
}
