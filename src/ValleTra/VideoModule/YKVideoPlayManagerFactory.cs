/*
 * A Unity component that keeps one play manager per kind (theater, panorama, Lanlario) under one
 * shared root object and hands them out on request. Awake stores the component as the static
 * instance, creates the root and starts the player service, so Ins stays null until such a
 * component has woken. Each getter builds its manager on the first call, gives it the matching
 * video plane handler and leaves it inactive. BackTp shuts a manager down and moves it back under
 * the root.
 */
namespace ValleTra.VideoModule
{
	using UnityEngine;
    using brariVio;

	public class YKVideoPlayManagerFactory : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; whichever such component wakes last overwrites it.
		/// </summary>
		private static YKVideoPlayManagerFactory instance;
		private GameObject mPlayRoot;
		private Transform mPlayRootTransform;
        

		private GameObject tpRoot;
		private YKSubTheaterPlayManager tp;

        private GameObject spRoot;
        private YKSubPanoramaVideoPlayManager sp;

		private GameObject lanlarioRoot;
		private YKSubLanlaRioVideoPlayManager lanlarioPlay;

        public static YKVideoPlayManagerFactory Ins
		{
			get 
			{
				return instance;
			}
		}
        

		void Awake()
		{
			instance = this;
			Init();
		}

		void Init()
		{
			// Parent for every manager these getters create and for every manager BackTp takes
			// back.
			mPlayRoot = new GameObject("## play root tmp ##");
			mPlayRootTransform = mPlayRoot.transform;
			// The player service is up before the download service loads its tasks.
			CppPlayerService.InitPlayerService(PlayerService.PlayerServiceType.Dordator);
		}

		/// <summary>
		/// A cached theater manager gets a freshly fetched Normal2dPlane handler on each call; only
		/// the first call deactivates it.
		/// </summary>
		public YKSubTheaterPlayManager GetTheaterPlay()
		{
			if (tp != null)
			{
                DordatorVideoPlaneBaseHandler handler = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.Normal2dPlane);
                tp.InitVideoPlaneHanlder(handler);
				return tp;
			}
			// The theater root keeps whatever local transform it gets when parented, unlike the
			// panorama and Lanlario roots below.
			tpRoot = new GameObject("Normal");
			Transform root = tpRoot.transform;
			root.SetParent(mPlayRootTransform, true);
			tp = tpRoot.AddComponent<YKSubTheaterPlayManager>();
            DordatorVideoPlaneBaseHandler handler2 = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.Normal2dPlane);
            tp.InitVideoPlaneHanlder(handler2);
			YKViewHelper.SetActiveUseChangeLayer(tp.gameObject, false);
			return tp;
		}

        public YKSubLanlaRioVideoPlayManager GetLanlaRioPlay()
        {
			// Unlike the other getters, a cached Lanlario manager is returned without fetching its
			// plane handler again.
			if (lanlarioPlay != null)
			{
				return lanlarioPlay;
			}
			lanlarioRoot = new GameObject("LanlarioPlayRoot");
			Transform root = lanlarioRoot.transform;
            root.SetParent(mPlayRootTransform, true);
			// Resets the local transform so the manager sits at the root's origin with unit scale
			// and no rotation.
			root.localScale = Vector3.one;
			root.rotation = Quaternion.identity;
			root.localPosition = Vector3.zero;
			lanlarioPlay = lanlarioRoot.AddComponent<YKSubLanlaRioVideoPlayManager>();
            DordatorVideoPlaneBaseHandler handler2 = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.LanlarioPlane);
            lanlarioPlay.InitVideoPlaneHanlder(handler2);
			YKViewHelper.SetActiveUseChangeLayer(lanlarioPlay.gameObject, false);
            return lanlarioPlay;
        }

        public YKSubPanoramaVideoPlayManager GetPanoramaPlay()
        {
			if (sp != null)
            {
                DordatorVideoPlaneBaseHandler handler = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.PanoramaPlane);
                sp.InitVideoPlaneHanlder(handler);
                return sp;
            }
            spRoot = new GameObject("PanoramaRoot");
            Transform root = spRoot.transform;
            root.SetParent(mPlayRootTransform, true);
            root.localScale = Vector3.one;
            root.rotation = Quaternion.identity;
            root.localPosition = Vector3.zero;
            sp = spRoot.AddComponent<YKSubPanoramaVideoPlayManager>();
            DordatorVideoPlaneBaseHandler handler2 = VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.PanoramaPlane);
            sp.InitVideoPlaneHanlder(handler2);
            YKViewHelper.SetActiveUseChangeLayer(sp.gameObject, false);
            return sp;
        }

        /// <summary>
        /// Ignores null, and leaves the cached fields untouched, so the next getter call hands back
        /// the same manager.
        /// </summary>
        public void BackTp(YKSubVideoPlayBaseManager stp)
        {
            if (stp != null)
            {
                stp.ShutDownManager();
                stp.transform.SetParent(mPlayRootTransform, true);
                YKViewHelper.SetActiveUseChangeLayer(stp.gameObject, false);
            }
        }
    }
}
