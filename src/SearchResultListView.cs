/*
 * Holds references to the search result panel's child widgets and exposes setters that show or
 * hide groups of them. Awake caches its own object and transform, then BindProperty looks each
 * child up by a path relative to this transform. AddMenuButton runs after that because it attaches
 * menu buttons to objects BindProperty has found. The tab texts, tab buttons and tab colliders are
 * built in the same index order, so index i in each list refers to the same tab.
 * SearchResultListCtrl reads these fields and calls the setters, and the panel itself holds no
 * search logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using UIEffectTools_QY;

public class SearchResultListView : MonoBehaviour
{
    public GameObject _cachedGo;
    public Transform _cachedTf;

    //  title
    public Image _searchBg;
    public Image _searchIcon;
    public Text _searchText;
    public Text _searchOtherText;
    public UIGradientAdvantance _gradient;

    public List<Text> _tabTextList;

    //  main
    private GameObject _empty;
    public Text _emptyText;

    public MenuButton _searchBtn;
    /// <summary>
    /// Number of tabs. BindProperty expects children named searchResultModuleText1 up to
    /// searchResultModuleText3, and the same count sizes the button and collider lists.
    /// </summary>
    public const int _totalTab = 3;
    public List<MenuButton> _tabBtnList;
    public List<BoxCollider> _tabBoxColliderList;
    //  end

    //  about close
    public Image _launcherBtnBg;
    public Image _closeBtnImage;
    public MenuButton _closeBtn;
    //  end

    public SearchSwiperView _swiperView;

    public MenuButton _searchEffect;
    public BoxCollider _searchTextCollider;

    public Image _launcherLineImage;

    public Transform _launcherLineTransform;

    public Image _searchResultTextFocussedBgImage;
    public Transform _searchResultTextFocussedBgTransfrom;

    /// <summary>
    /// Lower bound in pixels for the title background width, so a short query still gets a
    /// background at least this wide.
    /// </summary>
    private const int _minTextBgWidth = 132;
    /// <summary>
    /// Padding added to the text's preferred width when searchText sizes the title background.
    /// </summary>
    private const int _addWidth = 70;

    /// <summary>
    /// BindProperty must run before AddMenuButton, since the buttons are attached to objects found
    /// there.
    /// </summary>
    void Awake()
    {
        _cachedGo = gameObject;
        _cachedTf = transform;
        BindProperty();
        AddMenuButton();
    }

    private void BindProperty()
    {
        _searchBg = GetElementComponent<Image>("searchResultTitleBg");
        _gradient = GetElementComponent<UIGradientAdvantance>("searchResultTitleBg");
        // The gradient starts off; the controller turns it on only while the title is hovered.
        _gradient.enabled = false;
        _searchIcon = GetElementComponent<Image>("searchResultTitleBg/searchResultIcon");
        _searchText = GetElementComponent<Text>("searchTexts/searchResultText");
        _searchOtherText = GetElementComponent<Text>("searchTexts/searchResultTextOther");
        // The alternative title text stays hidden until the controller's hover handler swaps it in
        // for the query text.
        _searchOtherText.enabled = false;
        _launcherLineImage = GetElementComponent<Image>("launcherLine");
        _launcherLineTransform = _launcherLineImage.transform;
        _searchResultTextFocussedBgImage = GetElementComponent<Image>("searchResultTextFocussedBg");
        _searchResultTextFocussedBgTransfrom = _searchResultTextFocussedBgImage.transform;

        _tabTextList = new List<Text>();
        for (int i = 0; i < _totalTab; i++)
        {
            // i + 1 turns the zero-based index into the one-based suffix of the child name, e.g. i
            // = 0 finds searchResultModuleText1.
            Text text = GetElementComponent<Text>("searchTexts/searchResultModuleText" + (i + 1).ToString());
            _tabTextList.Add(text);
        }

        // Kept as a GameObject because emptyVisiable toggles the whole empty-state subtree with
        // SetActive.
        _empty = transform.Find("searchResultEmpty").gameObject;
        _emptyText = GetElementComponent<Text>("searchTexts/searchResultEmptyText");

        _swiperView = GetElementComponent<SearchSwiperView>("searchSwiperView");
        _launcherBtnBg = GetElementComponent<Image>("searchResultEmpty/launcherBtnCloseBg");
        _closeBtnImage = GetElementComponent<Image>("searchResultEmpty/launcherBtnCloseIcon");
    }

    private void AddMenuButton()
    {
        _closeBtn = YKViewHelper.AddMenuButton(_launcherBtnBg.gameObject);
        YKButtonPopUpEffect effect = YKViewHelper.AddYKButtonPopUpEffect(_closeBtn.gameObject);
        effect.AddPopUpTransform(_closeBtnImage.transform);

        // _searchBtn and _searchEffect are both added on the search text's object; the controller
        // uses the first for selection (search again) and the second for hover in and out.
        _searchBtn = YKViewHelper.AddMenuButton(_searchText.gameObject);
        _searchEffect = YKViewHelper.AddMenuButton(_searchText.gameObject);
        // This collider is resized by searchText so the clickable area matches the title
        // background.
        _searchTextCollider = _searchBtn.GetComponent<BoxCollider>();

        _tabBtnList = new List<MenuButton>();
        _tabBoxColliderList = new List<BoxCollider>();
        for (int i = 0; i < _totalTab; ++i)
        {
            // Index i here lines up with _tabTextList[i] and _tabBoxColliderList[i].
            MenuButton btn = YKViewHelper.AddMenuButton(_tabTextList[i].gameObject);
            _tabBtnList.Add(btn);
            BoxCollider collider = btn.GetComponent<BoxCollider>();
            _tabBoxColliderList.Add(collider);
        }
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }

    /// <summary>
    /// Hiding the tab row disables both the colliders, so gaze can no longer hit the tabs, and the
    /// texts. The focus highlight is only turned off here, never on, so showing the row again
    /// leaves the highlight to the hover handlers.
    /// </summary>
    public bool menuVisiable
    {
        set
        {
            for (int i = 0; i < _tabBoxColliderList.Count; i++)
            {
                _tabBoxColliderList[i].enabled = value;
                _tabTextList[i].enabled = value;
            }
            _launcherLineImage.enabled = value;
            if (!value)
            {
                _searchResultTextFocussedBgImage.enabled = value;
            }
        }
    }

    public bool searchResultTextFocussedVisiable
    {
        set
        {
            _searchResultTextFocussedBgImage.enabled = value;
        }
    }

    /// <summary>
    /// Toggles the empty-state subtree and the empty message together, since the message lives
    /// under a different parent.
    /// </summary>
    public bool emptyVisiable
    {
        set
        {
            _empty.gameObject.SetActive(value);
            _emptyText.enabled = value;
        }
    }

    /// <summary>
    /// Sets the title and widens its background to fit: the width is the larger of 132 and the
    /// preferred width plus 70, e.g. a text 40 wide gives max(132, 110) = 132, one 100 wide gives
    /// 170. The collider then takes the background's full size.
    /// </summary>
    public string searchText
    {
        set
        {
            _searchText.text = value;
            Vector2 s = _searchBg.rectTransform.sizeDelta;
            s.x = Mathf.Max(_minTextBgWidth, _searchText.preferredWidth + _addWidth);
            _searchBg.rectTransform.sizeDelta = s;
            _searchTextCollider.size = _searchBg.rectTransform.sizeDelta;
        }
    }
}
