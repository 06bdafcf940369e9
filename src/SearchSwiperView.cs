/*
 * Builds the vertical paged list on the search result screen: a SlideView moving between two
 * SearchPageItem pages, a scroll bar, and a close button with a pop-up effect. BindStaticPro adds
 * the SlideView and both page components at runtime and finds the close button parts.
 * BindDynamicPro, called from Awake, hands the SlideView to both pages and attaches the pop-up
 * effect, so it relies on those fields being set first. Reset clears both pages.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using ValleTra;

public class SearchSwiperView : MonoBehaviour
{
    public GameObject _cachedGo;
    public Transform _cachedTf;

    public SlideView slideView;
    public Image _launcherBtnCloseBg;
    public Image _launcherBtnCloseIcon;
    //页面节点
    public SearchPageItem _prePage;
    public SearchPageItem _nextPage;
    //关闭按钮
    public MenuButton _closeBtn;
    public Collider _closeCollider;

    public YKScrollBar _scrollBar;

    private YKButtonPopUpEffect _effectBtn;
    void Awake()
    {
        _cachedGo = gameObject;
        _cachedTf = transform;
        BindDynamicPro();
    }

    /// <summary>
    /// Hides or shows the close button as a whole: both images and the collider, so a hidden button
    /// cannot be hit.
    /// </summary>
    public bool closeButtonVisiable
    {
        set
        {
            _launcherBtnCloseBg.enabled = value;
            _closeCollider.enabled = value;
            _launcherBtnCloseIcon.enabled = value;
        }
    }

    /// <summary>
    /// Adds components at runtime rather than reading them from the prefab; prePage and nextPage
    /// must exist as direct children.
    /// </summary>
    private void BindStaticPro()
    {
        slideView = gameObject.AddComponent<SlideView>();
        Transform prepage = transform.Find("prePage");
        _prePage = prepage.gameObject.AddComponent<SearchPageItem>();
        Transform nextpage = transform.Find("nextPage");
        _nextPage = nextpage.gameObject.AddComponent<SearchPageItem>();

        _launcherBtnCloseBg = GetElementComponent<Image>("launcherBtnCloseBg");
        _launcherBtnCloseIcon = GetElementComponent<Image>("launcherBtnCloseIcon");

        //动态修改界面:添加menubutton组件
        _closeBtn = YKViewHelper.AddMenuButton(_launcherBtnCloseBg.gameObject);
        _closeCollider = _launcherBtnCloseBg.GetComponent<Collider>();
    }
    private void BindDynamicPro()
    {
        // Both pages share one SlideView, which swaps between them while paging.
        _prePage.SetSlideView(slideView);
        _nextPage.SetSlideView(slideView);

        _effectBtn = YKViewHelper.AddYKButtonPopUpEffect(_closeBtn.gameObject);
        _effectBtn.AddPopUpTransform(_launcherBtnCloseIcon.transform);
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }

    /// <summary>
    /// Returns early while _prePage is unset, meaning the pages have not been bound yet.
    /// </summary>
    public void Reset()
    {
        if (_prePage == null)
        {
            return;
        }
        _prePage.Reset();
        _nextPage.Reset();
    }
}
