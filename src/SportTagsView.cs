/*
 * Drives a sports tag list panel that switches between three states: the scrolling list, a loading
 * image, and an error message with a retry button. Awake finds the list viewport and the tips
 * panel under "content" by fixed child names, then hides both. The public methods then set
 * combinations of three write-only flags. The loading and error flags switch the tips panel on but
 * never off; only ShowScroll deactivates it. Until a caller invokes one of the public methods,
 * nothing is visible.
 */
using ValleTra;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;


public class SportTagsView : MonoBehaviour
{
    public const string TEXT_TAG_ALL = "全部";

    public UIScrollPanel ScrollPanel;
    public YKControl_ScrollView ScrollView;
    public MenuButton BtnRetry;

    private Text _txtTipsText;
    private Image _imgTipsRetryBg;
    private Text _txtTipsRetryText;
    private Image _imgTipsRetryIcon;
    private Transform _transformContent;
    private Transform _transformTips;
    private GameObject _goListView;
    private Image _imgLoading;
    private Collider _colliderTipsRetry;

    /// <summary>
    /// Each lookup uses a fixed child name, so renaming a child in the prefab breaks Awake at that
    /// line. The retry collider and MenuButton come from the same object as the retry background
    /// image, which lets the error flag switch clicking on and off together with the graphics.
    /// </summary>
    private void Awake()
    {
        ScrollPanel = GetComponentInChildren<UIScrollPanel>();
        ScrollView = GetComponentInChildren<YKControl_ScrollView>();
        _transformContent = transform.Find("content");
        _transformTips = _transformContent.Find("sportsTipsView");
        _txtTipsText = GetElementComponent<Text>(_transformTips, "sportsTipsText");
        _imgTipsRetryBg = GetElementComponent<Image>(_transformTips, "sportsRetryBg");
        _colliderTipsRetry = _imgTipsRetryBg.GetComponent<Collider>();
        BtnRetry = _imgTipsRetryBg.GetComponent<MenuButton>();
        _imgTipsRetryIcon = GetElementComponent<Image>(_transformTips, "sportsRetryIcon");
        _txtTipsRetryText = GetElementComponent<Text>(_transformTips, "sportsRetryText");
        _imgLoading = GetElementComponent<Image>(_transformTips, "sportsLoading");
        _goListView = _transformContent.Find("Viewport").gameObject;

        ShowScroll(false);
    }

    /// <summary>
    /// Hides the list and the error graphics and shows the loading image; the loading setter also
    /// reactivates the tips panel.
    /// </summary>
    public void ShowReload()
    {
        _slideEnable = _tipsErrorEnable = false;
        _loadingEnable = true;
    }

    /// <summary>
    /// The tips panel is deactivated whatever the value of show. Its graphics keep their enabled
    /// states, so whatever they were set to before shows again when a setter next activates the
    /// panel.
    /// </summary>
    public void ShowScroll(bool show)
    {
        _slideEnable = show;
        _transformTips.gameObject.SetActive(false);
    }

    /// <summary>
    /// With true, the list and the loading image are hidden and the error text, retry graphics and
    /// retry collider are shown; with false, each of these flags is inverted.
    /// </summary>
    public void ShowErrorTips(bool show)
    {
        _slideEnable = _loadingEnable = !show;
        _tipsErrorEnable = show;
    }

    /// <summary>
    /// Write-only; true activates the tips panel and enables the loading image, while false only
    /// disables the image and leaves the panel active.
    /// </summary>
    bool _loadingEnable
    {
        set
        {
            if (value)
            {
                _transformTips.gameObject.SetActive(true);
            }
            ShowGraphics(value, _imgLoading);
        }
    }

    bool _slideEnable
    {
        set
        {
            _goListView.SetActive(value);
        }
    }

    /// <summary>
    /// Same pattern as the loading flag, applied to the four error graphics; the collider follows
    /// the same value, so the retry button can only be hit while the error is visible.
    /// </summary>
    bool _tipsErrorEnable
    {
        set
        {
            if (value)
            {
                _transformTips.gameObject.SetActive(true);
            }
            ShowGraphics(value, _txtTipsText, _imgTipsRetryBg, _txtTipsRetryText, _imgTipsRetryIcon);
            _colliderTipsRetry.enabled = value;
        }
    }

    /// <summary>
    /// Only toggles Graphic.enabled; the GameObjects stay active.
    /// </summary>
    static void ShowGraphics(bool show, params Graphic[] views)
    {
        foreach (var item in views)
        {
            item.enabled = show;
        }
    }

    T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(this.transform, childname);
    }
    T GetElementComponent<T>(Transform parent, string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(parent, childname);
    }
}
