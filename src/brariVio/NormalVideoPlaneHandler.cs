/*
 * Fits a flat video onto the left and right planes, a mask and a background. It compares the
 * video's aspect ratio with a default 1920x1080 screen and applies a zoom scale between 0.6 and
 * 1.0. OnVideoSizeChanged stores the reported size, OnStarted may halve one dimension for spliced
 * 3D, and RefreshNormalScreenZoomFactor changes the zoom; each of these ends in
 * UpdateVideoPlaneRatio. Reset blanks the plane textures and places the watermark and
 * record-number objects at corners of the screen anchor. A blue watermark, which is a VideoPlayer
 * loaded from Resources, is kept hidden and stopped by most paths and hides itself after one pass.
 */
using DG.Tweening;
using UnityEngine;
using ValleTra.YKUI;
using ValleTra;
using UnityEngine.Video;
using System.Collections;

namespace brariVio
{
public class NormalVideoPlaneHandler : DordatorVideoPlaneBaseHandler
{
    public Renderer m_maskRenderer;
    public GameObject m_planeBackground;
    public GameObject m_water_mark;
    public GameObject m_record_number;
    /// <summary>
    /// Added in world space to the anchor's right-bottom corner to place the blue watermark.
    /// </summary>
    public Vector3 m_WaterMarkOffset = Vector3.zero;

	private Vector3 mVideoPlaneBgDefaultScale;

	protected Transform m_backGroundTrs;
	protected Transform m_maskRenderTrs;

    private UnityEngine.Video.VideoPlayer m_WaterMarkAnimation;
    private Transform m_WaterMarkTrs;
    private GameObject m_WaterMarkGameObject;
    public Anchor3D m_ScreenAnchor;
    /// <summary>
    /// Holds the last reported integer size; mRealVideoSize is a float copy that OnStarted may
    /// halve. Both start at 1920x1080, so any scaling done before a size report treats the video as
    /// 16:9.
    /// </summary>
    private int[] mVideoSize = new int[] { 1920, 1080 };
    private float[] mRealVideoSize = new float[] { 1920, 1080 };
    private Video3DType mVideoType;
	private float mVideoPlaneZoomScale = 1.0f;
	/// <summary>
	/// Expected to be in 0..1. Mathf.Lerp clamps it, so 1.5 acts as 1 and -1 acts as 0.
	/// </summary>
	private float mZoomFactor = 1.0f;
    private bool mLoadingBlueLaser;

    public static float MaxScreenScale
	{
		get
		{
			return 1.0f;
		}
	}

	public static float MinScreenScale
	{
		get
		{
			return 0.6f;
		}
	}
    
    /// <summary>
    /// The width of the zoom range, 0.4.
    /// </summary>
    public static float TotalSizeLength
    {
        get
        {
            return MaxScreenScale - MinScreenScale;
        }
    }

    protected virtual Vector3 GetVideoPlaneMaskDefaultScale()
    {
        // The mask is slightly narrower on X than the plane's default X of 1.
        return new Vector3(0.997f, 1, 1);
    }

	public override Material GetLeftVideoPlaneMaterial()
	{
		return base.GetLeftVideoPlaneMaterial();
	}

	public override Material GetRightVideoPlaneMaterial()
	{
		return base.GetRightVideoPlaneMaterial();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
    }

    protected override void OnInitPlaneTransforms()
    {
	    base.OnInitPlaneTransforms();
	    // The authored background scale, captured once. Later scaling multiplies this value rather
	    // than the current scale, so repeated updates don't compound.
	    mVideoPlaneBgDefaultScale = m_planeBackground != null ? m_planeBackground.transform.localScale : Vector3.one;


	    m_backGroundTrs = m_planeBackground != null ? m_planeBackground.transform : null;
	    m_maskRenderTrs = m_maskRenderer != null ? m_maskRenderer.transform : null;
    }

    public virtual int[] GetDefaultScreenSize()
    {
        return new int[] { 1920, 1080 };
    }

    protected virtual Vector3 GetVideoPlaneDefaultScale()
    {
        return new Vector3(1, 1, 1);
    }

    public override void InitVideoPlaneHandler()
    {
		// Does nothing unless mLoadingBlueLaser is set; otherwise it hides and stops a loaded blue
		// watermark.
		if (mLoadingBlueLaser == false)
		{
			return;
		}

		if (m_WaterMarkAnimation != null)
		{
			PlayWaterMarkBlue(false);
		}

    }

    /// <summary>
    /// Polls once per frame until the async load is done, then instantiates the prefab and keeps
    /// its local values under this handler. It then hides the prefab and, when an anchor is set,
    /// moves it to the anchor.
    /// </summary>
    IEnumerator TryLoadBlueLaser()
    {
        DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "Start TryLoadBlueLaser Start");
        ResourceRequest request = Resources.LoadAsync<GameObject>("videoPlayer-BlueLaser");
        while (!request.isDone)
        {
            yield return 0;
        }
        m_WaterMarkGameObject = UnityEngine.Object.Instantiate(request.asset) as GameObject;
        m_WaterMarkAnimation = m_WaterMarkGameObject.GetComponent<UnityEngine.Video.VideoPlayer>();
        m_WaterMarkGameObject.transform.SetParent(transform, false);
        if (m_WaterMarkAnimation != null)
        {
            m_WaterMarkTrs = m_WaterMarkAnimation == null ? null : m_WaterMarkAnimation.transform;
            m_WaterMarkGameObject = m_WaterMarkAnimation == null ? null : m_WaterMarkAnimation.gameObject;
            // After one pass through the clip, the watermark hides itself through
            // OnReachLoopPoint.
            m_WaterMarkAnimation.loopPointReached += OnReachLoopPoint;
        }
        PlayWaterMarkBlue(false);
        UpdateBuleWatermark();
        DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "Start TryLoadBlueLaser Done");
    }

    public override void Reset(object data)
    {
        DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "Reset()");
        // The zoom factor returns to 1, but the plane scale only changes at the next
        // UpdateVideoPlaneRatio, for example from a size change.
        mZoomFactor = 1.0f;
        if (GetLeftVideoPlaneMaterial() != null)
        {
            // A black texture keeps the planes from showing the last frame of the previous video.
            GetLeftVideoPlaneMaterial().mainTexture = Texture2D.blackTexture;
        }
        if (GetRightVideoPlaneMaterial() != null)
        {
            GetRightVideoPlaneMaterial().mainTexture = Texture2D.blackTexture;
        }
        UpdateBuleWatermark();
        UpdateWatermark();
        UpdateRecodeNumber();
        PlayWaterMarkBlue(false);
    }

    public override void UpdateRenderPlaneLayer(bool show)
    {
        string category3DInvisibleLayer = "UnVisibleLayer";
        string category3DVis_Right = "Right";

        if (m_leftRenderTrs != null)
        {
            // Showing puts the left plane on the Left layer and the right plane on the Right
            // layer. Hiding puts both on UnVisibleLayer. Each layer is applied to all children.
            string visibleLayerLeft = show ? "Left" : category3DInvisibleLayer;
            YKViewHelper.SetLayerRecursively(m_leftRenderTrs.gameObject, visibleLayerLeft);
        }

        if (m_rightRenderTrs != null)
        {
            string visibleLayerRight = show ? category3DVis_Right : category3DInvisibleLayer;
            YKViewHelper.SetLayerRecursively(m_rightRenderTrs.gameObject, visibleLayerRight);
        }
    }

    /// <summary>
    /// 刷新视频播放区域的缩放比例
    /// </summary>
    /// <param name="newFactor">缩放比例</param>
    public void RefreshNormalScreenZoomFactor(float newFactor)
    {
        // The factor becomes a scale through Lerp(0.6, 1.0): 0.5 gives 0.8, and 0 gives 0.6.
        mZoomFactor = newFactor;
        UpdateVideoPlaneRatio();
    }

    /// <summary>
    /// 收到回调停止水印动画，视频播放器的回调不一定在主线程。。。
    /// </summary>
    /// <param name="source"></param>
    private void OnReachLoopPoint(UnityEngine.Video.VideoPlayer source)
    {
        PlayWaterMarkBlue(false);
    }

    /// <summary>
    /// 更新蓝色水印，依赖于当前分辨率
    /// </summary>
    private void UpdateBuleWatermark()
    {
        if (m_ScreenAnchor != null && m_WaterMarkAnimation != null && m_WaterMarkTrs != null)
        {
            // Snapping to the anchor corner first means the offset is always applied from the
            // corner rather than accumulating.
            m_WaterMarkTrs.position = m_ScreenAnchor.RightBottomPos;
            var originalPos = m_WaterMarkTrs.position;
            m_WaterMarkTrs.position = originalPos + m_WaterMarkOffset;
        }
    }

    /// <summary>
    /// 更改水印，依赖于当前分辨率
    /// </summary>
    private void UpdateWatermark()
    {
        if (m_ScreenAnchor != null && m_water_mark != null)
        {
            m_water_mark.transform.position = m_ScreenAnchor.RightTopPos;
        }
    }

    /// <summary>
    /// 实时录制提示，依赖于当前分辨率
    /// </summary>
    private void UpdateRecodeNumber()
    {
        if (m_ScreenAnchor != null && m_record_number != null)
        {
            m_record_number.transform.position = m_ScreenAnchor.RightBottomPos;
        }
    }

    /// <summary>
    /// 刷新视频播放比例范围
    /// </summary>
    private void UpdateVideoPlaneRatio()
    {
        // Example: an mZoomFactor of 0.25 gives 0.6 + 0.4 × 0.25 = 0.7.
        mVideoPlaneZoomScale = Mathf.Lerp(MinScreenScale, MaxScreenScale, mZoomFactor);

        int[] defaultScreenSize = GetDefaultScreenSize();
        float videoRatio = mRealVideoSize[0]/mRealVideoSize[1];
        float screenWorldRatio = (float) defaultScreenSize[0]/defaultScreenSize[1];
        float scaleRatio = (float)(defaultScreenSize[0] * mVideoSize[1])/(float)(defaultScreenSize[1] * mVideoSize[0]);
        // Uses float math on mRealVideoSize, so a halving by OnStarted shows up here. This value
        // replaces the integer-size ratio below, so only mRealVideoSize decides the fit.
        float scaleRatioRealSize = defaultScreenSize[0] * mRealVideoSize[1] / (defaultScreenSize[1] * mRealVideoSize[0]);

        Vector3 videoPlaneScale = GetVideoPlaneDefaultScale() * mVideoPlaneZoomScale;
        Vector3 videoPlaneMaskScale = GetVideoPlaneMaskDefaultScale() * mVideoPlaneZoomScale;

        scaleRatio = scaleRatioRealSize;

        //视频比三屏宽，横向拉伸
        if (videoRatio >= screenWorldRatio)
        {

            // A wider video keeps the plane width and shrinks the height. Example: 2560x1080 on
            // 1920x1080 gives a ratio of 2.37, which is at least 1.78, and scaleRatio =
            // 1920×1080/(1080×2560) = 0.75, so Y becomes 0.75 × zoom.
            if (m_leftRenderTrs != null)
            {
                m_leftRenderTrs.localScale = new Vector3(videoPlaneScale.x, scaleRatio * videoPlaneScale.y, videoPlaneScale.z);
            }
            if (m_maskRenderTrs != null)
            {
                m_maskRenderTrs.localScale = new Vector3(videoPlaneMaskScale.x, scaleRatio * videoPlaneMaskScale.y, videoPlaneMaskScale.z);
            }
            if (m_rightRenderTrs != null)
            {
                m_rightRenderTrs.localScale = new Vector3(videoPlaneScale.x, scaleRatio * videoPlaneScale.y, videoPlaneScale.z);
            }
        }     
        //视频比三屏窄，纵向拉伸
        else if (videoRatio < screenWorldRatio)
        {
            // A narrower video keeps the height and shrinks X and Z by 1/scaleRatio. Example:
            // 1440x1080 gives a scaleRatio of 1.33, so X and Z become 0.75 × zoom.
            if (m_leftRenderTrs != null)
            {
                m_leftRenderTrs.localScale = new Vector3((1 / scaleRatio) * videoPlaneScale.x, videoPlaneScale.y, (1 / scaleRatio) * videoPlaneScale.z);
            }
            if (m_maskRenderTrs != null)
            {
                m_maskRenderTrs.localScale = new Vector3((1 / scaleRatio) * videoPlaneMaskScale.x,
                    videoPlaneMaskScale.y, (1 / scaleRatio) * videoPlaneMaskScale.z);
            }
            if (m_rightRenderTrs != null)
            {
                m_rightRenderTrs.transform.localScale = new Vector3((1 / scaleRatio) * videoPlaneScale.x, videoPlaneScale.y, (1 / scaleRatio) * videoPlaneScale.z);
            }
        }

        // The background always gets the zoomed default scale. Only a narrower video also shrinks
        // its X and Z, so for a wider video it keeps its full Y while the planes' Y shrinks.
        if (m_backGroundTrs != null)
        {
            m_planeBackground.transform.localScale = mVideoPlaneBgDefaultScale * mVideoPlaneZoomScale;
            if (videoRatio < screenWorldRatio)
            {
                Vector3 newScale = mVideoPlaneBgDefaultScale * mVideoPlaneZoomScale;
                m_planeBackground.transform.localScale = new Vector3((1 / scaleRatio) * newScale.x, newScale.y, (1 / scaleRatio) * newScale.z);
            }
        }

        // Re-places the blue watermark after every rescale.
        UpdateBuleWatermark();
    }

	#region Blue Laser

    public void PlayWaterMarkBlue(bool play)
    {
        // A no-op until the blue watermark has loaded. Playing stops the clip first, so it
        // restarts from its beginning.
        if (m_WaterMarkGameObject == null || m_WaterMarkAnimation == null) { return; }
        if (play)
        {
            m_WaterMarkGameObject.SetActive(true);
            m_WaterMarkAnimation.Stop();
            m_WaterMarkAnimation.Play();
        }
        else
        {
            m_WaterMarkGameObject.SetActive(false);
            m_WaterMarkAnimation.Stop();
        }

        DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, "PlayWaterMarkBlue()=" + play);
    }

    /// <summary>
    /// 响应视频播放器通知视频正在播放。
    /// </summary>
    /// <param name="video3DType">3D类型</param>
    /// <param name="renderType">Render类型</param>
    /// <param name="spliceType">视频正在播什么。int，client可定义</param>
    public override void OnStarted(Video3DType video3DType, VideoRenderType renderType, int spliceType)
    {
        DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, string.Format("OnStarted() sliceType={0},3dType={1},renderType={2}", spliceType, video3DType, renderType));

        // Only Normal rendering of Horizontal or Verticle 3D with spliceType 1 changes the fit:
        // Horizontal halves the width and Verticle halves the height. Example: 3840x1080
        // Horizontal becomes 1920x1080, a 16:9 fit.
        if (renderType == VideoRenderType.Normal)
        {
            if (video3DType == Video3DType.Horizontal || video3DType == Video3DType.Verticle)
            {
                if (spliceType == 1)
                {
	                if (video3DType == Video3DType.Horizontal)
	                {
		                // The halving works on the stored value, so a second OnStarted without a
		                // new size report halves it again.
		                mRealVideoSize[0] *= 0.5f;
	                }
	                else
	                {
		                mRealVideoSize[1] *= 0.5f;
					}
					UpdateVideoPlaneRatio();
                    // Other listeners are told about the layout change after the planes have been
                    // rescaled.
                    VRServiceManager.GetMessageService().SendMessage("OnSliceScreenNeedToRefreshScreenLayout", null);
                }
            }
        }
    }

    /// <summary>
    /// 响应视频尺寸变化
    /// </summary>
    public override void OnVideoSizeChanged(int width, int height, Video3DType video3DType, VideoRenderType renderType)
    {
        // Both arrays are overwritten, which drops any earlier halving. For a spliced halving to
        // apply to this size, OnStarted has to come after this call.
        mVideoSize[0] = width;
        mVideoSize[1] = height;
	    mRealVideoSize[0] = mVideoSize[0];
	    mRealVideoSize[1] = mVideoSize[1];
        mVideoType = video3DType;

	    
        UpdateVideoPlaneRatio();
    }

    public override void ShutDown()
    {
        // The watermark is stopped and hidden before the base switches the plane root off.
        PlayWaterMarkBlue(false);
        base.ShutDown();
    }

    #endregion
}
}
