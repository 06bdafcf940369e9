/*
 * Holds the preview page's list, scrollbar, page title and a shared tips area, found by child
 * names in Awake. The tips area has empty and error icons, one message text, a retry button and a
 * loading image. The controller switches between states with ShowReload, ShowLoading,
 * ShowErrorTips, ShowEmptyTips and HideTips. Each of these writes write-only flags whose setters
 * enable or disable graphics, and most also switch the list and scrollbar on or off. The empty and
 * error flags both drive _txtTipsText, so the order of assignments decides whether the text ends
 * up visible.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using Object = UnityEngine.Object;

public class SportPreviewView : MonoBehaviour
{

    public UIScrollPanel ScrollPanel;
    public YKControl_ScrollView ScrollView;
    private GameObject _listView;
    private GameObject _scrollBar;
    public MenuButton BtnTipsRetry;
    private Text _txtPageTitle;
    private Image _imgTipsEmptyIcon;
    private Image _imgTipsErrorIcon;
    private Text _txtTipsText;
    private Image _imgTipsRetryBg;
    private Collider _colliderTipsRetry;
    private Image _imgTipsRetryIcon;
    private Text _txtTipsRetryText;
    private Image _imgLoading;


    private void Awake()
    {
        Transform tran = transform.Find("content");

        _listView = tran.Find("listView").gameObject;
        ScrollPanel = _listView.GetComponent<UIScrollPanel>();
        ScrollView = _listView.GetComponent<YKControl_ScrollView>();
        _scrollBar = tran.Find("m_scrollbar").gameObject;

        _txtPageTitle = GetElementComponent<Text>(tran, "sportsTrailNoticeText");
        Transform tipsView = tran.Find("sportsTipsView");
        _imgTipsEmptyIcon = GetElementComponent<Image>(tipsView, "sportsTipsEmptyIcon");
        _imgTipsErrorIcon = GetElementComponent<Image>(tipsView, "sportsTipsErrorIcon");
        _txtTipsText = GetElementComponent<Text>(tipsView, "sportsTipsText");
        _imgTipsRetryBg = GetElementComponent<Image>(tipsView, "sportsRetryBg");
        // The retry button's collider and MenuButton sit on the same object as its background
        // image.
        _colliderTipsRetry = _imgTipsRetryBg.GetComponent<Collider>();
        BtnTipsRetry = _imgTipsRetryBg.GetComponent<MenuButton>();
        _imgTipsRetryIcon = GetElementComponent<Image>(tipsView, "sportsRetryIcon");
        _txtTipsRetryText = GetElementComponent<Text>(tipsView, "sportsRetryText");
        _imgLoading = GetElementComponent<Image>(tipsView, "sportsLoading");

        // Starts with all tips and the loading image hidden and the list active.
        HideTips();
        ShowLoading(false);
    }

    //隐藏提示
    public void HideTips()
    {
        // Leaves the loading image and the list as they are.
        _tipsRetryEnable = _tipsErrorEnable = _tipsEmptyEnable = false;
    }

    private const string TEXT_TIPS_EMPTY = "暂无赛事排期";
    private const string TEXT_PAGE_TITLE = "{0}赛事预告";
    //标题
    public void ShowPageTitle(string tagName)
    {
        // An invalid name, such as null, becomes "全部" and gives the title "全部赛事预告".
        tagName = StringUtil.IsNotValid(tagName) ? "全部" : tagName;
        _txtPageTitle.text = string.Format(TEXT_PAGE_TITLE, tagName);
    }

    //网络连接错误提示
    public void ShowErrorTips(bool show, string text)
    {
        // Chained assignments run right to left. For show = true, _tipsEmptyEnable turns the
        // shared text off, and _tipsErrorEnable then turns it back on.
        _loadingEnable = _tipsEmptyEnable = !show;
        _tipsRetryEnable = _tipsErrorEnable = show;
        if (show)
        {
            _txtTipsText.text = text;
        }

        _listView.SetActive(!show);
        _scrollBar.SetActive(!show);
    }

    //无数据提示
    public void ShowEmptyTips(bool show)
    {
        // The error flag turns the shared text off before _tipsEmptyEnable turns it back on when
        // show is true.
        _tipsRetryEnable = _tipsErrorEnable = _loadingEnable = !show;
        _tipsEmptyEnable = show;
        if (show)
        {
            _txtTipsText.text = TEXT_TIPS_EMPTY;
        }
        _listView.SetActive(!show);
        _scrollBar.SetActive(!show);
    }

    //重新获取信息
    public void ShowReload()
    {
        // ShowLoading(true) clears the tips but does not hide the list, so this method hides the
        // list and scrollbar itself.
        ShowLoading(true);
        _listView.SetActive(false);
        _scrollBar.SetActive(false);
    }

    //显示加载loading
    public void ShowLoading(bool show)
    {
        if (show)
        {
            _tipsRetryEnable = _tipsErrorEnable = _tipsEmptyEnable = false;
        }

        _loadingEnable = show;

        // Hiding the loading image always reactivates the list and scrollbar. Callers that then
        // show error or empty tips turn them off again.
        if (!show)
        {
            _listView.SetActive(true);
            _scrollBar.SetActive(true);
        }
    }

    /// <summary>
    /// This and the flags below are write-only. Setting one changes visibility at once, and none
    /// remembers its state.
    /// </summary>
    private bool _tipsEmptyEnable
    {
        set
        {
            ShowGraphics(value, _imgTipsEmptyIcon, _txtTipsText);
        }
    }

    private bool _tipsErrorEnable
    {
        set
        {
            ShowGraphics(value, _imgTipsErrorIcon, _txtTipsText);
        }
    }

    private bool _tipsRetryEnable
    {
        set
        {
            ShowGraphics(value, _imgTipsRetryBg, _imgTipsRetryIcon, _txtTipsRetryText);
            // The collider follows the button's visibility so a hidden retry button cannot be
            // selected.
            _colliderTipsRetry.enabled = value;
        }
    }

    private bool _loadingEnable
    {
        set
        {
            ShowGraphics(value, _imgLoading);
        }
    }

    private static void ShowGraphics(bool show, params Graphic[] views)
    {
        foreach (Graphic v in views)
        {
            v.enabled = show;
        }
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }

    //获取子节点组件
    private T GetElementComponent<T>(Transform parent, string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(parent, childname);
    }
}
