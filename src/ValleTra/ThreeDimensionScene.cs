/*
 * Sets up the panoramic home scene at startup. Awake records this object as the static instance,
 * subscribes SetVisible to the OnShowHomeBox message, and loads the home sphere prefab and then
 * the ground prefab, which is handed to SandBoxManager. Once both exist, the sphere is parented
 * here and given a HomeBoxViewer. The default texture is then requested and applied to the
 * viewer's shared material before the sphere is shown. Visibility requests are ignored until that
 * texture is in place, and light switching acts only after initialization. TurnDark and
 * ResetHomeBoxColor tween the shared material's color away from and back to a saved color.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using ValleTra;
using ValleTra.ClientAsset;
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// 全景场景管理
    /// </summary>
    public class ThreeDimensionScene : MonoBehaviour
    {
        /// <summary>
        /// The active mode decides whether LightSwitch broadcasts; only eCinema does.
        /// </summary>
        public enum eCinemaMode
        {
            eCinema,
            eMovieHall, 
            eLanlario,
            ePanoramaGuide,
            UNKNOW,
        };
        static ThreeDimensionScene instance = null;
        private bool mIsInitialized = false;
        private HomeBoxViewer mViewer;
        DORDATORClientAssetBaseManager mResMgr;
        private GameObject mHomeBox;
        private float mInitialRotateAngle = 0.0f;
        private GameObject mSandBox;
        private eCinemaMode mCinemaMode = eCinemaMode.eCinema;
        private Texture2D mTexSphere = null;
        private bool bLoadedSphereTexture = false;
        private string logtag = "ThreeDimensionScene";
        private string strCurAssetBundleName = "";
        /// <summary>
        /// Reset in Awake and read in Initialize, so the recorded duration runs from Awake until
        /// the home box is set up.
        /// </summary>
        protected StatisticService.StatisticTimer mStatisticTimer = new StatisticService.StatisticTimer();
        private bool mLightStatus = true;
        private Color mOriginColor = Color.black;
        private Tweener _colorTween;

        public ThreeDimensionScene()
        {
        }

        void Awake()
        {
            instance = this;
            mResMgr = ScriptManager.GetInstance().ResMgr;
            mStatisticTimer.Reset();

            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnShowHomeBox, SetVisible);

            StartLoadPrefab();

            ScriptManager.GetInstance().ThreeDScene.LightSwitch(true);
        }

        public void InitInstance()
        {
            instance = this;
        }

        public static ThreeDimensionScene Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 开始热更新后，加载myhome和sandbox，shander主要来自homebox和sandbox
        /// </summary>
        void StartLoadPrefab()
        {
            DordatorLog.LogInfo(logtag, "StartLoadPrefab sandbox and homebox: Max Texture Size = " + SystemInfo.maxTextureSize);
            Entry.Instance.StartBootUpSubProgressLog(StartUpLOGO.StartUpProgress.LoadSandBox);
            // The ground prefab is requested only inside the home sphere's callback, so the two
            // loads run in order and LoadPrefabDone follows both.
            mResMgr.LoadPrefab(HomeBoxConfig.strHomeSphereFolder, HomeBoxConfig.strHomeSphereFolder, objs =>
            {
                GameObject prefab = objs as GameObject;
                mHomeBox = UnityEngine.Object.Instantiate(prefab, new Vector3(0,0,0), Quaternion.identity);
                DordatorLog.LogInfo(logtag, "StartLoadPrefab done homebox");

                mResMgr.LoadPrefab("yk_model", "DiMian", (objss) => 
                {
                    prefab = objss as GameObject;
                    mSandBox = UnityEngine.Object.Instantiate(prefab);
                    // The manager is stored on ScriptManager before the ground object is given to
                    // it and marked visible.
                    ScriptManager.GetInstance().sanBoxMgr = SandBoxManager.GetInstance;
                    ScriptManager.GetInstance().sanBoxMgr.SetSandBoxGameobj(mSandBox);
                    ScriptManager.GetInstance().sanBoxMgr.sandBoxVisible = true;
                    DordatorLog.LogInfo(logtag, "StartLoadPrefab done sandbox");
                    Entry.Instance.DoneBootUpSubProgress(StartUpLOGO.StartUpProgress.LoadSandBox);
                    LoadPrefabDone();
                });
            });
        }

        /// <summary>
        /// 加载prefab回调，加载成功后初始化并加载默认贴图
        /// </summary>
        void LoadPrefabDone()
        {
            // Without the home sphere nothing further runs, including the texture request and the
            // download-start message.
            if (mHomeBox != null)
            {
                Initialize();

                Entry.Instance.StartBootUpSubProgressLog(StartUpLOGO.StartUpProgress.LoadHomeBoxTexture);
                ScriptManager.GetInstance().CommonRsc.GetDefaultHomeBoxTexture(texture => 
                {
                    mTexSphere = texture;
                    LoadDefaultSphereTextureDone();
                    Entry.Instance.DoneBootUpSubProgress(StartUpLOGO.StartUpProgress.LoadHomeBoxTexture);
                });

                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnStartDownLoadResources, null);
            }
        }
        /// <summary>
        /// 初始化完成
        /// </summary>
        void Initialize()
        {
            Transform nodeTransform = mHomeBox.transform;
            nodeTransform.SetParent(transform);
            nodeTransform.rotation = Quaternion.Euler(new Vector3(0, mInitialRotateAngle, 0));
            // On an active object, AddComponent runs the viewer's Awake at once, so its shared
            // material is cached before the texture callback reads it.
            mViewer = mHomeBox.AddComponent<HomeBoxViewer>();

            VRServiceManager.GetStatisticService().RecordTechParams("Tech_Duration", CommonStatisticKeys.StatisticMainpageSceneload, mStatisticTimer.GetDuration().ToString(), string.Empty, string.Empty);
            mIsInitialized = true;
        }

        public void SetVisible(object param)
        {
            DordatorLog.LogInfo(logtag, "SetVisible:" + param);

            // Payloads that are not a bool are logged and otherwise ignored.
            if (param is bool)
            {
                SetVisible((bool)param);
            }
        }

        public void SetVisible(bool show)
        {
            // Requests that arrive before the texture is applied are dropped, not queued;
            // LoadDefaultSphereTextureDone shows the sphere itself.
            if (bLoadedSphereTexture == false)
            {
                return;
            }

            if (mViewer != null)
            {
                if (mViewer.MainHomeBox != null)
                {
                    mViewer.SetVisible(show);
                }
            }
        }

        public void LoadDefaultSphereTextureDone()
        {
            if (mTexSphere != null && mViewer != null)
            {
                if (mViewer.sharedMaterial != null)
                {
                    mViewer.sharedMaterial.mainTexture = mTexSphere;
                    mViewer.sharedMaterial.SetColor("_Color", Color.white);
                }
                else
                {
                    DordatorLog.LogError(logtag, "LoadDefaultSphereTextureDone get homebox viewer shared material error");
                }

                // The flag is set even if the material was missing, so later visibility requests
                // still get through.
                bLoadedSphereTexture = true;
                SetVisible(true);
            }
            else
            {
                DordatorLog.LogError(logtag, String.Format("LoadDefaultSphereTextureDone failed mTexSphere=null:{0},mViewer=null:{1}",mTexSphere==null,mViewer==null));
            }
        }

        public void LightSwitch(bool lightOn)
        {
            DordatorLog.LogInfo(logtag, String.Format("LightSwitch lighton={0},hasinit={1}",lightOn,mIsInitialized));
            // Calls made before Initialize return without storing the requested state.
            if(mIsInitialized == false)
            {
                return;
            }
            mLightStatus = lightOn;
            if(mCinemaMode == eCinemaMode.eCinema)
            {
                string keyName = mLightStatus ? MessageServiceKeys.LightOn:MessageServiceKeys.LightOff;
                VRServiceManager.GetMessageService().SendMessage(keyName, null);
            }
        }

        public void TurnDark(Color color, float duration = 0.5f) {
            // The color is captured on every call, so a second TurnDark before a reset saves the
            // already darkened color as the one to return to.
            mOriginColor = mViewer.sharedMaterial.color;
            _colorTween = mViewer.sharedMaterial.DOColor(color, duration);
        }

        public void ResetHomeBoxColor(float duration = 0.5f, bool immediately = false) {
            if (_colorTween != null) {
                // Killing the running darken tween first keeps it from fighting the restore.
                _colorTween.Kill();
            }
            if (immediately) {
                // Material.color uses the same _Color property, so this puts the saved value back
                // directly.
                mViewer.sharedMaterial.SetColor("_Color", mOriginColor);
            }
            else {
                mViewer.sharedMaterial.DOColor(mOriginColor, duration);
            }
        }
    }
}
