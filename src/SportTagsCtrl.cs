/*
 * Controls the sport tag list: on show it remembers the checked tag id and requests the tag list
 * from ProxyServer. A successful, non-empty reply fills the scroll panel and tells first the
 * preview view and then the started view that the tags are loaded. A failure or an empty list
 * shows the error tips, and the retry button requests again. Selecting a cell checks its tag,
 * redraws every cell and sends the chosen tag to both views.
 */
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json.Linq;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UnityEngine;
using VRStandardAssets.Menu;

public class SportTagsCtrl : YKBaseView
{
    private SportTagsView _view;
    private string _checkedTag;
    private YKVideoPlayPageData _pageData;
    /// <summary>
    /// Tag list from the last reply; cell indexes point into it.
    /// </summary>
    private List<SportTagInfo> _data = new List<SportTagInfo>();
    private uint _tokenTags;

    #region 初始化及回收接口

    public override void OnCreate()
    {
        OnCreateWithUIAlign();
        _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        _view = viewGameobject.AddComponent<SportTagsView>();
        _view.ScrollView.onScrollEndEvent = OnScrollEnd;
        _view.BtnRetry.SetOnSelected(null, OnRetryClicked);
    }

    public override string AbName
    {
        get { return "yk_sport"; }
    }

    public override string AssetName
    {
        get { return "sportTagsView"; }
    }

    #endregion

    #region 页面生命周期接口

    public override void OnShow(ViewData data)
    {
        base.OnShow(data);
        viewGameobject.SetActive(true);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowBlockTags();
        _checkedTag = data.content as string;
        if (_pageData != null)
        {
            viewTransform.rotation = _pageData.CurConsolePlaneRotation;
        }

        RequestTags();
    }
    

    #endregion

    #region 数据接口

    private void RequestTags()
    {
        _tokenTags = ProxyServer.Inst.GetToken();
        ProxyServer.Inst.PrepareSportTags(_tokenTags, RequestTagCallback);
    }

    /// <summary>
    /// A non-zero result or an empty list shows the error tips and builds no cells.
    /// </summary>
    private void RequestTagCallback(uint token, int ret)
    {
        if (ret != 0)
        {
            _view.ShowErrorTips(true);
            return;
        }

        _data = ProxyServer.Inst.GetSportTags();
        if (ListUtil.IsEmpty(_data))
        {
            _view.ShowErrorTips(true);
            return;
        }

        RefreshScrollPanel(_data);
        _view.ShowScroll(true);
        var mData = new UIMessageData(MessageKey.OnSportTagsLoaded, null);
        // 依次通知预选页与开播页
        SendMessageToSport(mData, true);
        SendMessageToSport(mData, false);
        SportImageLoader.Instance.SetSportTags(_data, 1);
    }

    private void RefreshScrollPanel(List<SportTagInfo> data)
    {
        _view.ScrollPanel.Clear();
        _view.ScrollPanel.Reset(data.Count, FillCell, null);
    }

    /// <summary>
    /// Called for each cell the panel fills. The cell is marked checked when its tag id equals
    /// _checkedTag, its index is registered as the selection parameter, and each fill is reported
    /// as a shown tag.
    /// </summary>
    private void FillCell(GameObject go, int index)
    {
        var itemView = go.GetComponent<SportTagsItemView>();
        var data = _data[index];
        var isChecked = data.id.Equals(_checkedTag);
        itemView.BindData(data, isChecked,index);
        itemView.ImgButton.SetOnSelected(index, OnTabChecked);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnTagsContentShow(index);
    }

    private void OnRetryClicked(object param)
    {
        _view.ShowReload();
        RequestTags();
    }

    /// <summary>
    /// The index comes from FillCell, and out-of-range indexes or null entries are ignored. All
    /// cells are refilled so the highlight moves to the new tag, and statistics receive the 1-based
    /// index.
    /// </summary>
    private void OnTabChecked(object param)
    {
        var index = (int)param;
        if (index < 0 || index >= _data.Count || _data[index] == null)
        {
            return;
        }

        var newData = _data[index];
        _checkedTag = newData.id;
        _view.ScrollPanel.UpdateAllCell(FillCell);

        var mData = new UIMessageData(MessageKey.OnSportTagChanged, newData);
        SendMessageToSport(mData, true);
        SendMessageToSport(mData, false);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnTagsClick(index+1);
    }
    #endregion

    /// <summary>
    /// true targets the preview view and false the started view.
    /// </summary>
    private void SendMessageToSport(UIMessageData data, bool startedOrPreview)
    {
        YKViewType type;
        if (startedOrPreview)
        {
            type = YKViewType.SportPreview;
        } else
        {
            type = YKViewType.SportStarted;
        }
        YKViewManager.GetInstance().SendMessageToView(type, data);
    }

    private static void OnScrollEnd(bool right, bool down)
    {
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnTagsScroll(down);
    }

    public override void OnHide()
    {
        base.OnHide();
        viewGameobject.SetActive(false);
    }

    public override void OnBack()
    {
        base.OnBack();
        viewGameobject.SetActive(true);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowBlockTags();
        // Re-reports the visible rows as shown, stopping at the last tag: rows 3 to 8 with 6 tags
        // report 3, 4 and 5.
        var top = _view.ScrollPanel.LineBegin;
        var bottom = _view.ScrollPanel.LineEnd;
        for (int i = top; i <= bottom; i++)
        {
            if (i>_data.Count-1)
            {
                break;
            }
            YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnTagsContentShow(i);
        }
    }
}
