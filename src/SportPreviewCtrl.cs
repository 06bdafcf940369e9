/*
 * Loads and shows a paged list of upcoming sport events for one tag, with an empty tag loading all
 * events. OnShow reads the tag and requests page 1. Each request takes a new token, and
 * OnPostRequest ignores any response whose token is not the latest one. Successful pages are added
 * to _data and the scroll panel is rebuilt. When FillCell binds the last loaded row, it asks for
 * the next page, so scrolling drives paging. Tag-change and reload messages from other views
 * restart at page 1, and a retry also asks the started-matches view to reload.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UnityEngine;
using VRStandardAssets.Menu;

public class SportPreviewCtrl : YKBaseView
{

	public SportPreviewCtrl ()
	{
	}


    //分页大小 10 
    private const int PAGE_SIZE = 10;

    private SportPreviewView _view;
    //预告分类id
    private string _currentTag;
    //无更多数据
    private bool _noMoreData;
    //请求列表数据的token
    private uint _token;
    // 已加载的页码
    private int _serverPageNo = 1;
    //赛程数据
    private readonly List<PsSportSquare> _data = new List<PsSportSquare>();

    private YKVideoPlayPageData _pageData;

    public override void OnCreate()
    {
        OnCreateWithUIAlign();

        // The cast yields null for another data type. OnShow checks for that before reading the
        // rotation.
        _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

        _view = viewGameobject.AddComponent<SportPreviewView>();

        _view.BtnTipsRetry.SetOnSelected(null, OnReload);
        _view.ScrollView.onScrollEndEvent = OnScrollEnd;
    }

    public override void OnShow(ViewData data)
    {
        base.OnShow(data);
        viewGameobject.SetActive(true);

        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowBlockPreview();

        // If content is not a string, the tag becomes null and is treated like the empty "all"
        // tag.
        _currentTag = data.content as string;

        if ( _pageData != null )
        {
            viewTransform.rotation = _pageData.CurConsolePlaneRotation;
        }

        RequestData(_currentTag, true);

        BindPageTitle();
    }

    private void OnReload(object param)
    {
        RequestData(_currentTag, true);
        SendMessageReload(_currentTag);
    }

    /// <summary>
    /// A refresh shows the loading state and asks for page 1. A follow-up request does nothing once
    /// _noMoreData is set, and otherwise asks for _serverPageNo + 1. For example, after pages 1 and
    /// 2 have loaded, the next request is for page 3.
    /// </summary>
    private void RequestData(string tagId, bool refresh)
    {
        if (refresh)
        {
            _view.ShowReload();
        }
        else
        {
            if (_noMoreData)
            {
                return;
            }
        }

        _currentTag = tagId;
        // page and refresh are locals captured by the callback, so the response is read back for
        // the page that was actually requested.
        int page = refresh ? 1 : _serverPageNo + 1;
        _token = ProxyServer.Inst.GetToken();
        ProxyServer.Inst.PrepareSportPreview(_token, (token, ret) => OnPostRequest(token, ret, page, _currentTag, refresh), _currentTag, page, PAGE_SIZE);//空标签获取全部
    }

    private void OnPostRequest(uint token, int ret, int page, string tag, bool refresh)
    {
        if (token != _token)
        {
            return;
        }
        // ShowLoading(false) turns the list back on. The error and empty branches below then hide
        // it again.
        _view.ShowLoading(false);
        if (ret == 11)
        {
            _view.ShowErrorTips(true, "Oops, 当前无网络连接请检查");
            return;
        }

        // For this code the page shows no error. It restarts from page 1 and also tells the
        // started-matches view to reload.
        if (ret == 700002)
        {
            RequestData(_currentTag, true);
            SendMessageReload(_currentTag);
            return;
        }

        if (ret != 0)
        {
            _view.ShowErrorTips(true, "Oops, 网络异常请重试");
            return;
        }

        // The callback carries only a status, so the rows are read back from ProxyServer by tag,
        // page and size.
        List<PsSportSquare> list = ProxyServer.Inst.GetSportPreview(tag, page, PAGE_SIZE);
        // An empty page stops further paging. Only a refresh shows the empty tips; an empty later
        // page leaves the rows already shown.
        if (ListUtil.IsEmpty(list))
        {
            _noMoreData = true;

            if (refresh)
            {
                _view.ShowEmptyTips(true);
            }
            return;
        }

        _noMoreData = false;
        _serverPageNo = page;
        if (refresh)
        {
            _data.Clear();
            _data.AddRange(list);

            // A refresh replaces the panel contents, while a follow-up page keeps the existing
            // cells and only passes the new count.
            _view.ScrollPanel.Clear();
            _view.ScrollPanel.Reset(_data.Count, FillCell);
        }
        else
        {
            _data.AddRange(list);
            _view.ScrollPanel.ResetNoPos(_data.Count, FillCell);
        }

        _view.HideTips();
    }

    private void SendMessageReload(string tagId)
    {
        UIMessageData messageData = new UIMessageData(MessageKey.SportReloadData, tagId);
        YKViewManager.GetInstance().SendMessageToView(YKViewType.SportStarted, messageData);//通知已开赛页面重新加载
    }

    private void FillCell(GameObject go, int index)
    {
        SportPreviewItemView itemView = go.GetComponentInChildren<SportPreviewItemView>();
        PsSportSquare sport = _data[index];
        // An empty tag marks the cell as "all", which makes it show desc instead of roundChName as
        // its match type.
        itemView.IsTypeAll = StringUtil.IsEmpty(_currentTag);
        itemView.BindData(sport);

        // This triggers paging. With 10 rows loaded, binding index 9 requests page 2. If index 9
        // is bound again while that request is pending, the page is requested again and the newer
        // token replaces the older one.
        if (!_noMoreData && index == _data.Count - 1)
        {
            RequestData(_currentTag, false);
        }
    }

    private static void OnScrollEnd(bool right, bool down)
    {
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnPreviewScroll(down);
    }

    public override void OnMessage(UIMessageData messageData)
    {
        // Messages that arrive while the page is hidden are dropped, not queued.
        if (ViewStatus != ViewStatus.Show)
        {
            return;
        }
        MessageKey messageKey = messageData.messageKey;
        if (messageKey == MessageKey.OnSportTagChanged)
        {
            SportTagInfo info = messageData.messageContent as SportTagInfo;
            // Selecting the tag already shown causes no reload.
            if (info == null || info.id == null || info.id.Equals(_currentTag))
            {
                return;
            }

            _view.ShowPageTitle(info.name);
            RequestData(info.id, true);
        }
        else if (messageKey == MessageKey.SportReloadData)
        {
            RequestData(_currentTag, true);
        }
        else if (messageKey == MessageKey.OnSportTagsLoaded)
        {
            BindPageTitle();
        }
    }

    /// <summary>
    /// If the tag is not found, a null name is passed, and ShowPageTitle shows the "all" title for
    /// it.
    /// </summary>
    private void BindPageTitle()
    {
        SportTagInfo info = ProxyServer.Inst.GetSportTag(_currentTag);
        _view.ShowPageTitle(info == null ? null : info.name);
    }

    public override string AbName  { get{ return "yk_sport"; } }

    public override string AssetName  { get{ return "sportPreviewView"; } }

    public override void OnHide()
    {
        base.OnHide();
        viewGameobject.SetActive(false);
    }

    /// <summary>
    /// Returning to the page reactivates it and records the statistic, but keeps the rows already
    /// loaded without requesting again.
    /// </summary>
    public override void OnBack()
    {
        base.OnBack();
        viewGameobject.SetActive(true);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowBlockPreview();
    }
}
