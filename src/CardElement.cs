/*
 * Binds one poster card in a VR menu grid to a square data item and drives its look and gaze
 * behaviour. UpdateContent stores the item, and RefreshView fills the title (cut with an ellipsis
 * to fit its rect), the corner mark and the poster, which loads through ImageMgrMono and falls
 * back along a list of URLs. MenuButton events call OnOver, OnOut and OnClickPlay: they switch
 * between the full and cut title, tween children back to their rest poses, and route a click to a
 * second page, the sport page or playback, posting statistics on the way. Each Update pins the
 * title, corner and any registered views to offsets recorded relative to the poster, so they
 * follow its transform. Awake has to run BindProperty and RecordUIInfo first, because every later
 * step uses the transforms, rest poses and text settings they cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ValleTra;
using ValleTra.YKUI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra.VideoModule;
using static ValleTra.DordatorVideo;

public class CardElement : MonoBehaviour
{
    public object CardTag { get; set; }

    /// <summary>
    /// Used with _moduleId to build child paths in BindProperty, so it must match the names in the
    /// hierarchy.
    /// </summary>
    [Header("格子索引")]
    [SerializeField]
    protected int _cardIndex;

    /// <summary>
    /// Becomes the "module{id}" path prefix and is passed to WidgetModuleUtils to choose picture
    /// size, topic support and statistic reporting; module 1201 also hides the title of quick-entry
    /// squares.
    /// </summary>
    [Header("格子前缀")]
    [SerializeField]
    protected int _moduleId;

    [Header("主图片")]
    public RawImage _mainImage;

    [Header("标题")]
    public Text _titleText;

    [Header("角标")]
    public Image _cornerImage;

    [Header("角标文本")]
    public Text _cornerText;

    [Header("焦点事件")]
    public MenuButton _menuButton;

    [Header("特效组件")]
    public PosterEffect _postEffect;

    [Header("交互组件")]
    public VRInteractiveItem _activeItem;

    [Header("占位显示")]
    public Image _emptyImage;

    /// <summary>
    /// Set in BindProperty: normal shows a loaded poster untinted, empty tints a card with no
    /// texture.
    /// </summary>
    protected Color _normalColor;
    protected Color _emptyColor;
    protected Color _focusColor;
    /// <summary>
    /// Interned "module{_moduleId}" prefix built in Awake before BindProperty, which needs it for
    /// every child path.
    /// </summary>
    protected string _cardStart;

    /// <summary>
    /// 标题UI宽度
    /// </summary>
    protected RectTransform _titleRect;

    /// <summary>
    /// Appended to a cut title; GetTitle reserves its width before adding characters.
    /// </summary>
    private const string TEXT_ELLIPSIS = "...";
    /// <summary>
    /// 格子全文本显示
    /// </summary>
    protected string mAllTitle = string.Empty;

    /// <summary>
    /// 格子非全文本显示
    /// </summary>
    protected string mNormalTitle = string.Empty;

    /// <summary>
    /// 格子实际显示文本
    /// </summary>
    protected string mShowTitle = string.Empty;

    /// <summary>
    /// NormalType may be promoted to TopicType by SetPageType; CheckIsClickOpenSecondView and
    /// StatisticAction branch on it.
    /// </summary>
    protected SecondPageType _pageType = SecondPageType.NormalType;
    protected int _posterIndex;
    protected SquareInterface _squareData = null;

    protected Font _titleFont;
    protected Texture _defaultTex;
    protected ImageUtils.ImageType _imageType;
    /// <summary>
    /// Set by GetTitle when the full title is at least as wide as the title rect; OnOver only
    /// expands the title when this is true.
    /// </summary>
    private bool _isOutTextBorder;
    /// <summary>
    /// Extra local y that Update adds to the title and to views flagged MoveWithTitle: 16 while a
    /// too-long title is focused, 0 after OnOut.
    /// </summary>
    protected float TextMoveUpOnOver = 0;

    protected Transform _transform;
    /// <summary>
    /// Seconds for each tween in OnOut and for the delay before clickAction runs.
    /// </summary>
    protected float Duration = 0.3f;
    /// <summary>
    /// Z offset Update subtracts from recorded positions so the title and views sit in front of the
    /// poster; once Update runs past its early return it is reset each frame to 0 or 19, so 23
    /// holds only until then.
    /// </summary>
    protected float _gayZ = 23.0f;

    /// <summary>
    /// Position in _urlList/_imgKeyList of the poster request in flight; the callback moves it
    /// forward on each failure.
    /// </summary>
    private int loadIndex = 0;
    /// <summary>
    /// Token of the latest texture request; callbacks carrying any other token are dropped, so a
    /// slow answer for an older request cannot overwrite the poster.
    /// </summary>
    private uint _token = 0;
    private string _elementBlock;
    /// <summary>
    /// Extra views registered through AddViewForAnim; Update moves them with the poster, OnOver
    /// scales them and OnOut tweens them back.
    /// </summary>
    private List<CardViewInfo> _cardViewInfos = new List<CardViewInfo>();
    /// <summary>
    /// Parallel lists filled by ImageUtils.GetYKImageUrl: entry i of each list gives the URL and
    /// cache key of one poster candidate.
    /// </summary>
    private List<string> _urlList = new List<string>();
    private List<string> _imgKeyList = new List<string>();
    private long _parentQpId = 0;
    private string _parentName = string.Empty;
    /// <summary>
    /// Rest local position captured in Awake; SetEmpty puts the card back here.
    /// </summary>
    private Vector3 _cardElementPos = Vector3.zero;

    /// <summary>
    /// Measures title widths off-screen with the title's own font settings, so GetTitle can cut the
    /// text before it is shown.
    /// </summary>
    private TextGenerator textGener;
    private TextGenerationSettings textSettings;
    private float unitPixed;

    /// <summary>
    /// PosOfPoster fields are in the card's local space and let Update place elements after the
    /// poster moves; PosOfParent and Scale fields are the original local poses that OnOut tweens
    /// back to.
    /// </summary>
    protected Vector3 titleLocalPosOfPoster;
    protected Vector3 titleLocalPosOfParent;
    protected Vector3 titleLocalScale;

    protected Vector3 cornerImageLocalPosOfPoster;
    protected Vector3 cornerImageLocalPosOfParent;
    protected Vector3 cornerImageLocalScale;

    protected Vector3 cornerTextLocalPosOfPoster;
    protected Vector3 cornerTextLocalPosOfParent;
    protected Vector3 cornerTextLocalScale;

    protected Transform _titleTextTransform;
    protected Transform _cornerImageTransform;
    protected Transform _cornerTextTransform;
    protected bool _isOver;
    protected Sequence _sequence;
    protected bool _isEmpty;

    /// <summary>
    /// Set to CalLBack after playback starts, run by InsertCallback once the return tween ends, and
    /// cleared by OnPlayResult when playback prepared fine.
    /// </summary>
    private Action clickAction;

    private string elementBlock { get { return _elementBlock; } set { _elementBlock = value; } }

    /// <summary>
    /// Passing the same reference again only hides the empty placeholder and keeps the current
    /// view; a new square resets index, parent id and name and rebuilds everything.
    /// </summary>
    public void UpdateContent(SquareInterface square, int posterIndex, UInt64 parentQpId = 0, string parentName = "")
    {
        if (_squareData != null && _squareData == square)
        {
            _emptyImage.enabled = false;
            return;
        }
        _squareData = square;
        _posterIndex = posterIndex;
        _parentQpId = (long)parentQpId;
        _parentName = parentName;
        RefreshView();
    }

    /// <summary>
    /// Null titles become empty; spaces turn into non-breaking spaces so Text wrapping cannot break
    /// a line at them, which keeps the width measured by GetTitle valid.
    /// </summary>
    private void SetTitle()
    {
        mAllTitle = GetCardTitle();

        if (mAllTitle == null)
            mAllTitle = string.Empty;
        else if (mAllTitle.Contains(" "))
            mAllTitle = mAllTitle.Replace(" ", "\u00A0");
    }

    /// <summary>
    /// Subclasses override this to show a different title; the base one reads the square's Name.
    /// </summary>
    protected virtual string GetCardTitle()
    {
        return _squareData.Name();
    }

    /// <summary>
    /// With NormalType this needs _squareData set, as it reads its qipu id; a normal card whose id
    /// TVApiUtil reports as a topic album becomes TopicType.
    /// </summary>
    public void SetPageType(SecondPageType type)
    {
        if (type == SecondPageType.NormalType && TVApiUtil.CheckIfTopicAlbum(_squareData.QipuId().ToString()))
        {
            _pageType = SecondPageType.TopicType;
            return;
        }

        _pageType = type;
    }

    /// <summary>
    /// Releases the ImageMgrMono reference by texture name before dropping it, balancing the Ref
    /// taken when a poster was applied.
    /// </summary>
    private void SetMainTextureToNull()
    {
        if (_mainImage.texture != null)
        {
            ImageMgrMono.Inst.UnRef(_mainImage.texture.name);
        }
        _mainImage.texture = null;
    }

    /// <summary>
    /// Leaves the card with no texture tinted in the empty colour, the look shown while a poster
    /// loads or after loading fails.
    /// </summary>
    private void SetMainTextureToDefault()
    {
        SetMainTextureToNull();
        _mainImage.texture = null;
        _mainImage.color = _emptyColor;
    }

    /// <summary>
    /// A missing Text is ignored; an empty value, or a module where titles are hidden, disables the
    /// Text so no blank label shows; other text is interned before use.
    /// </summary>
    private string titleTextText
    {
        set
        {
            if (_titleText == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(value) || !titleTextShow)
            {
                _titleText.enabled = false;
                _titleText.text = string.Empty;
            }
            else
            {
                _titleText.enabled = true;
                _titleText.text = UniqueString.Intern(value, true);
            }
        }
    }

    /// <summary>
    /// 是否显示标题
    /// </summary>
    private bool titleTextShow
    {
        // False only for module 1201 showing a quick-entry square; every other case shows the
        // title.
        get
        {
            if (_moduleId == 1201 && _squareData != null && _squareData.squareType == PsSquareType.KuaiSuRuKou)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Same rules as the title setter without the module check: empty text disables the corner
    /// Text.
    /// </summary>
    private string cornerTextText
    {
        set
        {
            if (_cornerText == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                _cornerText.enabled = false;
                _cornerText.text = string.Empty;
            }
            else
            {
                _cornerText.enabled = true;
                _cornerText.text = UniqueString.Intern(value, true);
            }
        }
    }

    /// <summary>
    /// Returns early when _mainImage was never bound; otherwise clears texture, texts and corner,
    /// then SetEmpty(true), which also drops _squareData.
    /// </summary>
    public virtual void Reset()
    {
        if (_mainImage == null)
        {
            return;
        }
        SetMainTextureToDefault();

        titleTextText = string.Empty;
        cornerTextText = string.Empty;
        _cornerImage.enabled = false;
        SetEmpty(true);
        _squareData = null;
        _postEffect.enabled = true;
    }

    /// <summary>
    /// Enables all three labels before a refresh; the later steps turn off any that end up with no
    /// content.
    /// </summary>
    protected virtual void SetUIShow()
    {
        _titleText.enabled = true;
        _cornerImage.enabled = true;
        _cornerText.enabled = true;
    }

    public virtual void ResetActive(bool active = false)
    {
    }

    /// <summary>
    /// SetTitle must run before GetTitle, which measures mAllTitle; a card still under gaze keeps
    /// its full title instead of the cut one.
    /// </summary>
    private void RefreshView()
    {
        SetTitle();
        SetUIShow();

        //Step1 设置标题
        GetTitle();
        //Step2 设置角标颜色
        SetCornerColor();
        //Step3 设置角标文字
        SetCornerText();
        //Step4 设置影视会员/VIP图标和文字
        SetChnIconAndText();
        //Step6 设置海报图
        SetPoster();
        //Step7 设置文本头

        if (_isOver)
        {
            titleTextText = mAllTitle;
        }
        else
        {
            titleTextText = mNormalTitle;
        }
    }

    protected virtual void SetChnIconAndText()
    {
    }

    /// <summary>
    /// Preferred width in pixels divided by pixelsPerUnit gives a width in rect units, comparable
    /// with the title rect's sizeDelta.x.
    /// </summary>
    private float CalcTextWith(string text)
    {
        return textGener.GetPreferredWidth(text, textSettings) / unitPixed;
    }

    /// <summary>
    /// 计算并截取标题
    /// </summary>
    protected void GetTitle()
    {
        //显示全部文字并计算长度
        mNormalTitle = mAllTitle;
        float allTextWith = CalcTextWith(mAllTitle);


        float borderWidth = _titleRect.sizeDelta.x;
        // Equal width counts as overflow, so a title that exactly fills the rect is still cut.
        _isOutTextBorder = allTextWith >= borderWidth;

        if (!_isOutTextBorder)
        {
            return;
        }

        float ellipsisWith = CalcTextWith(TEXT_ELLIPSIS);
        StringBuilder builder = new StringBuilder();
        foreach (char character in mAllTitle)
        {
            string one = character.ToString();
            // Each character is measured on its own and the widths are summed, so the total is an
            // estimate of the joined string's width.
            ellipsisWith += CalcTextWith(one);
            if (ellipsisWith > borderWidth)
                break;
            builder.Append(one);
        }
        builder.Append(TEXT_ELLIPSIS);
        mNormalTitle = builder.ToString();
    }

    protected void SetCornerColor()
    {
        _cornerImage.color = PosterColorUtils.GetPosterCornerColor(_squareData);
        _cornerText.color = PosterColorUtils.GetPosterCornerTextColor(_squareData);
    }

    /// <summary>
    /// The corner background is sized from the text just set: preferred width 40 gives a background
    /// 57 wide; mark size 0 hides both background and text.
    /// </summary>
    protected void SetCornerText()
    {
        int markSize = 0;
        cornerTextText = PosterTextAndSizeUtils.GetMarkString(_squareData, out markSize, 2);

        Vector2 v = _cornerImage.rectTransform.sizeDelta;
        v.x = _cornerText.preferredWidth + 17f;
        _cornerImage.rectTransform.sizeDelta = v;

        _cornerImage.enabled = markSize > 0;
        _cornerText.enabled = markSize > 0;
    }

    /// <summary>
    /// Clears any earlier candidates and shows the placeholder first, so a card with no poster URL
    /// keeps the empty look and only logs an error.
    /// </summary>
    protected virtual void SetPoster()
    {
        loadIndex = 0;
        _urlList.Clear();
        _imgKeyList.Clear();
        SetMainTextureToDefault();
        _emptyImage.enabled = true;

        if (ImageUtils.GetYKImageUrl(_squareData, _imageType, ref _urlList, ref _imgKeyList, WidgetModuleUtils.NeedUseBigPic(_moduleId), WidgetModuleUtils.NeedUseTvPic(_moduleId)))
        {
            LoadPostImg();
        }
        else
        {
            DordatorLog.LogError("UNITY", string.Format(" ({0})的奇谱资源 没有海报图", _squareData.QipuId()), false);
        }
    }

    /// <summary>
    /// A fresh token per attempt means only the answer to the latest request, for the current
    /// loadIndex, is acted on.
    /// </summary>
    private void LoadPostImg()
    {
        _token = ImageMgrMono.Inst.GetToken();
        ImageMgrMono.Inst.PrepareTexture(_token, _imgKeyList[loadIndex], _urlList[loadIndex], PosterTextureCallback2, _squareData.QipuId());
    }

    /// <summary>
    /// Callback for each request. Example with three candidates: failures move loadIndex 1, 2, 3;
    /// at 3 the list is used up, so non-release builds tint the card red and each URL and key is
    /// logged.
    /// </summary>
    private void PosterTextureCallback2(UInt32 token,
                            ImageRef imgRef,
                            PosterImageFlag flag,
                            object qpid)
    {
        if (_token != token)
        {
            DordatorLog.LogWarning("UNITY", string.Format("CardElement, callback holds diffent Token[{0}!={1}]. Ignore", _token, token));
            return;
        }
        try
        {
            // Unity's overloaded equality makes this true for a destroyed component, so late
            // callbacks after teardown do nothing.
            if (this == null || gameObject == null || _mainImage == null || _squareData == null)
            {
                return;
            }

            // LoadingTexutre and None both count as a failed attempt and move to the next
            // candidate.
            if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None)
            {
                loadIndex++;
                if (loadIndex < _urlList.Count)
                {
                    LoadPostImg();
                }
                else
                {
                    if (!DORDATORReleaseMode.Ins.IsRelease)
                    {
                        _mainImage.color = Color.red;
                    }
                    for (int i = 0; i < _urlList.Count; i++)
                    {
                        DordatorLog.LogError("UNITY", _squareData.QipuId() + " | load yk fail url = " + _urlList[i] + "  | key = " + _imgKeyList[i], false);
                    }
                }
            }
            else
            {
                if (imgRef == null || imgRef.isNullTexture)
                {
                    return;
                }

                // The qipu id sent with the request must still match the bound square, so a
                // texture for an item the card no longer shows is not applied.
                if ((long)qpid == _squareData.QipuId())
                {
                    _mainImage.color = _normalColor;
                    _mainImage.texture = imgRef.Ref();
                    _mainImage.texture.wrapMode = TextureWrapMode.Clamp;
                    _emptyImage.enabled = false;
                }
            }
        }
        catch (NullReferenceException ex)
        {
            DordatorLog.LogError("UNITY", "PosterTextureCallback exception ==========" + ex.Message, false);
        }
    }

    /// <summary>
    /// _transform and _cardStart must be set before BindProperty, whose paths use the prefix and
    /// whose RecordUIInfo uses the transform.
    /// </summary>
    private void Awake()
    {
        _transform = transform;
        _cardElementPos = _transform.localPosition;
        _cardStart = UniqueString.Intern(string.Format("module{0}", _moduleId), true);
        BindProperty();
        _sequence = DOTween.Sequence();

        // The gaze handlers are hooked up after BindProperty, which looks up _menuButton.
        _menuButton.SetOnOut(null, OnOut);
        _menuButton.SetOnOver(null, OnOver);
        _menuButton.SetOnSelected(null, OnClickPlay);

        _postEffect.SetBackgroundNode(_mainImage.rectTransform);
        
        _titleFont = _titleText.font;
        _titleRect = _titleText.rectTransform;

        SetMainTextureToDefault();

        // Settings are read once with zero extents, so widths measured later assume the title's
        // font as it is at Awake.
        textGener = new TextGenerator();
        textSettings = _titleText.GetGenerationSettings(Vector2.zero);
        unitPixed = _titleText.pixelsPerUnit;
    }

    /// <summary>
    /// 绑定控件
    /// </summary>
    protected virtual void BindProperty()
    {
        _mainImage = gameObject.GetComponent<RawImage>();
        _titleText = GetElementComponent<Text>(string.Format("{0}Text/{0}TitleText{1}", _cardStart, _cardIndex));
        _cornerImage = GetElementComponent<Image>(string.Format("{0}CornerBg/{0}CornerBg{1}", _cardStart, _cardIndex));
        _cornerText = GetElementComponent<Text>(string.Format("{0}Text/{0}ScoreText{1}", _cardStart, _cardIndex));
        _emptyImage = GetElementComponent<Image>(string.Format("{0}EmptyLogo/{0}EmptyLogo{1}", _cardStart, _cardIndex));
        _emptyImage.enabled = false;
        _emptyColor = ColorUtil.ParseColor("#2B293833");
        _normalColor = ColorUtil.ParseColor("#FFFFFFFF");
        _focusColor = ColorUtil.ParseColor("#888888FF");

        _postEffect = gameObject.AddComponent<PosterEffect>();
        _activeItem = gameObject.GetComponent<VRInteractiveItem>();
        _menuButton = gameObject.GetComponent<MenuButton>();

        RecordUIInfo();
    }

    /// <summary>
    /// With check set, an earlier entry for the same component is removed first so it is not moved
    /// twice; without it, repeated calls add duplicates.
    /// </summary>
    protected void AddViewForAnim(Component component, bool moveWithTitle = false, bool check = false)
    {
        if (check)
        {
            var cardViewInfo = new CardViewInfo();
            if (checkcardView(component, ref cardViewInfo))
            {
                _cardViewInfos.Remove(cardViewInfo);
            }
        }
        _cardViewInfos.Add(new CardViewInfo(_transform, component, moveWithTitle));
    }

    /// <summary>
    /// Scans the whole list, so when several entries match, the last one is returned.
    /// </summary>
    protected bool checkcardView(Component component, ref CardViewInfo cardViewInfo)
    {
        var is_put = false;
        foreach (CardViewInfo viewInfo in _cardViewInfos)
        {
            if (viewInfo.component == component)
            {
                cardViewInfo = viewInfo;
                is_put = true;
            }
        }
        return is_put;
    }

    /// <summary>
    /// Must run while the labels are at rest: these poses are where OnOut sends them back and what
    /// Update offsets from.
    /// </summary>
    protected virtual void RecordUIInfo()
    {
        _titleTextTransform = _titleText.transform;
        _cornerImageTransform = _cornerImage.transform;
        _cornerTextTransform = _cornerText.transform;

        titleLocalPosOfPoster = _transform.InverseTransformPoint(_titleTextTransform.position);
        titleLocalPosOfParent = _titleTextTransform.localPosition;
        titleLocalScale = _titleTextTransform.localScale;

        cornerImageLocalPosOfPoster = _transform.InverseTransformPoint(_cornerImageTransform.position);
        cornerImageLocalPosOfParent = _cornerImageTransform.localPosition;
        cornerImageLocalScale = _cornerImageTransform.localScale;

        cornerTextLocalPosOfPoster = _transform.InverseTransformPoint(_cornerTextTransform.position);
        cornerTextLocalPosOfParent = _cornerTextTransform.localPosition;
        cornerTextLocalScale = _cornerTextTransform.localScale;
    }

    /// <summary>
    /// 失去焦点
    /// </summary>
    /// <param name="param"></param>
    private void OnOut(object param)
    {
        TextMoveUpOnOver = 0.0f;
        _sequence.Kill(true);
        _isOver = false;

        _titleText.text = mNormalTitle;
        _titleText.alignment = TextAnchor.MiddleLeft;
        _titleText.verticalOverflow = VerticalWrapMode.Truncate;

        _titleTextTransform.rotation = _transform.rotation;
        _sequence.Append(_titleTextTransform.DOLocalMove(titleLocalPosOfParent, Duration, false).SetEase(Ease.OutQuad));
        _sequence.Append(_titleTextTransform.DOScale(titleLocalScale, Duration).SetEase(Ease.OutQuad));

        AddEffectToSequence();

        _sequence.Append(_cornerImageTransform.DOLocalMove(cornerImageLocalPosOfParent, Duration, false).SetEase(Ease.OutQuad));

        _cornerTextTransform.rotation = _transform.rotation;
        _sequence.Append(_cornerTextTransform.DOLocalMove(cornerTextLocalPosOfParent, Duration, false).SetEase(Ease.OutQuad));

        for (int index = 0; index < _cardViewInfos.Count; index++)
        {
            _cardViewInfos[index].Transform.rotation = _transform.rotation;
            _sequence.Append(_cardViewInfos[index].Transform.DOScale(_cardViewInfos[index].LocalScale, Duration).SetEase(Ease.OutQuad));
            _sequence.Append(_cardViewInfos[index].Transform.DOLocalMove(_cardViewInfos[index].LocalPosOfParent, Duration, false).SetEase(Ease.OutQuad));
        }

        _sequence.Play();

        // ResetPosterPosition(true), used after playback starts, passes true here so clickAction
        // runs once the return animation has had Duration seconds.
        if (param != null && param is bool && (bool)param)
        {
            StartCoroutine(InsertCallback(Duration));
        }
    }

    /// <summary>
    /// Runs clickAction only if it is still set after the wait; a successful OnPlayResult clears it
    /// first, so CalLBack is skipped.
    /// </summary>
    private IEnumerator InsertCallback(float time)
    {
        yield return new WaitForSeconds(time);
        if (clickAction != null)
        {
            clickAction();
        }
    }

    protected virtual void AddEffectToSequence()
    {

    }
    

    /// <summary>
    /// 获得焦点
    /// </summary>
    protected virtual void OnOver(object param)
    {
        _isOver = true;
        _titleTextTransform.localScale = titleLocalScale;
        if (_isOutTextBorder)
        {
            TextMoveUpOnOver = 16.0f;

            titleTextText = mAllTitle;

            _titleText.alignment = TextAnchor.UpperLeft;
            _titleText.verticalOverflow = VerticalWrapMode.Overflow;
        }

        if (_isEmpty)
        {
            return;
        }
        for (int i = 0; i < _cardViewInfos.Count; i++)
        {
            _cardViewInfos[i].Transform.localScale = _cardViewInfos[i].LocalScale * 1.1f;
        }
    }
    
    /// <summary>
    /// Skipped while the effect has stopped animating and the card is not under gaze; otherwise
    /// elements are re-placed each frame.
    /// </summary>
    private void Update()
    {


        if (_postEffect.IsStopAnim && !_isOver)
        {
            return;
        }

        // Example: title rest point (0, -50, 0) in poster space, lift 16, not popping back: the
        // title is placed at poster-local (0, -34, -19).
        _gayZ = _postEffect.IsPopingBack ? 0.0f : 19.0f;

        _titleTextTransform.position = _transform.TransformPoint(titleLocalPosOfPoster.x, titleLocalPosOfPoster.y + TextMoveUpOnOver, titleLocalPosOfPoster.z - _gayZ);
        _titleTextTransform.rotation = _transform.rotation;

        _cornerImageTransform.position = _transform.TransformPoint(cornerImageLocalPosOfPoster);
        _cornerImageTransform.rotation = _transform.rotation;
        _cornerImageTransform.localScale = _transform.localScale;

        _cornerTextTransform.position = _transform.TransformPoint(cornerTextLocalPosOfPoster);
        _cornerTextTransform.rotation = _transform.rotation;
        // Corner text scale follows only the card's x scale: rest scale 1 and card scale 1.2 give
        // 1.2.
        _cornerTextTransform.localScale = cornerTextLocalScale * _transform.localScale.x;

        UpdateSubTitleAndIcon();

        for (int index = 0; index < _cardViewInfos.Count; index++)
        {
            _cardViewInfos[index].Transform.position = _transform.TransformPoint(_cardViewInfos[index].LocalPosOfPoster.x, _cardViewInfos[index].LocalPosOfPoster.y + (_cardViewInfos[index].MoveWithTitle ? TextMoveUpOnOver : 0.0f), _cardViewInfos[index].LocalPosOfPoster.z - _gayZ);
            _cardViewInfos[index].Transform.rotation = _transform.rotation;
        }
    }

    protected virtual void UpdateSubTitleAndIcon()
    {

    }

    /// <summary>
    /// Looks up from the grandparent by relative path; a miss is logged with the module name and
    /// null is returned.
    /// </summary>
    protected T GetElementComponent<T>(string childname) where T : Component
    {
        T target = YKViewHelper.GetElementComponent<T>(transform.parent.parent, childname);
        if (target == null)
        {
            DordatorLog.LogError("UNITY", string.Format("path ({0}) is null , module name ({1})", childname, transform.parent.parent.name), false);
        }
        return target;
    }

    protected T[] GetElementComponentsInChild<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponentsInChild<T>(transform.parent.parent, childname);
    }

    public void SetImageSizeType(ImageUtils.ImageType type)
    {
        _imageType = type;
    }

    /// <summary>
    /// 设置是否为空
    /// </summary>
    /// <param name="isEmpty"></param>
    public virtual void SetEmpty(bool isEmpty)
    {
        _squareData = null;
        _transform.localPosition = _cardElementPos;
        _isEmpty = isEmpty;
        _emptyImage.enabled = !isEmpty;
        _mainImage.color = isEmpty ? _emptyColor : _normalColor;

        if (isEmpty)
        {

            SetMainTextureToNull();

            titleTextText = string.Empty;

            //文本头
            SetSubTitleAndIconEmpty();

            cornerTextText = string.Empty;
            _cornerImage.enabled = false;

            mAllTitle = string.Empty;
            mNormalTitle = string.Empty;
            mShowTitle = string.Empty;
        }
        _postEffect.enabled = !isEmpty;
    }

    /// <summary>
    /// Hook for subclasses to clear extra subtitles and icons when the card becomes empty.
    /// </summary>
    protected virtual void SetSubTitleAndIconEmpty()
    {

    }

    /// <summary>
    /// On show, texts go back through the setters so empty ones stay hidden, and the corner
    /// background is hidden when the card is empty or its text ended up off.
    /// </summary>
    public virtual void ShowDetail(bool isShow)
    {
        _cornerImage.enabled = isShow;
        _titleText.enabled = isShow;
        _cornerText.enabled = isShow;

        if (isShow)
        {
            if (_isEmpty)
            {
                _cornerImage.enabled = false;
            }

            titleTextText = _titleText.text;

            cornerTextText = _cornerText.text;

            if (!_cornerText.enabled)
            {
                _cornerImage.enabled = false;
            }
        }
    }

    /// <summary>
    /// Returns the labels and views to rest and resets the poster effect; isBack turns on the
    /// delayed clickAction.
    /// </summary>
    private void ResetPosterPosition(bool isBack = false)
    {
        OnOut(isBack);
        _postEffect.Reset();
    }

    /// <summary>
    /// Empty cards ignore clicks. On the main page a topic or entrance card opens the second page,
    /// a sport entrance opens the sport page, and others play; the second, search, history and
    /// sport pages always play; other page types do nothing.
    /// </summary>
    protected virtual void OnClickPlay(object param)
    {

        if (_isEmpty)
        {
            return;
        }
        if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage)
        {

            if (CheckIsClickOpenSecondView())
            {
                OpenSecondView();
            }
            else
            {
                if (SportSquareEntrance.IsEntrance(_squareData))
                {
                    OpenSportSecondary();
                }
                else
                {
                    OpenPlayView();
                }
            }
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage)
        {
            OpenPlayView();
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SearchPage)
        {
            OpenPlayView();
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.HistoryPage)
        {
            OpenPlayView();
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SportPage)
        {
            OpenPlayView();
        }
    }

    /// <summary>
    /// 检测是否是点击打开二级页
    /// </summary>
    /// <returns></returns>
    private bool CheckIsClickOpenSecondView()
    {
        if ((_pageType == SecondPageType.TopicType && WidgetModuleUtils.CheckCanShowTopic(_moduleId))
            || _pageType == SecondPageType.EntranceType)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The topic id or entrance id is stored for statistics by square type before the click is
    /// posted and the page switches.
    /// </summary>
    private void OpenSecondView()
    {
        SecondViewData rdata = new SecondViewData();
        rdata.data = _squareData;
        rdata.index = 0;
        rdata.block = elementBlock;

        if (_squareData.squareType == PsSquareType.BoDan)
            YKStatisticMgr.GetInstance().GetSecondPageStatistic().SetTopicData(_squareData.QipuId());
        else if (_squareData.squareType == PsSquareType.KuaiSuRuKou)
            YKStatisticMgr.GetInstance().GetSecondPageStatistic().SetEntranceId(_squareData.EntranceId());

        StatisticAction();

        ViewData data = new ViewData(rdata, YKPageType.None, YKViewType.None);
        YKPageManager.GetInstance().SwitchToPage(YKPageType.SecondPage, data);
        ResetPosterPosition();
    }
    /// <summary>
    /// The sport tag stays empty unless the square is a PsSquare with a nonzero card id whose nav
    /// card exists.
    /// </summary>
    private void OpenSportSecondary()
    {
        StatisticAction();

        //data
        string sportTagId = string.Empty;
        if (_squareData is PsSquare)
        {
            var square = _squareData as PsSquare;
            if (square != null && square.cardId != 0)
            {
                var navCard = ProxyServer.Inst.GetNavCard(square.cardId);
                if (navCard != null)
                {
                    sportTagId = navCard.SportTagId();
                }
            }
        }

        ViewData data = new ViewData(sportTagId, YKPageType.None, YKViewType.None);
        YKPageManager.GetInstance().SwitchToPage(YKPageType.SportPage, data);

        ResetPosterPosition();
    }

    /// <summary>
    /// Unregisters itself, so it handles one prepare result; obj must be a bool. Success clears
    /// clickAction so the card is not refocused.
    /// </summary>
    void OnPlayResult(object obj)
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(
            MessageServiceKeys.MessageBootPrepareVideoDataOver, OnPlayResult);

        bool isSuccess = (bool)obj;
        if (isSuccess)
            clickAction = null;
    }
    /// <summary>
    /// Runs after the return animation when playback was not confirmed: stops listening and
    /// restores the focused look if gaze is still on the card.
    /// </summary>
    void CalLBack()
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(
            MessageServiceKeys.MessageBootPrepareVideoDataOver, OnPlayResult);

        if (_activeItem.IsOver)
        {
            OnOver(null);
        }
        clickAction = null;
    }

    /// <summary>
    /// Registers for the prepare result before starting playback. Positions are 1-based: poster
    /// index 0 with card location "3" gives "31". The listed pages report play mode 5, others 0.
    /// </summary>
    private void OpenPlayView()
    {
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, OnPlayResult);

        StatisticAction();

        string section = string.Empty;
        string posterId = string.Empty;
        string cardId = string.Empty;
        string cardLocation = string.Empty;
        string posterLocation = (_posterIndex + 1).ToString();
        string blockChapter = string.Empty;
        int reqid = -1;

        YKStatisticMgr.GetInstance().GetCardElementStatistic().GetPlayStatisticInfo(
            out posterId, out cardId, out cardLocation, out section, out reqid, out blockChapter);

        string clickLocation = string.Format("{0}{1}", cardLocation, _posterIndex + 1);

        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput(
            section,
            posterId,
            cardId,
            reqid != -1 ? reqid.ToString() : string.Empty,
            cardLocation,
            string.Format("{0}{1}", cardLocation, posterLocation),
            posterLocation,
            _squareData.ChnId(),
            blockChapter,
            string.Empty,
            StatisticDict.VideoSourceL2.Default,
            GetStatisticQpId());

        YKPageType src_page = YKPageManager.GetInstance().GetCurrentPageType();
        if (src_page == YKPageType.MainPage || src_page == YKPageType.HistoryPage ||
            src_page == YKPageType.SearchPage || src_page == YKPageType.SportPage ||
            src_page == YKPageType.SecondPage)
        {
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticPlayMode("5");
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInputPs2ps3ps4(
                posterId,
                cardId,
                string.Format("{0}{1}", cardLocation, posterLocation));
        }
        else
        {
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticPlayMode("0");

        }

        if (_squareData.squareType == PsSquareType.HistorySquare)
        {
            DordatorLog.LogDebug("HistorySquare", string.Format("history debug :  _squareData QipuId ({0})", _squareData.QipuId()));
            PsHistorySquare historySquare = _squareData as PsHistorySquare;
            // History entries play by the history square's own qipu id, passed as both ids.
            YKVideoPlayBoot.Ins.TryPlayVideoForAlbum(_squareData, historySquare.QipuId(), historySquare.QipuId(), string.Empty, VideoWhereSourceType.History, AutoPlayType.None);
        }
        else if (_squareData.squareType == PsSquareType.Sport)
        {
            var sportItem = _squareData.RealContentItem() as SportItem;
            var isPlayable = SportUtils.IsPlayable(sportItem);
            if (SportUtils.IsMatchDelay(sportItem))
            {
                new Toast(YKPageType.None).Show("直播未开始", false, ToastStyleEnum.Normal);
                return;
            }
            if (SportUtils.IsNoReplay(sportItem))
            {
                new Toast(YKPageType.None).Show("直播已结束", false, ToastStyleEnum.Normal);
                return;
            }
            if (!SportUtils.IsEnd(sportItem) && !isPlayable)
            {
                new Toast(YKPageType.None).Show("暂无法播放，请稍后再试", false, ToastStyleEnum.Normal);
                return;
            }
            var isInMainPage = YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage;
            if (isInMainPage || isPlayable)
            {
                YKVideoPlayBoot.Ins.TryPlayVideo(_squareData,
                    _parentQpId,
                    _parentName,
                    VideoWhereSourceType.UnKnown,
                    AutoPlayType.None);
            }
            else
            {
                new Toast(YKPageType.None).Show("因版权限制，本场暂不支持播放", false, ToastStyleEnum.Normal);
                return;
            }
        }
        else
        {
            YKVideoPlayBoot.Ins.TryPlayVideo(_squareData,
            _parentQpId,
            _parentName,
            VideoWhereSourceType.UnKnown,
            AutoPlayType.None);
        }

        // Only reached when playback was started; the early sport returns leave the card where it
        // is.
        clickAction = CalLBack;
        ResetPosterPosition(true);
    }

    /// <summary>
    /// Records the card, then posts the click with its 1-based position and a qipu id chosen by
    /// page and square kind.
    /// </summary>
    private void StatisticAction()
    {
        YKStatisticMgr.GetInstance().GetCardElementStatistic().SetCardElementStatisticData(_squareData, _moduleId);

        if (SportSquareEntrance.IsEntrance(_squareData))
        {
            //体育入口统计
            YKStatisticMgr.GetInstance().GetCardElementStatistic().OnCardElementRseatClick((_posterIndex + 1).ToString(), GetStatisticQpId());
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage && _pageType == SecondPageType.TopicType)
        {
            YKStatisticMgr.GetInstance().GetCardElementStatistic().OnCardElementRseatClick((_posterIndex + 1).ToString(), _squareData.QipuId().ToString());
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SearchPage)
        {
            YKStatisticMgr.GetInstance().GetCardElementStatistic().OnCardElementRseatClick((_posterIndex + 1).ToString(), _squareData.QipuId().ToString());
        }
        else if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.HistoryPage)
        {
            YKStatisticMgr.GetInstance().GetCardElementStatistic().OnCardElementRseatClick((_posterIndex + 1).ToString(), _squareData.QipuId().ToString());
        }
        else
        {
            YKStatisticMgr.GetInstance().GetCardElementStatistic().OnCardElementRseatClick((_posterIndex + 1).ToString(), GetStatisticQpId());
        }
    }

    /// <summary>
    /// Ended sport matches without replay report the live item's qipu id; live items report a room
    /// id, others the qipu id; modules not set to report ids get an empty string.
    /// </summary>
    private string GetStatisticQpId()
    {
        if (_squareData.squareType == PsSquareType.Sport)
        { //已下播的赛事视频需要上报video_id
            var sportItem = _squareData.RealContentItem() as SportItem;

            if(SportUtils.IsNoReplay(sportItem))
            {
                return WidgetModuleUtils.NeedStatisticQpid(_moduleId) ? sportItem.live.qipuId.ToString() : string.Empty;
            }
        }
        string qpid = YkPsDataUtils.IsLanlarioLive(_squareData) ? _squareData.RoomId() : _squareData.QipuId().ToString();
        return WidgetModuleUtils.NeedStatisticQpid(_moduleId) ? qpid : string.Empty;
    }
}
