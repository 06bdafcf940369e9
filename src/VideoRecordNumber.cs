/*
 * Shows a live record number banner for five seconds when a live video starts. SetData decides
 * whether there is a number and fills the text, Show turns the banner on and starts the timer, and
 * Update hides it when the timer runs out. The base class Start subscribes this to video info
 * changes and screen scale events.
 */
using brariVio;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;

public class VideoRecordNumber : VideoWaterMarkBase
{
    public UnityEngine.UI.Text txt_record_number;
    public GameObject m_record_number;
    public GameObject m_record_number_bg;

    private bool isHasRecordNumber;
    private float _time;
    /// <summary>
    /// Acts only while the current page is the video play page; an Error status leaves the banner
    /// as it is.
    /// </summary>
    protected override void OnVideoInfoChanged(object obj)
    {
        var data = obj as Eppy.EppyTuple<VideoInfoStatus, object>;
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
                SetData();
                Show();
                break;
            case VideoInfoStatus.Stop:
                Clear();
                break;
            case VideoInfoStatus.Error:
                break;
        }
    }

    public override void SetData()
    {
        DordatorLog.LogInfo("[nemo] ViewUtil.PageData.IsLive:" + ViewUtil.PageData.IsLive);
        if (!ViewUtil.PageData.IsLive)
        {
            m_record_number_bg.SetActiveBetter(false);
            isHasRecordNumber = false;
            return;
        }

        var number = ViewUtil.PageData.GetCurrentAlbumMetaData.LiveRecordNum();
        DordatorLog.LogInfo("[nemo] ViewUtil.PageData.recordNumber:" + ViewUtil.PageData.GetCurrentAlbumMetaData.LiveRecordNum());

        // A null or empty number leaves the flag false, so Show does nothing.
        if (string.IsNullOrEmpty(number))
        {
            m_record_number_bg.SetActiveBetter(false);
            isHasRecordNumber = false;
            return;
        }

        isHasRecordNumber = true;
        var str = string.Format("直播备案号：{0}", number);
        ViewUtil.SetLableText(txt_record_number, str);
    }

    /// <summary>
    /// Uses the smaller factor, unlike the base's larger one: (0.5, 0.8) gives 0.5.
    /// </summary>
    protected override void ScreenScaleCallback(Vector2 obj)
    {
        float scale = Mathf.Min(obj.x, obj.y);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public override void Show()
    {
        if (!isHasRecordNumber)
        {
            return;
        }
        m_record_number_bg.SetActiveBetter(true);
        _time = 5f;
    }

    public override void Hide()
    {
        if (!isHasRecordNumber)
        {
            return;
        }
        m_record_number_bg.SetActiveBetter(false);
        _time = 0f;
    }

    /// <summary>
    /// Hide runs before the flag is cleared, because Hide does nothing once isHasRecordNumber is
    /// false.
    /// </summary>
    public override void Clear()
    {
        Hide();
        isHasRecordNumber = false;
    }

    /// <summary>
    /// Counts down the five seconds set by Show; Hide sets _time to 0, which stops the countdown.
    /// </summary>
    void Update()
    {
        if (_time > 0)
        {
            _time -= Time.deltaTime;
            if (_time <= 0)
            {
                Hide();
            }
        }
    }
}
