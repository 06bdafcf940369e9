/*
 * Chooses one of four brand logos and shows it as a video watermark. Unlike its base, it
 * subscribes in Start to stream-change events as well as video info and screen scale. Those stream
 * changes are what show it: on content that is neither live nor panorama, a stream change runs
 * SetData, then Show. Video info changes only clear the watermark, on entering playback, on stop
 * and on error. SetData hides it when the current stream carries its own logo, and otherwise
 * enables the logo picked by GetDordaTorLogoType; isNeedShowWaterMark carries that decision from
 * SetData to Show.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using brariVio;
using Eppy;
using Newtonsoft.Json;
using static ValleTra.DordatorVideo;

public class VideoWaterMark : VideoWaterMarkBase
{
    public GameObject m_water_mark;
    public GameObject DordaTorProduceLogo;
    public GameObject DordaTorSingleLogo; //单片
    public GameObject DordaTorSportLogo; //体育超清
    public GameObject DordaTorNormalLogo;

    private bool isNeedShowWaterMark;

    public enum DordaTorLogoType
    {
        NormalLogo,     //2k和4K
        Single,         //单片
        Sport,          //体育
        SelfProduce,    //自制
    }
    /// <summary>
    /// Replaces the base Start without calling it, so registration happens once, here; OnDestroy
    /// likewise removes the same three subscriptions.
    /// </summary>
    protected override void Start()
    {
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);

        EventMgr.ChangeCurVideoSteam += ChangeVideoSteam;
        EventMgr.ScreenScaleCallback += ScreenScaleCallback;

        Clear();
    }
    protected override void OnDestroy()
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);

        EventMgr.ChangeCurVideoSteam -= ChangeVideoSteam;
        EventMgr.ScreenScaleCallback -= ScreenScaleCallback;
    }

    private void ChangeVideoSteam()
    {
        DordatorLog.LogInfo(DebugPrefix.s_videoStream,
            string.Format("ChangeVideoSteam IsLive:{0},IsPanorama{1}", ViewUtil.PageData.IsLive, ViewUtil.PageData.IsPanorama));

        if (ViewUtil.PageData.IsLive || ViewUtil.PageData.IsPanorama)
        {
            return;
        }
        SetData();
        Show();
    }
    protected override void OnVideoInfoChanged(object obj)
    {
        var data = obj as EppyTuple<VideoInfoStatus, object>;
        var page = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
        if (page == null)
        {
            return;
        }

        switch (data.Item1)
        {
            case VideoInfoStatus.EnterVideoPlay:
                Clear();
                break;
            case VideoInfoStatus.Start:
                // Within this class only ChangeVideoSteam calls SetData and Show, so a start
                // status changes nothing here.
                break;
            case VideoInfoStatus.Stop:
                Clear();
                break;
            case VideoInfoStatus.Error:
                Clear();
                break;
        }
    }

    /// <summary>
    /// Pressing A logs the current album's logo type at error level; nothing shown changes.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            var logoType = GetDordaTorLogoType(ViewUtil.PageData.GetCurrentAlbumMetaData);
            DordatorLog.LogError(DebugPrefix.s_videoStream,
                string.Format("VideoWaterMark SetData logoType:{0}", logoType));
        }
    }

    public override void SetData()
    {
        var curVideoStreamData = ViewUtil.PageData.CurVideoStreamData;
        // With no stream data, the previous logo and flag are kept.
        if (curVideoStreamData == null)
        {
            return;
        }

        // A positive mStreamLogo means the stream has its own watermark, so the root is hidden and
        // Show will not reopen it until SetData runs again.
        if (curVideoStreamData.mStreamLogo > 0)
        {
            //当前码率有特殊的水印，使用特殊水印，token水印
            m_water_mark.SetActiveBetter(false);
            isNeedShowWaterMark = false;
            return;
        }

        var logoType = GetDordaTorLogoType(ViewUtil.PageData.GetCurrentAlbumMetaData);
        DordatorLog.LogInfo(DebugPrefix.s_videoStream,
            string.Format("VideoWaterMark SetData logoType:{0}", logoType));

        // Each case enables exactly one of the four logos under m_water_mark; the default case
        // matches NormalLogo.
        switch (logoType)
        {
            case DordaTorLogoType.SelfProduce:
                isNeedShowWaterMark = true;
                DordaTorNormalLogo.SetActiveBetter(false);
                DordaTorProduceLogo.SetActiveBetter(true);
                DordaTorSingleLogo.SetActiveBetter(false);
                DordaTorSportLogo.SetActiveBetter(false);
                break;
            case DordaTorLogoType.Single:
                isNeedShowWaterMark = true;
                DordaTorNormalLogo.SetActiveBetter(false);
                DordaTorProduceLogo.SetActiveBetter(false);
                DordaTorSingleLogo.SetActiveBetter(true);
                DordaTorSportLogo.SetActiveBetter(false);
                break;
            case DordaTorLogoType.Sport:
                isNeedShowWaterMark = true;
                DordaTorNormalLogo.SetActiveBetter(false);
                DordaTorProduceLogo.SetActiveBetter(false);
                DordaTorSingleLogo.SetActiveBetter(false);
                DordaTorSportLogo.SetActiveBetter(true);
                break;
            case DordaTorLogoType.NormalLogo:
                isNeedShowWaterMark = true;
                DordaTorNormalLogo.SetActiveBetter(true);
                DordaTorProduceLogo.SetActiveBetter(false);
                DordaTorSingleLogo.SetActiveBetter(false);
                DordaTorSportLogo.SetActiveBetter(false);
                break;
            default:
                isNeedShowWaterMark = true;
                DordaTorNormalLogo.SetActiveBetter(true);
                DordaTorProduceLogo.SetActiveBetter(false);
                DordaTorSingleLogo.SetActiveBetter(false);
                DordaTorSportLogo.SetActiveBetter(false);
                break;
        }
    }

    public override void Show()
    {
        if (!isNeedShowWaterMark)
        {
            return;
        }

        m_water_mark.SetActiveBetter(true);
    }

    /// <summary>
    /// Also clears the flag, so a later Show does nothing until SetData sets it again.
    /// </summary>
    public override void Hide()
    {
        m_water_mark.SetActiveBetter(false);
        isNeedShowWaterMark = false;
    }

    public override void Clear()
    {
        Hide();
    }

    /// <summary>
    /// Checks in priority order: sport video, then IsDordatorPro equal to 1, then IsExcl equal to
    /// 1, else NormalLogo. A self-produced sport video therefore gets Sport. The sport test reads
    /// the current page data, not square.
    /// </summary>
    public static DordaTorLogoType GetDordaTorLogoType(SquareInterface square)
    {
        if (ViewUtil.PageData.IsSportVideoNow)
        {
            return DordaTorLogoType.Sport;
        }

        if (square.IsDordatorPro() == 1)
        {
            return DordaTorLogoType.SelfProduce;
        }

        if (square.IsExcl() == 1)
        {
            return DordaTorLogoType.Single;
        }

        return DordaTorLogoType.NormalLogo;
    }
}
