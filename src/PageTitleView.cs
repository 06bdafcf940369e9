/*
 * Builds and lays out the launcher title bar: a main title with its background, left and right
 * labels, five gaze buttons (search, sign-in, user photo, history, download) and a nested subtitle
 * row. Awake looks up every element by child path under this object and adds each button with its
 * pop-up effect. It also prepares the avatar material and the search icon sprites. The title
 * setters then show or hide text and stretch backgrounds to fit. A controller adds this component,
 * wires the buttons and drives the setters, so every lookup must finish in Awake before any of
 * that happens.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

public class PageTitleView : MonoBehaviour
{
    /// <summary>
    /// Public so references can be held, but Awake overwrites this and the other element fields
    /// with lookups by child path, so values assigned beforehand do not survive.
    /// </summary>
    public Image _titlePoint;

    Text _mainTitle;

    public Image _searchBtnBg;
    public Image _searchBtnIcon;
    public Text _searchBtnText;
    public Image _searchBtnIconFocus;

    public Image _signImageBg;
    public Image _signInIcon;
    public Text _signInText;


    public Image _userBg;
    public Image _userIcon;
    public Text _userName;

    /// <summary>
    /// Texture taken from the user icon's material in Awake; the controller falls back to it when
    /// no user photo loads, and may fill it in later from an asset bundle.
    /// </summary>
    public Texture _userDefaultTexture;

    public Image _historyBg;
    public Image _historyIcon;
    public Text _historyText;

    public Image _downloadBG;
    public Image _downloadIcon;
    public Text _downloadText;

    /// <summary>
    /// Gaze buttons created in Awake; the controller attaches the select and long-press handlers to
    /// them after adding this component.
    /// </summary>
    public MenuButton _loginButton;
    public MenuButton _searchButton;
    public MenuButton _signOutButton;
    public MenuButton _historyButton;
    public MenuButton _downloadButton;

    public GameObject _vipIcon;

    public PageSubtitleView SubtitleView;


    /// <summary>
    /// The normal sprite is the search icon's starting sprite and the focus sprite is borrowed from
    /// the hidden focus image; OnSearchBtnOver and OnSearchBtnOut swap between them.
    /// </summary>
    private Sprite _normalSprite;
    private Sprite _focusSprite;

    private Image _launcherTitleTextBg;
    Text _leftTitle;
    Text _rightTitle;
    private Image _launcherTitleLeftTextBg;
    private Image _launcherTitleRightTextBg;

    /// <summary>
    /// Subtitle row bound to children of the same title object: InitComponents maps each subtitle
    /// element to its child path, and Awake calls Init right after construction.
    /// </summary>
    class PageTitleSubtitleView : PageSubtitleView
    {
        public PageTitleSubtitleView(Transform transform) : base(transform)
        {
        }

        protected override void InitComponents()
        {
            this.MainPoint = this.GetElementComponent<Image>("launcherTitleTextures/launcherModuleTitleDecorate");
            this.MainText = this.GetElementComponent<Text>("launcherTitleText/launcherModuleTitleText");
            this.MainTitleDot = this.GetElementComponent<Image>("launcherTitleTextures/launcherModulemoduleTitleDot");
            // The title dot Image and its Animator are found on the same child object.
            this.MainTitleAnimator = this.GetElementComponent<Animator>("launcherTitleTextures/launcherModulemoduleTitleDot");
            this.SecondaryBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherModuleBtnMoreBtnBtnBg");
            this.SecondaryText = this.GetElementComponent<Text>("launcherTitleText/launcherModuleBtnMoreText");
            this.AiIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherModuleBtnIconAi");
            this.ArrowIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherModuleBtnIcon");
            this.DislikeBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherModuleBtnDislikeBg");
            this.DislikeIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherModuleBtnDislikeicon");
            this.DislikeText = this.GetElementComponent<Text>("launcherTitleText/launcherModuleBtnDislikeText");
        }
    }

    /// <summary>
    /// Every element lookup runs before the button, pop-up and sprite steps below, because those
    /// steps dereference the fields found here.
    /// </summary>
    void Awake()
    {
        this._titlePoint = this.GetElementComponent<Image>("launcherTitleTextures/launcherTitleDecorate");
        this._mainTitle = this.GetElementComponent<Text>("launcherTitleText/launcherTitleText");

        this._searchBtnBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnSearchBg");
        this._searchBtnIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnSearchIcon");
        this._searchBtnText = this.GetElementComponent<Text>("launcherTitleText/launcherBtnSearchText");
        this._searchBtnIconFocus = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnSearchIconFocus");

        this._signImageBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnLoginBg");
        this._signInIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnLoginIcon");
        this._signInText = this.GetElementComponent<Text>("launcherTitleText/launcherBtnLoginText");

        this._userBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnLoginPhotoBg");
        this._userIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnLoginPhoto");
        this._vipIcon = base.transform.Find("launcherTitleTextures/launcherBtnLoginPhotoVip").gameObject;

        this._userName = this.GetElementComponent<Text>("launcherTitleText/launcherBtnOutLoginText");

        this._historyBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnHistoryBg");
        this._historyIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnHistoryIcon");
        this._historyText = this.GetElementComponent<Text>("launcherTitleText/launcherBtnHistoryText");

        this._downloadBG = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnDownloadBg");
        this._downloadIcon = this.GetElementComponent<Image>("launcherTitleTextures/launcherBtnDownloadIcon");
        this._downloadText = this.GetElementComponent<Text>("launcherTitleText/launcherBtnDownloadText");

        this._launcherTitleTextBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherTitleTextBg");
        this._leftTitle = this.GetElementComponent<Text>("launcherTitleText/launcherLeftTitleText");
        this._rightTitle = this.GetElementComponent<Text>("launcherTitleText/launcherRightTitleText");
        _launcherTitleLeftTextBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherTitleLeftTextBg");
        _launcherTitleRightTextBg = this.GetElementComponent<Image>("launcherTitleTextures/launcherTitleRightTextBg");

        //登录信息框： 默认用户头像初始化
        if (this._userIcon != null)
        {
            // The default avatar is read from the shared material before the copy below, so it
            // stays the original asset texture.
            _userDefaultTexture = this._userIcon.material.mainTexture;

            if (this._userIcon.material != null)
            {
                // Copying the material gives this icon its own instance, so setting mainTexture to
                // a user photo does not change other Images sharing the asset material.
                this._userIcon.material = Instantiate(this._userIcon.material);
            }
        }

        //搜索按钮：OnSelect，OnOver，OnOut处理事件
        //用户信息：OnSelect，OnOver，OnOut处理事件
        //历史记录：OnSelect，OnOver，OnOut处理事件
        //下载管理：OnSelect，OnOver，OnOut处理事件



        _loginButton = YKViewHelper.AddMenuButton(this._signInIcon.gameObject);
        // Each button goes on a visible icon (sign-in icon, user photo) or on a background
        // (search, history, download), which sets the object that receives gaze events.
        _searchButton = YKViewHelper.AddMenuButton(this._searchBtnBg.gameObject);
        _signOutButton = YKViewHelper.AddMenuButton(this._userIcon.gameObject);
        _historyButton = YKViewHelper.AddMenuButton(this._historyBg.gameObject);
        _downloadButton = YKViewHelper.AddMenuButton(this._downloadBG.gameObject);

        // For each button, the graphics passed to AddEnableObj are switched off right after,
        // giving the collapsed starting look; AddPopUpTransform lists the transforms the effect
        // works on.
        var effect = YKViewHelper.AddYKButtonPopUpEffect(_loginButton.gameObject);
        effect.AddEnableObj(_signInText);
        effect.AddEnableObj(_signImageBg);
        effect.AddPopUpTransform(_signInText.transform);
        effect.AddPopUpTransform(_signImageBg.transform);
        _signInText.enabled = false;
        _signImageBg.enabled = false;

        effect = YKViewHelper.AddYKButtonPopUpEffect(_searchButton.gameObject);
        effect.AddEnableObj(_searchBtnText);
        effect.AddEnableObj(_searchBtnBg);
        effect.AddPopUpTransform(this._searchBtnIcon.transform);
        effect.AddPopUpTransform(this._searchBtnText.transform);

        //initial state
        _searchBtnText.enabled = false;
        _searchBtnBg.enabled = false;

        // Only the search effect gets over and out callbacks, used to swap the icon sprite.
        effect._OnOutEvent = OnSearchBtnOut;
        effect._OnOverEvent = OnSearchBtnOver;

        effect = YKViewHelper.AddYKButtonPopUpEffect(_signOutButton.gameObject);
        effect.AddEnableObj(_userName);
        effect.AddPopUpTransform(this._userName.transform);
        // The VIP badge pops up together with the photo, though it is not one of the enable
        // objects.
        effect.AddPopUpTransform(this._vipIcon.transform);
        effect.AddPopUpTransform(this._userIcon.transform);
        effect.AddPopUpTransform(this._userBg.transform);
        _userName.enabled = false;

        effect = YKViewHelper.AddYKButtonPopUpEffect(_historyButton.gameObject);
        effect.AddEnableObj(_historyBg);
        effect.AddEnableObj(_historyText);
        effect.AddPopUpTransform(_historyIcon.transform);
        effect.AddPopUpTransform(_historyText.transform);
        _historyBg.enabled = false;
        _historyText.enabled = false;

        effect = YKViewHelper.AddYKButtonPopUpEffect(_downloadButton.gameObject);
        effect.AddEnableObj(_downloadBG);
        effect.AddEnableObj(_downloadText);
        effect.AddPopUpTransform(_downloadIcon.transform);
        effect.AddPopUpTransform(_downloadText.transform);
        _downloadBG.enabled = false;
        _downloadText.enabled = false;


        //二级标题
        this.SubtitleView = new PageTitleSubtitleView(this.transform);
        // Init runs here so the controller can reach SubtitleView and its buttons right after
        // AddComponent returns.
        this.SubtitleView.Init();

        this._normalSprite = this._searchBtnIcon.sprite;
        this._focusSprite = this._searchBtnIconFocus.sprite;
        // The focus image only supplies its sprite; hiding it leaves a single search icon on
        // screen.
        this._searchBtnIconFocus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Child paths are resolved relative to this object's transform.
    /// </summary>
    T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(this.transform, childname);
    }

    void OnSearchBtnOver()
    {
        this._searchBtnIcon.sprite = this._focusSprite;
    }

    void OnSearchBtnOut()
    {
        this._searchBtnIcon.sprite = this._normalSprite;
    }

    public string mainTitleText
    {
        set
        {
            // Until Awake has found the title text, the setter does nothing.
            if (this._mainTitle == null)
            {
                return;
            }

            // Null or empty hides the title, its background and the decorate point together; the
            // old text is left in place.
            if (string.IsNullOrEmpty(value))
            {
                this._mainTitle.enabled = false;
                this._launcherTitleTextBg.enabled = false;
                this._titlePoint.enabled = false;
            }
            else
            {
                this._mainTitle.enabled = true;
                this._launcherTitleTextBg.enabled = true;
                this._titlePoint.enabled = true;
                this._mainTitle.text = value;

                var rt = this._launcherTitleTextBg.rectTransform.sizeDelta;
                // The background width follows the rendered text plus 67 of padding; for example,
                // text with preferred width 120 gives a background 187 wide. Height is kept.
                rt.x = this._mainTitle.preferredWidth + 67;
                this._launcherTitleTextBg.rectTransform.sizeDelta = rt;
            }
        }
    }

    public string leftTitle
    {
        set
        {
            // There is no null check here as in mainTitleText, so this setter needs Awake to have
            // run.
            if (string.IsNullOrEmpty(value))
            {
                _leftTitle.enabled = false;
                _launcherTitleLeftTextBg.enabled = false;
            }
            else
            {
                _launcherTitleLeftTextBg.enabled = true;
                _leftTitle.enabled = true;
                _leftTitle.text = value;

                var rt = _launcherTitleLeftTextBg.rectTransform.sizeDelta;
                rt.x = _leftTitle.preferredWidth + 67;
                _launcherTitleLeftTextBg.rectTransform.sizeDelta = rt;
            }
        }
    }

    /// <summary>
    /// Mirrors leftTitle for the right-hand label and its background.
    /// </summary>
    public string rightTitle
    {
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                _rightTitle.enabled = false;
                _launcherTitleRightTextBg.enabled = false;
            }
            else
            {
                _launcherTitleRightTextBg.enabled = true;
                _rightTitle.enabled = true;
                _rightTitle.text = value;

                var rt = _launcherTitleRightTextBg.rectTransform.sizeDelta;
                rt.x = _rightTitle.preferredWidth + 67;
                _launcherTitleRightTextBg.rectTransform.sizeDelta = rt;
            }
        }
    }
}
