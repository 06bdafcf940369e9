/*
 * Resizes the watermark root when the video screen changes. Start stores the root's original size
 * and subscribes to screen-change messages. Each message scales that stored size by the screen's
 * width and height factors. It then broadcasts the factors on ScreenScaleCallback, so
 * VideoWaterMarkBase subclasses can scale themselves.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using ValleTra.VideoModule;

public class VideoPlayerWaterMark : SingletonMono<VideoPlayerWaterMark>
{
    public RectTransform mark_root; //水印根节点
    private Vector2 oriVector2;     //水印根节点的原始长宽
    private Vector3 _scale = Vector3.zero;
    void Start()
    {
        oriVector2 = mark_root.sizeDelta;
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, DORDATORVideoScreenChanged);
    }

    void OnDestroy()
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, DORDATORVideoScreenChanged);
    }

    private void DORDATORVideoScreenChanged(object msg)
    {
        YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        Video2DScreenSizeData video2DScreenSizeData = pageData.GetVideo2DScreenScreenWidthAndHeightAndPosition;
        DordatorLog.LogInfo("[nemo] WaterMark video2DScreenSizeData.height:" + video2DScreenSizeData.height);

        float x = video2DScreenSizeData.width / 2970;
        float y = video2DScreenSizeData.height / 1720;

        // Scaling from the stored original size, not the current one, keeps repeated messages from
        // compounding.
        mark_root.sizeDelta = new Vector2(oriVector2.x * x, oriVector2.y * y);
        EventMgr.TriggerEvent<Vector2>(EventMgr.ScreenScaleCallback, new Vector2(x, y));
    }
    
}
