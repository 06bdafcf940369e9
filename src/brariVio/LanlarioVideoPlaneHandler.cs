/*
 * Drives the show-style live video plane: three prepared screen sets, each with a left renderer, a
 * right renderer and a panoramic background, of which at most one is shown at a time.
 * OnInitPlaneTransforms finds the sets under the handler's object, gives every renderer a black
 * texture and hides them. RefreshVideoPlane then asks the data provider for a
 * LanlarioVideoPlaneSize whose int value selects the set. The background texture comes from
 * MovieHallMgr by id; while it is missing, a default texture is shown enlarged by BgScale, and a
 * download message triggers another refresh that applies the real one.
 */
using System;
using System.Collections.Generic;
using Eppy;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace brariVio
{
    /// <summary>
    /// Derives from NormalVideoPlaneHandler, so VideoPlaneRenderManager accepts it for both the
    /// show and the 2D plane types.
    /// </summary>
    public class LanlarioVideoPlaneHandler : NormalVideoPlaneHandler
    {
        //视频面板定义
        protected class LanlarioVideoPlane
        {
            //视频背景组件
            public Renderer mRendererLeft;
            public Renderer mRendererRight;
            //背景
            public GameObject mBg;
            /// <summary>
            /// Captured once at setup, so scaled backgrounds can always be recomputed from the
            /// original size.
            /// </summary>
            public Vector3 mBgDefaultScale;
            /// <summary>
            /// Cached per-renderer material instances, so the material getters return the same
            /// objects that later texture changes modify.
            /// </summary>
            public Material mLeftMaterial;
            public Material mRightMaterial;
        }

        //视频背景
        protected LanlarioVideoPlane[] mVideoPlane;
        
        //扩展背景
        protected GameObject[] mExtPanel;
        protected bool[] mIsExtPanelFocused;
        /// <summary>
        /// Shader property id of _MainTex, set during setup and used by UpdateBg.
        /// </summary>
        private int textureId;
        // 背景渲染组件
        private Dictionary<int, List<MeshRenderer>> m_bgMeshRenderers = new Dictionary<int, List<MeshRenderer>>();
        // 背景渲染组件材质
        private Dictionary<int, List<Material>> m_bgMeshMaterials = new Dictionary<int, List<Material>>();
        /// <summary>
        /// Static, so the enlargement for temporary backgrounds is shared by every instance; with
        /// 1.5, a default scale of 2 becomes 3.
        /// </summary>
        protected static float BgScale = 1.5f;


        /// <summary>
        /// mVideoPlaneCallback is cast to this interface without a type check, so a provider that
        /// does not implement it makes the cast throw.
        /// </summary>
        public interface ILanlarioVideoPlaneDataProvider : IVideoPlaneDataProvider
        {
            /// <summary>
            /// The int value is the set index: 0, 1 and 2 map to the L, M and S sets found during
            /// setup, and other values select nothing.
            /// </summary>
            LanlarioVideoPlaneSize GetLanlarioVideoPlaneSize();

            /// <summary>
            /// Returning null leaves the background texture untouched.
            /// </summary>
            string GetBgTextureId();

            void OnLanlarioExtPanelFocused(bool isFocused);

            /// <summary>
            /// While this is false, UpdateLanlarioVideoPlane(int, Texture, bool) changes nothing,
            /// including for textures that arrive late.
            /// </summary>
            bool GetCurrentPageIsOn();
        }

        protected override Vector3 GetVideoPlaneMaskDefaultScale()
        {
            return new Vector3(9.16f, 9.16f, 9.16f);
        }

        public override int[] GetDefaultScreenSize()
        {
            // A new array is returned on each call, so callers can modify the result.
            return new int[] { 960, 720 };
        }

        protected override Vector3 GetVideoPlaneDefaultScale()
        {
            return new Vector3(9.16f, 9.16f, 9.16f);
        }

        protected override void OnInitPlaneTransforms()
        {
            // Every lookup below is relative to the handler's own object. If a child with the
            // expected name is missing, Find returns null and the next access throws.
            m_planeRoot = gameObject;
            m_planeRootTrs = m_planeRoot.transform;
            textureId = Shader.PropertyToID("_MainTex");
            //初始化视频播放面板
            string[] suffix = new string[] { "L", "M", "S" };
            var root = m_planeRootTrs;
            // The order of the suffixes fixes the index: set 0 is L, 1 is M and 2 is S.
            mVideoPlane = new LanlarioVideoPlane[3];
            for (int i = 0; i < 3; i++)
            {
                Transform t = root.Find("screenPlane" + suffix[i]);
                var planeLayer = new LanlarioVideoPlane();
                planeLayer.mRendererLeft = t.Find("screenPlaneLeft").GetComponent<MeshRenderer>();
                // Reading Renderer.material creates an instance for this renderer, so the cached
                // material and later .material reads refer to the same copy, not the shared asset.
                planeLayer.mLeftMaterial = planeLayer.mRendererLeft.material;
                planeLayer.mRendererRight = t.Find("screenPlaneRight").GetComponent<MeshRenderer>();
                planeLayer.mRightMaterial = planeLayer.mRendererRight.material;

                planeLayer.mBg = root.Find("beautyLivePanoramic" + suffix[i]).gameObject;
                var bgTransform = planeLayer.mBg.transform;
                planeLayer.mBgDefaultScale = new Vector3(bgTransform.localScale.x, bgTransform.localScale.y, bgTransform.localScale.z);
                // Each set starts black and hidden, so nothing shows until a size is selected.
                planeLayer.mRendererLeft.material.mainTexture = Texture2D.blackTexture;
                planeLayer.mRendererLeft.enabled = false;

                planeLayer.mRendererRight.material.mainTexture = Texture2D.blackTexture;
                planeLayer.mRendererRight.enabled = false;

                // Both materials are added to the base class's m_Materials list, two per set and
                // six in all.
                m_Materials.Add(planeLayer.mRendererLeft.material);
                m_Materials.Add(planeLayer.mRendererRight.material);

                mVideoPlane[i] = planeLayer;
            }

            //扩展背景
            mIsExtPanelFocused = new bool[3];


            // Background renderers are hidden and cached, together with their materials, under the
            // background object's instance id; SetVisibleBackGround and UpdateBg look them up by
            // that id.
            for (int i = 0; i < mVideoPlane.Length; i++)
            {
                var bg = mVideoPlane[i].mBg;
                if (bg != null)
                {
                    int id = bg.GetInstanceID();
                    MeshRenderer[] meshRenderers = bg.GetComponentsInChildren<MeshRenderer>(true);
                    foreach (var render in meshRenderers)
                    {
                        render.enabled = false;
                    }

                    // Dictionary.Add throws on an existing key, so this setup must run once per
                    // handler.
                    m_bgMeshRenderers.Add(id, new List<MeshRenderer>(meshRenderers));

                    List<Material> materials = new List<Material>();
                    foreach (var render in meshRenderers)
                    {
                        materials.Add(render.material);
                    }

                    m_bgMeshMaterials.Add(id, materials);
                }
            }

            DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "OnInitPlaneTransforms Qixiuplane");
        }

        /// <summary>
        /// 设置背景显示/隐藏
        /// </summary>
        /// <param name="bg"></param>
        /// <param name="show"></param>
        private void SetVisibleBackGround(GameObject bg, bool show)
        {
            if (bg == null)
            {
                return;
            }

            int id = bg.GetInstanceID();

            // Backgrounds that were not cached during setup are ignored.
            if (m_bgMeshRenderers.ContainsKey(id))
            {
                foreach (var meshRender in m_bgMeshRenderers[id])
                {
                    meshRender.enabled = show;
                }
            }
        }

        public override Material GetLeftVideoPlaneMaterial()
        {
            if (mVideoPlaneCallback == null)
            {
                return null;
            }

            // Uses the same selection as the refresh path. For example, a size of 1 returns the M
            // set's left material, and a value outside 0 to 2 returns null.
            int idx = (int)((ILanlarioVideoPlaneDataProvider)mVideoPlaneCallback).GetLanlarioVideoPlaneSize();

            if (idx >= 0 && idx < mVideoPlane.Length)
            {
                return mVideoPlane[idx].mLeftMaterial;
            }

            return null;
        }

        public override Material GetRightVideoPlaneMaterial()
        {
            if (mVideoPlaneCallback == null)
            {
                return null;
            }

            // The right-eye counterpart of the getter above, using the same index and range check.
            int idx = (int)((ILanlarioVideoPlaneDataProvider)mVideoPlaneCallback).GetLanlarioVideoPlaneSize();

            if (idx >= 0 && idx < mVideoPlane.Length)
            {
                return mVideoPlane[idx].mRightMaterial;
            }

            return null;
        }

        /// <summary>
        /// Empty: nothing runs here, and the base implementation is not called.
        /// </summary>
        public override void InitVideoPlaneHandler()
        {
        }

        /// <summary>
        /// Blacks out the video textures of all three sets and clears the focus flags. Renderer
        /// visibility, backgrounds and their scale are left as they are. It needs mVideoPlane from
        /// setup.
        /// </summary>
        public override void Reset(object data)
        {
            for (int i = 0; i < 3; i++)
            {
                mVideoPlane[i].mRendererLeft.material.mainTexture = Texture2D.blackTexture;
                mVideoPlane[i].mRendererRight.material.mainTexture = Texture2D.blackTexture;
            }

            for (int i = 0; i < 3; i++)
            {
                mIsExtPanelFocused[i] = false;
            }
        }

        public override void RefreshVideoPlane()
        {
            // The base refresh runs first, then the set chosen by the provider is applied.
            base.RefreshVideoPlane();
            UpdateLanlarioVideoPlane();
        }

        //根据分辨率设置视频播放结果
        private void UpdateLanlarioVideoPlane()
        {
            // A provider must be set before a refresh reaches this point.
            LanlarioVideoPlaneSize planeSize =
                ((ILanlarioVideoPlaneDataProvider)mVideoPlaneCallback).GetLanlarioVideoPlaneSize();

            this.UpdateLanlarioVideoPlaneWithSize(planeSize);

            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler,
                $"UpdateLanlarioVideoPlane planeSize={planeSize.ToString()}");
        }

        /// <summary>
        /// 更新秀场视频播放结果
        /// </summary>
        /// <param name="videoPlaneSize"> 视频尺寸 </param>
        protected void UpdateLanlarioVideoPlaneWithSize(LanlarioVideoPlaneSize videoPlaneSize)
        {
            EppyTuple<int, string> etupBgTextureId = null;

            //更新视频播放尺寸
            int planeSetIdx = -1;
            // Finds the set whose index equals the size. For example, size 2 gives planeSetIdx 2,
            // while a size outside 0 to 2 leaves -1 and skips both the visibility and background
            // steps.
            for (int i = 0; i < mVideoPlane.Length; i++)
            {
                if (i == (int)videoPlaneSize)
                {
                    planeSetIdx = i;
                    // This local string shadows the textureId field, which holds the _MainTex
                    // property id.
                    string textureId = ((ILanlarioVideoPlaneDataProvider)mVideoPlaneCallback).GetBgTextureId();
                    ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, $"Get Bg Texture Id={textureId}");
                    if (textureId != null)
                    {
                        etupBgTextureId = new EppyTuple<int, string>(i, textureId);
                        ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler,
                            $"UpdateLanlarioVideoPlaneWithSize() TextureId={textureId}");
                    }

                    break;
                }
            }

            ValleTra.DordatorLog.LogInfo("UNITY",
                $"UpdateLanlarioVideoPlane : {videoPlaneSize},selectIndex={planeSetIdx}");
            if (planeSetIdx != -1)
            {
                // Shows only the selected set's renderers and background and hides the other two.
                for (int setIdx = 0; setIdx < 3; setIdx++)
                {
                    bool active = false;
                    active = setIdx == planeSetIdx;

                    mVideoPlane[setIdx].mRendererLeft.enabled = active;
                    mVideoPlane[setIdx].mRendererRight.enabled = active;

                    SetVisibleBackGround(mVideoPlane[setIdx].mBg, active);
                }
            }

            //更新视频背景贴图
            //先设置TMP 再加载真贴图
            if (etupBgTextureId != null)
            {
                int idx = etupBgTextureId.Item1;
                ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler,
                    $"UpdateLanlarioVideoPlaneWithSize() idx={idx}");
                Texture2D tex = null;
                // A texture already cached is applied at once at normal scale.
                bool getTexture = ScriptManager.GetInstance().MovieHallMgr
                    .GetTextureByID(etupBgTextureId.Item2, out tex);
                if (getTexture && tex != null)
                {
                    UpdateLanlarioVideoPlane(idx, tex);
                }
                else
                {
                    //注册贴图下载完成回调
                    VRServiceManager.GetMessageService()
                        .RegisterMessageReceiver(MessageServiceKeys.OnMovieHallTexDownloaded, OnBgTextureReady);
                    //先加载缺省毛玻璃
                    ScriptManager.GetInstance().CommonRsc.GetDefaultHomeBoxTexture(
                        homeboxTexture =>
                        {
                            // The default texture is marked temporary, so the background is
                            // enlarged by BgScale until the real texture replaces it at scale 1.
                            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler,
                                "UpdateLanlarioVideoPlane:UseDefaultHomeBoxTexture:" + (homeboxTexture != null));
                            // Arrives asynchronously; if the page has been closed by then,
                            // UpdateLanlarioVideoPlane below does nothing.
                            UpdateLanlarioVideoPlane(idx, homeboxTexture, true);
                        }, false);
                }
            }
        }

        private void OnBgTextureReady(object param)
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, $"OnBgTextureReady");
            // The refresh is queued as a GameObjectService Update event action instead of running
            // inside the message callback. It re-reads the size and texture id, finds the
            // downloaded texture in MovieHallMgr and applies it.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update,
                (object p) => { UpdateLanlarioVideoPlane(); });
        }

        /// <summary>
        /// 更新秀场视频背景
        /// </summary>
        /// <param name="idx">背景序号</param>
        /// <param name="tex">背景贴图</param>
        /// <param name="isTmp">是否临时贴图</param>
        protected void UpdateLanlarioVideoPlane(int idx, Texture tex, bool isTmp = false)
        {
            ValleTra.DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler,
                $"UpdateLanlarioVideoPlane() idx={idx}, tex={tex}, isTmp={isTmp}");


            // Nothing changes while the page is off.
            if (((ILanlarioVideoPlaneDataProvider)mVideoPlaneCallback).GetCurrentPageIsOn())
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i == idx)
                    {
                        mVideoPlane[i].mRendererLeft.enabled = true;
                        mVideoPlane[i].mRendererRight.enabled = true;

                        if (tex != null)
                        {
                            // A null texture keeps whatever the background already shows, but the
                            // set is still shown and rescaled.
                            UpdateBg(mVideoPlane[i].mBg, tex);
                        }

                        // The scale is derived from the stored default each time, so repeated
                        // calls don't compound: a default of (2,2,2) becomes (3,3,3) for a
                        // temporary texture and stays (2,2,2) otherwise.
                        float scale = isTmp ? BgScale : 1f;
                        mVideoPlane[i].mBg.transform.localScale = new Vector3(
                            mVideoPlane[i].mBgDefaultScale.x * scale,
                            mVideoPlane[i].mBgDefaultScale.y * scale,
                            mVideoPlane[i].mBgDefaultScale.z * scale);

                        SetVisibleBackGround(mVideoPlane[i].mBg, true);
                    }
                    else
                    {
                        mVideoPlane[i].mRendererLeft.enabled = false;
                        mVideoPlane[i].mRendererRight.enabled = false;

                        SetVisibleBackGround(mVideoPlane[i].mBg, false);
                    }
                }
            }
        }

        private void UpdateBg(GameObject bg, Texture tex)
        {
            if (bg == null)
            {
                return;
            }

            int id = bg.GetInstanceID();
            List<Material> materials = null;


            // Checks the renderer map but reads the material map. Setup fills both with the same
            // ids, so a hit in one means a hit in the other.
            if (m_bgMeshRenderers.ContainsKey(id))
            {
                materials = m_bgMeshMaterials[id];
            }

            if (materials != null)
            {
                foreach (var material in materials)
                {
                    // Sets _MainTex through the cached property id on every material instance
                    // under this background.
                    material.SetTexture(textureId, tex);
                }
            }
        }

        public override void ShutDown()
        {
            // Only defers to the base class; the cached materials and dictionaries are left as
            // they are.
            base.ShutDown();
        }
    }
}
