/*
 * Holds the UI of the started-events page. Awake resolves every element under the content child by
 * path, configures the slide view and its two panels, and exposes the slide view, scroll bar and
 * buttons to the controller. The public tip methods switch between loading, error-with-retry and
 * empty states by writing private set-only properties, each of which toggles a group of graphics.
 * The error and empty tips share one text graphic, so the order of those writes decides whether
 * the text ends up shown.
 */
using ValleTra;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

public class SportStartedView : MonoBehaviour
{
    private const string TEXT_TIPS_EMPTY = "无可回看赛事";
    private const string TEXT_PAGE_TITLE = "{0}赛事";
    
    public SlideView SlideView;
    public MenuButton BtnClose;

    private SportStartedItem _prePage, _nextPage;


    public YKScrollBar ScrollBar;

    public MenuButton BtnTipsRetry;
    private Image _imgTipsEmptyIcon;
    private Image _imgTipsErrorIcon;
    private Text _txtTipsText;
    private Image _imgTipsRetryBg;
    private Collider _colliderTipsRetry;
    private Image _imgTipsRetryIcon;
    private Text _txtTipsRetryText;
    private Image _imgLoading;

    private Text _txtPageTitle;
    private Image _imgPageTitleBg;

    private Transform _contentTransform;


    private void Awake()
    {
        // Every single-argument GetElementComponent lookup starts from this child, so it has to be
        // found before any other lookup.
        _contentTransform = transform.Find("content");

        _txtPageTitle = GetElementComponent<Text>("sportTitle");
        _imgPageTitleBg = GetElementComponent<Image>("sportTitleBg");

        SlideView = GetElementComponent<SlideView>("sportSwiperView");
        SlideView.Reset();
        SlideView.IsEnabled = true;
        SlideView.MoveFactor = 28;
        SlideView.FadeOutAlpha = 0.0f;
        // Each of the two panels keeps a reference to the slide view.
        _prePage = GetElementComponent<SportStartedItem>("sportSwiperView/prePage");
        _prePage.SetSlideView(SlideView);
        _nextPage = GetElementComponent<SportStartedItem>("sportSwiperView/nextPage");
        _nextPage.SetSlideView(SlideView);
        BtnClose = GetElementComponent<MenuButton>("sportSwiperView/launcherBtnCloseBg");
        var imgBtnCloseIcon = GetElementComponent<Image>("sportSwiperView/launcherBtnCloseIcon");
        // The close icon is registered with the close button's pop-up effect together with the
        // button background.
        var popUp = YKViewHelper.AddYKButtonPopUpEffect(BtnClose.gameObject);
        popUp.AddPopUpTransform(imgBtnCloseIcon.transform);
        ScrollBar = GetElementComponent<YKScrollBar>("sportSwiperView/launcherScrollBar");

        var transTipsView = GetElementComponent<Transform>("sportsTipsView");
        _imgTipsEmptyIcon = GetElementComponent<Image>(transTipsView, "sportsTipsEmptyIcon");
        _imgTipsErrorIcon = GetElementComponent<Image>(transTipsView, "sportsTipsErrorIcon");
        _txtTipsText = GetElementComponent<Text>(transTipsView, "sportsTipsText");
        _imgTipsRetryBg = GetElementComponent<Image>(transTipsView, "sportsRetryBg");
        // The retry button sits on the retry background, and its collider is toggled together with
        // the retry graphics.
        _colliderTipsRetry = _imgTipsRetryBg.GetComponent<Collider>();
        BtnTipsRetry = _imgTipsRetryBg.GetComponent<MenuButton>();
        _imgTipsRetryIcon = GetElementComponent<Image>(transTipsView, "sportsRetryIcon");
        _txtTipsRetryText = GetElementComponent<Text>(transTipsView, "sportsRetryText");
        _imgLoading = GetElementComponent<Image>(transTipsView, "sportsLoading");
    }

    #region 提示文字

    public string PageTitle
    {
        set
        {
            // An invalid title falls back to "全部". The background is then widened to the text's
            // preferred width plus 67.
            value = StringUtil.IsNotValid(value) ? "全部" : value;
            _txtPageTitle.text = string.Format(TEXT_PAGE_TITLE, value);
            var bgSize = _imgPageTitleBg.rectTransform.sizeDelta;
            bgSize.x = _txtPageTitle.preferredWidth + 67;
            _imgPageTitleBg.rectTransform.sizeDelta = bgSize;
        }
    }


    /// <summary>
    /// Leaves the loading indicator as it is.
    /// </summary>
    public void HideTips()
    {
        _tipsRetryEnable = _tipsErrorEnable = _tipsEmptyEnable = false;
    }

    /// <summary>
    /// With show true, the empty icon and loading are hidden, and the error icon, message and retry
    /// button are shown. The empty setter runs first because it also turns off the shared text,
    /// which the error setter then turns back on.
    /// </summary>
    public void ShowErrorTips(bool show, string text)
    {
        _tipsEmptyEnable = _loadingEnable = !show;
        _tipsErrorEnable = _tipsRetryEnable = show;
        if (show)
        {
            _txtTipsText.text = text;
        }
        _slideEnable = !show;
    }

    /// <summary>
    /// With show true, error, retry and loading are hidden before the empty icon and text are
    /// shown, so the shared text ends up visible with the empty message.
    /// </summary>
    public void ShowEmptyTips(bool show)
    {
        _tipsErrorEnable = _tipsRetryEnable = _loadingEnable = !show;
        _tipsEmptyEnable = show;
        if (show)
        {
            _txtTipsText.text = TEXT_TIPS_EMPTY;
        }
        _slideEnable = !show;
    }

    /// <summary>
    /// Loading state used when a reload starts; the scroll bar is hidden along with the shown
    /// panel.
    /// </summary>
    public void ShowReload()
    {
        ShowLoading(true);
        _slideEnable = false;
    }

    /// <summary>
    /// Turning loading on hides all tips. Turning it off shows the scroll bar through _slideEnable
    /// but leaves the tips unchanged.
    /// </summary>
    public void ShowLoading(bool show)
    {
        if (show)
        {
            _tipsEmptyEnable = _tipsErrorEnable = _tipsRetryEnable = false;
        }

        _loadingEnable = show;

        if (!show)
        {
            _slideEnable = true;
        }
    }

    /// <summary>
    /// Hides the panel the slide view is showing, whatever the value; only the scroll bar follows
    /// the value.
    /// </summary>
    private bool _slideEnable
    {
        set
        {
            if (SlideView.GetShowItem() != null)
            {
                SlideView.GetShowItem().SetVisible(false);
            }
            ScrollBar.gameObject.SetActive(value);
        }
    }

    private bool _tipsEmptyEnable
    {
        set { ShowGraphics(value, _imgTipsEmptyIcon, _txtTipsText); }
    }

    private bool _tipsErrorEnable
    {
        set { ShowGraphics(value, _imgTipsErrorIcon, _txtTipsText); }
    }

    /// <summary>
    /// The collider follows the graphics, so the retry button can be selected only while it is
    /// visible.
    /// </summary>
    private bool _tipsRetryEnable
    {
        set
        {
            ShowGraphics(value, _imgTipsRetryBg, _imgTipsRetryIcon, _txtTipsRetryText);
            _colliderTipsRetry.enabled = value;
        }
    }

    private bool _loadingEnable
    {
        set { ShowGraphics(value, _imgLoading); }
    }


    #endregion

    /// <summary>
    /// Resets both panels, which returns their spawned modules to the pool.
    /// </summary>
    public void Reset()
    {
        if (_prePage != null)
        {
            _prePage.Reset();
        }

        if (_nextPage != null)
        {
            _nextPage.Reset();
        }
    }

    /// <summary>
    /// Null entries are skipped, so one missing element doesn't stop the others from being toggled.
    /// </summary>
    private static void ShowGraphics(bool show, params Graphic[] views)
    {
        foreach (var graphic in views)
        {
            if (graphic != null)
            {
                graphic.enabled = show;
            }
        }
    }


    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(_contentTransform, childname);
    }

    private T GetElementComponent<T>(Transform parent, string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(parent, childname);
    }
}
