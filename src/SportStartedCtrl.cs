/*
 * Drives a paged view of started sport events for one tag, where each page holds up to six entries
 * and is drawn into the slide view's current panel. Lifecycle hooks and incoming messages start a
 * load through ReloadData, which resets the swiper and asks for page 1. Slide, scroll-bar and
 * swipe callbacks request further pages through RequestData. Each request carries a token from
 * ProxyServer, and its reply is applied only while that token is still the latest of its kind:
 * OnPostRequest binds a page, and OnPostPreload, used at the last page, only refreshes the count.
 * Request pages are 1-based, while the slide index and scroll value are 0-based.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class SportStartedCtrl : YKBaseView
{
    /// <summary>
    /// Entries per page. It is the request size, the card cap in SportPageData and the divisor that
    /// turns the total count into a page count.
    /// </summary>
    private const int CONTENT_SIZE = 6;

    private SportStartedView _view;
    /// <summary>
    /// Tag id the list is filtered by. It is replaced on every RequestData call and read again when
    /// a reply arrives, so a reply is resolved against the tag current at that moment.
    /// </summary>
    private string _currentTag;
    /// <summary>
    /// Page count from the last successful reply, rounded up from the total count; the slide view
    /// reads it as its item count through GetTotalCount.
    /// </summary>
    private int _pageCount;
    /// <summary>
    /// Set once a reply returns no entries, so later requests for pages other than 1 are skipped
    /// until a page 1 request clears it.
    /// </summary>
    private bool _noMoreData;
    /// <summary>
    /// Token of the latest non-preload request; OnPostRequest drops any reply that carries another
    /// token.
    /// </summary>
    private uint _token;
    /// <summary>
    /// Token of the latest preload request, kept apart so a preload never drops a page reply; a
    /// later page request voids it.
    /// </summary>
    private uint _preloadToken;
    /// <summary>
    /// Single page descriptor, created in OnShow and refilled in place by each successful reply
    /// before it is handed to the shown panel.
    /// </summary>
    private SportPageData _pageData;
    /// <summary>
    /// Panel currently shown and the target of the next page reply; OnPreScroll replaces it with
    /// the panel the slide view moves to.
    /// </summary>
    private SportStartedItem _pageItem;

    /// <summary>
    /// Used here only for the console plane rotation applied on show.
    /// </summary>
    private YKVideoPlayPageData _videoPageData;

    #region 初始化及回收接口

    public override void OnCreate()
    {
        _videoPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        _view = viewGameobject.AddComponent<SportStartedView>();
        // The slide view gets its item count from GetTotalCount and reports scrolls and swipes
        // back here; the scroll bar's buttons and value changes are routed into the same slide
        // view.
        _view.SlideView.OnPreScrollCB += OnPreScroll;
        _view.SlideView.OnScrollCB += OnScrollOver;
        _view.SlideView.GetCount = GetTotalCount;
        _view.SlideView._onSwiper = OnSwiper;
        _view.ScrollBar.onDownClick = OnScrollBarClickDown;
        _view.ScrollBar.onUpClick = OnScrollBarClickUp;
        _view.ScrollBar.onScrollValueChange = OnScrollValueChange;
        _view.BtnTipsRetry.SetOnSelected(null, OnReload);
        _view.BtnClose.SetOnSelected(null, OnClose);
    }

    public override string AbName
    {
        get { return "yk_sport"; }
    }

    public override string AssetName
    {
        get { return "sportStartedView"; }
    }

    #endregion

    #region 页面生命周期接口

    public override void OnShow(ViewData data)
    {
        base.OnShow(data);
        viewGameobject.SetActive(true);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowBlockStarted();
        // ViewData content is expected to be a tag id string; content of any other type yields a
        // null tag.
        _currentTag = data.content as string;
        if (_videoPageData != null)
        {
            viewTransform.rotation = _videoPageData.CurConsolePlaneRotation;
        }

        // A fresh descriptor for each show, with an empty entry list; its module id tells the
        // panel which widget module to spawn.
        _pageData = new SportPageData
        {
            moduleId = 10012,
            _type = ModuleType.List,
            contentNum = CONTENT_SIZE,
            albumInfoList = new List<PsSportSquare>(0)
        };
        // Starts from whatever panel the slide view is showing; ReloadData then resets the index
        // to 0.
        _pageItem = _view.SlideView.GetShowItem() as SportStartedItem;
        ReloadData(_currentTag);
        // The title comes from the tag list cached in ProxyServer; if that list is not loaded yet,
        // the OnSportTagsLoaded message rebinds the title later.
        BindPageTitle();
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
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowBlockStarted();
        if (_view != null && _view.ScrollBar != null)
        {
            // Converts the 0-based scroll value back into a 1-based page and re-requests the page
            // that was showing, e.g. scroll value 2 reloads page 3.
            var scrollValue = _view.ScrollBar.scrollValue + 1;
            RequestData(_currentTag, scrollValue);
        }
    }

    #endregion

    #region 交互回调接口

    /// <summary>
    /// Runs before the slide view moves to panel. The old panel is hidden unless it is the same
    /// object, the new one becomes the target of the next reply, and page startIndex + 1 is
    /// requested, e.g. index 0 asks for page 1.
    /// </summary>
    private void OnPreScroll(SlideView.SlidePanel panel, uint startIndex)
    {
        if ((_pageItem != null) && (_pageItem != (SportStartedItem)panel))
        {
            _pageItem.SetVisible(false);
        }
        _pageItem = (SportStartedItem)panel;
        _pageItem.SetVisible(true);
        RequestData(_currentTag, ((int)startIndex) + 1);
    }

    /// <summary>
    /// When the scroll lands on the last known page, e.g. index 2 of 3 pages, page 4 is requested
    /// as a preload. Its reply only refreshes the page count, which lets the list grow past its
    /// current end.
    /// </summary>
    protected void OnScrollOver(SlideView.SlidePanel panel, uint startIndex)
    {
        if ((startIndex + 1) == _pageCount)
        {
            RequestData(_currentTag, _pageCount + 1, true);
        }
    }

    /// <summary>
    /// The down button moves the slide view UP, toward later pages, and is logged as a page flip
    /// with false.
    /// </summary>
    private void OnScrollBarClickDown()
    {
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnStartedClickPageFlip(false);
        _view.SlideView.MoveByButtonQuick(VRInput.SwipeDirection.UP);
    }

    private void OnScrollBarClickUp()
    {
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnStartedClickPageFlip(true);
        _view.SlideView.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
    }

    /// <summary>
    /// value is the 0-based index the scroll bar was set to. CurIndex is placed one step short of
    /// it on the side it is approached from, then a quick move is made toward it. For example,
    /// going from 0 to 3 sets CurIndex to 2 and moves UP.
    /// </summary>
    private void OnScrollValueChange(int value)
    {
        var view = _view.SlideView;
        if (value == view.CurIndex)
        {
            return;
        }

        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnStartedScrollBarClick();
        if (value > view.CurIndex)
        {
            view.CurIndex = (uint)(value - 1);
            view.MoveByButtonQuick(VRInput.SwipeDirection.UP);
        }
        else
        {
            view.CurIndex = (uint) (value + 1);
            view.MoveByButtonQuick(VRInput.SwipeDirection.DOWN);
        }
    }

    /// <summary>
    /// Only logs swipe statistics: UP is logged as false and DOWN as true, and other directions are
    /// ignored.
    /// </summary>
    private void OnSwiper(VRInput.SwipeDirection direction)
    {
        if (direction == VRInput.SwipeDirection.UP)
        {
            YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnStartedScroll(false);
        }
        else if (direction == VRInput.SwipeDirection.DOWN)
        {
            YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnStartedScroll(true);
        }
    }

    private uint GetTotalCount()
    {
        return (uint) _pageCount;
    }

    /// <summary>
    /// Retry button handler; besides reloading this list, it asks the preview view to reload the
    /// same tag.
    /// </summary>
    private void OnReload(object param)
    {
        ReloadData(_currentTag);
        SendMessageReload(_currentTag);
    }

    #endregion

    #region 数据接口

    /// <summary>
    /// Clears the slide index and the scroll bar, shows the loading state and requests page 1,
    /// which also clears _noMoreData.
    /// </summary>
    private void ReloadData(string tag)
    {
        ResetSwiper();
        _view.ShowReload();
        RequestData(tag, 1);
    }

    /// <summary>
    /// A page 1 request always goes out, while any later page is dropped once _noMoreData is set. A
    /// preload replaces only _preloadToken; a normal request replaces _token and zeroes
    /// _preloadToken.
    /// </summary>
    private void RequestData(string tag, int pageNo, bool preload = false)
    {
        if (pageNo == 1)
        {
            _noMoreData = false;
        }
        else if (_noMoreData)
        {
            return;
        }

        _currentTag = tag;
        var requestToken = ProxyServer.Inst.GetToken();
        if (preload)
        {
            _preloadToken = requestToken;
        }
        else
        {
            _token = requestToken;
            _preloadToken = 0;
        }
        // The callback picks its handler from the captured preload flag and page number, but it
        // reads _currentTag when the reply arrives.
        ProxyServer.Inst.PrepareSportStarted(requestToken, (uint token, int ret) =>
        {
            if (preload)
            {
                OnPostPreload(token, ret, pageNo, _currentTag);
            }
            else
            {
                OnPostRequest(token, ret, pageNo, _currentTag);
            }
        }, tag, pageNo, CONTENT_SIZE);
    }

    /// <summary>
    /// Ignores replies superseded by a newer request, then handles the error codes before reading
    /// the page from ProxyServer's cache.
    /// </summary>
    private void OnPostRequest(uint token, int ret, int page, string tag)
    {
        if (token != _token)
        {
            return;
        }

        // Hiding the loading state also hides the shown panel through the view's slide setter,
        // which is why the panel is made visible again after binding.
        _view.ShowLoading(false);
        if (ret == 11)
        {
            _view.ShowErrorTips(true, "Oops, 当前无网络连接请检查");
            return;
        }
        // This code restarts from page 1 and also asks the preview view to reload the tag.
        if (ret == 700002) {
            ReloadData(tag);
            SendMessageReload(tag);
            return;
        }
        if (ret != 0)
        {
            _view.ShowErrorTips(true, "Oops, 网络异常请重试");
            return;
        }

        var datas = ProxyServer.Inst.GetSportStarted(tag, page, CONTENT_SIZE);
        // An empty page marks the end of the list. On page 1 the count drops to 0 and the empty
        // tip is shown; on a later page the current display stays as it is.
        if (ListUtil.IsEmpty(datas))
        {
            _noMoreData = true;
            if (page == 1)
            {
                _pageCount = 0;
                _view.ShowEmptyTips(true);
            }
            return;
        }

        // Holds the result of the validity check on the current tag, and every card on the page
        // receives it as CardTag.
        _pageData.cardTag = StringUtil.IsNotValid(_currentTag);
        // Global index of the page's first entry, e.g. page 3 starts at 12.
        _pageData.startIndex = (page - 1) * CONTENT_SIZE;
        // The list is refilled in place. The panel may already hold this same descriptor, in which
        // case it only updates its cards.
        _pageData.albumInfoList.Clear();
        _pageData.albumInfoList.AddRange(datas);

        _pageItem.SetVisible(true);
        _pageItem.InitData(_pageData);
        _pageItem.SetColliderEnable(true);
        _pageItem.SetAlpha(1);

        var totalCount = ProxyServer.Inst.GetSportStartedCount(tag);
        // Ceiling division: 13 entries give (13 + 5) / 6 = 3 pages, and 0 entries give 0.
        _pageCount = (totalCount + CONTENT_SIZE - 1)/CONTENT_SIZE;

        BindScrollValue(_pageCount, page);
        _view.ScrollBar._cachedGo.SetActive(true);
        _view.HideTips();
    }

    /// <summary>
    /// 通知赛事预览页更新某个tag数据
    /// </summary>
    private void SendMessageReload(string tagId)
    {
        var data = new UIMessageData(MessageKey.SportReloadData, tagId);
        YKViewManager.GetInstance().SendMessageToView(YKViewType.SportPreview, data);
    }

    /// <summary>
    /// Applies a preload reply only if it is still the latest preload and it succeeded; it
    /// refreshes the page count but binds no entries. Passing page - 1 keeps the scroll bar on the
    /// current index: after preloading page 4, the scroll value becomes 3 - 1 = 2.
    /// </summary>
    private void OnPostPreload(uint token, int ret, int page, string tag)
    {
        if (token != _preloadToken || ret != 0)
        {
            return;
        }

        var totalCount = ProxyServer.Inst.GetSportStartedCount(tag);
        _pageCount = (totalCount + CONTENT_SIZE - 1)/CONTENT_SIZE;
        BindScrollValue(_pageCount, page - 1);
    }

    #endregion

    #region 滚动条

    /// <summary>
    /// Scroll bar values are 0-based: 3 pages with page 2 shown give maxValue 2 and scrollValue 1.
    /// </summary>
    private void BindScrollValue(int maxValue, int scrollValue)
    {
        _view.ScrollBar.maxValue = maxValue - 1;
        _view.ScrollBar.scrollValue = scrollValue - 1;
    }

    /// <summary>
    /// Returns the slider and the scroll bar to the first position, with maxValue 0 until a reply
    /// sets the real range.
    /// </summary>
    private void ResetSwiper()
    {
        _view.SlideView.CurIndex = 0;
        _view.ScrollBar.maxValue = 0;
        _view.ScrollBar.scrollValue = 0;
    }

    #endregion

    public override void OnMessage(UIMessageData messageData)
    {
        // Messages are ignored unless the view is shown.
        if (ViewStatus != ViewStatus.Show)
        {
            return;
        }

        if (messageData.messageKey == MessageKey.OnSportTagChanged)
        {
            var tagInfo = messageData.messageContent as SportTagInfo;
            // A missing tag, a missing id or the tag already loaded causes no reload.
            if ((tagInfo == null) || (tagInfo.id == null) || tagInfo.id.Equals(_currentTag))
            {
                return;
            }
            _view.PageTitle = tagInfo.name;
            ReloadData(tagInfo.id);
        }
        else if (messageData.messageKey == MessageKey.SportReloadData)
        {
            ReloadData(_currentTag);
        }
        else if (messageData.messageKey == MessageKey.OnPlayNext)
        {
            // OnPlayNext only logs a shutdown statistic.
            YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnSystemShutdown();
        }
        else if(messageData.messageKey == MessageKey.OnSportTagsLoaded)
        {
            BindPageTitle();
        }
    }

    /// <summary>
    /// A tag not found in ProxyServer sets a null title, which the view shows as its default label.
    /// </summary>
    private void BindPageTitle()
    {
        var tagInfo = ProxyServer.Inst.GetSportTag(_currentTag);
        _view.PageTitle = tagInfo == null ? null : tagInfo.name;
    }

    /// <summary>
    /// Logs the back action and returns to the previous page.
    /// </summary>
    private void OnClose(object param)
    {
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnBack();
        YKPageManager.GetInstance().SwitchToPreviousPage(false);
    }
}

/// <summary>
/// Describes one page for SportStartedItem: the widget module to use, the card cap, the global
/// index of the first entry, the entries, and a tag object copied onto each card.
/// </summary>
public class SportPageData
{
    public int moduleId;
    public int contentNum;
    public int startIndex;
    public ModuleType _type;
    public List<PsSportSquare> albumInfoList;
    public object cardTag;
}
