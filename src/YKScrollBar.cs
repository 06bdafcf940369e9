/*
 * A VR scrollbar for paging a list. Awake caches transforms, adds pop-up effects to the arrow
 * images and wires pointer events. While the ray is over the track, OnRayCasting turns the hit
 * point into a zero-based index and shows it one-based in a tip that follows the hit height;
 * during a long press it also drags the bar. Releasing or leaving the head reports the last index
 * through onScrollValueChange, a short click reports it at once, and the arrows call onUpClick or
 * onDownClick. scrollValue clamps to the current maxValue, so maxValue must be set first.
 */
using UnityEngine;
using ValleTra;
using VRStandardAssets.Utils;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using System;
using DG.Tweening;

public partial class YKScrollBar : MonoBehaviour
{
    public delegate void OnButtonClick();
    public delegate void OnValueChage(int value);

    public GameObject _cachedGo;  //缓存对象
    public Transform _cachedTf;  //缓存对象

    /// <summary>
    /// Current index as last set through scrollValue; it starts at -1.
    /// </summary>
    private int _nowValue = -1;
    private int _maxNum;
    private int _minNum;

    public OnValueChage onScrollValueChange; //滚动改变
    public OnButtonClick onUpClick;       //向左向上按钮
    public OnButtonClick onDownClick;       //向右向下按钮
    public MenuButton _upBtn;
    public MenuButton _downBtn;
    private BoxCollider _upBtnBoxCollider;
    private BoxCollider _downBtnCollider;
    public Image _upImage;
    public Image _downImage;

    public Image _scrollBarBtnBg;//整个scrollBarBtnBg UI

    public Text _scrollText;   //显示当前滚动的值
    public Transform _tipGroup;//跟随的文本框
    public Image _tipsBg;      //文本框背景
    public Text _pageNumText;//翻页数字

    public Scrollbar _scrollbar;

    //滚动条滑动区域
    public VRInteractiveItem _interActiveArea;
    //滚动条的滑动区域（是个碰撞体，绑定了MenuBtn）
    public VRInteractiveItem _interScrollHead;
    public MenuButton _interScrollHeadMenuButton;

    public RectTransform _interHeadRect;
    public RectTransform _interAreaRect;
    public BoxCollider _headCollider;
    public BoxCollider _interActiveAreaBox;
    public Transform _interHeadTransform;//对应头
    public Transform _interAreaTransform;
    public Image _scrollBarImage;

    /// <summary>
    /// Height of the sliding area's rect, read once in BindDynamicPro; GetFloatScrollValue divides
    /// by it.
    /// </summary>
    private float _scrollBarTotalHight;

    [SerializeField]
    private RectTransform _scrollBarBtnBgRect;
    private GameObject _scrollBarGo;
    private YKButtonPopUpEffect _upEffectBtn;
    private YKButtonPopUpEffect _downEffectBtn;
    /// <summary>
    /// Index under the ray, updated by OnRayCasting and reported when a drag ends.
    /// </summary>
    private int _scrollValue;//滑动到的位置
    private Vector3 _recordPos;
    /// <summary>
    /// True from a long press on the track until its release or the ray leaving the head. While
    /// set, it blocks OnAreaDown and makes OnRayCasting move the bar.
    /// </summary>
    private bool _onHeadDown;//滑动条被按下
    /// <summary>
    /// Set when maxValue changes, so the next scrollValue set is applied even if the index is
    /// unchanged.
    /// </summary>
    private bool _isMaxValueChange;


    private const int tipNumPx = 18;
    private const int pageNumPx = 86;

    /// <summary>
    /// The pageNumText setter skips resizing the background while the object is inactive, so the
    /// width is brought up to date here on enable.
    /// </summary>
    private void OnEnable()
    {
        var size = _scrollBarBtnBgRect.sizeDelta;
        size.x = _pageNumText.preferredWidth + pageNumPx;
        _scrollBarBtnBgRect.sizeDelta = size;
    }

    private void Awake()
    {
        _cachedGo = gameObject;
        _cachedTf = transform;
        BindDynamicPro();
        RegisEvent();
        _scrollBarGo = gameObject;
    }

    private void OnDestroy()
    {
        _interActiveArea.OnDown -= OnAreaDown;
        _interActiveArea.OnClick -= OnAreaDown;
        _interActiveArea.OnOver -= OnAreaOver;
        _interActiveArea.OnOut -= OnAreaOut;
        _interActiveArea.OnRayCasting -= OnRayCasting;
        _interScrollHeadMenuButton.mOnHandleLongClickEnter -= OnHeadDown;
        _interScrollHeadMenuButton.mOnHandleLongClickEnd -= OnHeadUp;
        _interScrollHead.OnOut -= OnHeadOut;
    }

    /// <summary>
    /// Looks up the child elements by path, adds menu buttons and colliders to the arrows, track
    /// and head, and sets the track's idle tint.
    /// </summary>
    protected virtual void BindStaticPro()
    {
        _scrollBarBtnBg = this.GetElementComponent<Image>("launcherScrollBarBtnBg");
        _upImage = this.GetElementComponent<Image>("launcherScrollBarBtnBg/launcherScrollBarBtnUpBg");
        _downImage = this.GetElementComponent<Image>("launcherScrollBarBtnBg/launcherScrollBarBtnDownBg");
        _upBtn = _upImage.gameObject.AddMenuButton();
        _downBtn = _downImage.gameObject.AddMenuButton();
        _scrollText = this.GetElementComponent<Text>("launcherScrollBarNumberText");
        _tipGroup = transform.Find("launcherScrollBarNumberTextBgArrow");
        _pageNumText = this.GetElementComponent<Text>("Text");
        _tipsBg = this.GetElementComponent<Image>("launcherScrollBarNumberTextBgArrow/launcherScrollBarNumberTextBg");
        _scrollbar = this.GetElementComponent<Scrollbar>("launcherScrollbarBg");
        _scrollBarImage = _scrollbar.GetComponent<Image>();
        _scrollBarImage.color = ColorUtil.ParseColor("#FFFFFF4C");
        _interActiveArea = _scrollbar.transform.AddElementComponent<VRInteractiveItem>("SlidingArea");
        _interScrollHead = _interAreaTransform.AddElementComponent<VRInteractiveItem>("launcherScrollbarSlider");
        _interActiveArea.gameObject.AddCollider();
        _interScrollHead.gameObject.AddCollider();
        _interHeadRect = _interScrollHead.GetComponent<RectTransform>();
        _interAreaRect = _interActiveArea.GetComponent<RectTransform>();
        _headCollider = _interScrollHead.GetComponent<BoxCollider>();
        _scrollBarBtnBgRect = _scrollBarBtnBg.rectTransform;
    }

    /// <summary>
    /// Needs _interActiveArea, _interScrollHead, the arrow images and _interAreaRect to be assigned
    /// already. Both arrow highlights start hidden and only the over handlers show them. The track
    /// height is captured here, so later changes to the rect do not reach the index math.
    /// </summary>
    protected virtual void BindDynamicPro()
    {
        _upBtnBoxCollider = _upBtn.GetComponent<BoxCollider>();
        _downBtnCollider = _downImage.GetComponent<BoxCollider>();
        _interActiveAreaBox = _interActiveArea.GetComponent<BoxCollider>();
        var upPopEffect = _upImage.gameObject.AddYKButtonPopUpEffect();
        upPopEffect.AddEnableObj(_upImage);
        upPopEffect.isPopUp = false;
        _upImage.enabled = false;
        _upEffectBtn = upPopEffect;
        var downPopEffect = _downImage.gameObject.AddYKButtonPopUpEffect();
        downPopEffect.AddEnableObj(_downImage);
        downPopEffect.isPopUp = false;
        _downImage.enabled = false;
        _downEffectBtn = downPopEffect;
        _scrollBarTotalHight = _interAreaRect.rect.height;
        tipVisiable = false;
        _interHeadTransform = _interScrollHead.transform;
        _interAreaTransform = _interActiveArea.transform;
    }

    /// <summary>
    /// The long-click button goes on the sliding area's object, not the head, so a long press
    /// anywhere on the track starts a drag.
    /// </summary>
    private void RegisEvent()
    {
        _upBtn.SetOnSelected(_upBtn, OnHitUp);
        _upBtn.SetOnOver(null, OnUpBtnOver);
        _upBtn.SetOnOut(null, OnUpBtnOut);
        _downBtn.SetOnSelected(null, OnHitDown);
        _downBtn.SetOnOver(null, OnDownBtnOver);
        _downBtn.SetOnOut(null, OnDownBtnOut);
        _interActiveArea.OnClick += OnAreaDown;
        _interActiveArea.OnOver += OnAreaOver;
        _interActiveArea.OnOut += OnAreaOut;
        _interActiveArea.OnRayCasting += OnRayCasting;
        _interScrollHead.OnOut += OnHeadOut;
        _interScrollHead.BlockRay = false;
        _interScrollHeadMenuButton = _interActiveArea.gameObject.AddMenuButton();
        _interScrollHeadMenuButton.mOnHandleLongClickEnter += OnHeadDown;
        _interScrollHeadMenuButton.mOnHandleLongClickEnd += OnHeadUp;
        _interScrollHead.gameObject.AddMenuButton();
    }

    private void OnUpBtnOver(object param)
    {
        _upImage.enabled = true;
    }

    private void OnUpBtnOut(object param)
    {
        _upImage.enabled = false;
    }

    private void OnDownBtnOver(object param)
    {
        _downImage.enabled = true;
    }

    private void OnDownBtnOut(object param)
    {
        _downImage.enabled = false;
    }

    /// <summary>
    /// Hover feedback: over 0.2 seconds the track widens to 1.1, the head to 1.2 and the track tint
    /// brightens; OnBarBtnOut tweens them back.
    /// </summary>
    private void OnBarBtnOver()
    {
        _scrollBarImage.transform.DOScaleX(1.1f, 0.2f);
        _interHeadTransform.DOScaleX(1.2f, 0.2f);
        _scrollBarImage.DOColor(ColorUtil.ParseColor("#FFFFFF99"), 0.2f);
    }

    private void OnBarBtnOut()
    {
        _scrollBarImage.transform.DOScaleX(1f, 0.2f);
        _interHeadTransform.DOScaleX(1f, 0.2f);
        _scrollBarImage.DOColor(ColorUtil.ParseColor("#FFFFFF4C"), 0.2f);
    }

    private void OnAreaDown()
    {
        // During a drag the value is reported by OnHeadUp or OnHeadOut instead, so a click here is
        // ignored.
        if (_onHeadDown)
        {
            return;
        }
        int value = GetIntScrollValue(_interActiveArea.CurrentHit);
        if (onScrollValueChange != null)
        {
            onScrollValueChange(value);
        }
    }

    //将长滚动条按比例转换为数字
    private int GetIntScrollValue(Vector3 pos, bool toInt = true)
    {
        float floatValue = GetFloatScrollValue(pos);
        // Example: with maxValue 9 the track splits into 10 equal bands. A fraction of 0.75 gives
        // (int)7.5 = 7, and the bottom edge (1.0) gives 10, which is clamped to 9.
        int value = (int)((maxValue + 1) * floatValue);//使用maxValue+1，滚动条最底端为最后一个items
        int scrollValue = Mathf.Clamp(value, 0, maxValue);
        return scrollValue;
    }
    //换算长滚动条距离尺度（0-1）
    private float GetFloatScrollValue(Vector3 pos)
    {
        // In the track's local space the centre is y 0, so the top edge (+h/2) maps to 0 and the
        // bottom (−h/2) to 1. For h = 400 and y = −100: 100/400 + 0.5 = 0.75.
        pos = _interAreaTransform.InverseTransformPoint(pos);
        var value = -pos.y / _scrollBarTotalHight + .5f;
        return Mathf.Clamp01(value);
    }
    private void OnAreaUp()
    {

    }

    private void OnRayCasting(Vector3 pos)
    {
        if (_recordPos == Vector3.zero && Vector3.Distance(pos, _recordPos) <= 1)
        {
            return;
        }
        _recordPos = pos;
        _scrollValue = GetIntScrollValue(pos);
        // The tip shows the index one-based, so index 0 reads "1".
        scrollBarText = (_scrollValue + 1).ToString();
        RefreshTipPos(pos.y);
        // While dragging, the bar follows the unbanded fraction; the banded index is reported only
        // on release.
        if (_onHeadDown)
        {
            _scrollbar.value = GetFloatScrollValue(pos);
        }
    }

    /// <summary>
    /// Only the world y of the tip group and its text changes; x and z stay, so the tip slides
    /// along the track.
    /// </summary>
    private void RefreshTipPos(float y)
    {
        var pos = _tipGroup.position;
        pos.y = y;
        _tipGroup.position = pos;
        var tipTxt = _scrollText.transform;
        pos = tipTxt.position;
        pos.y = y;
        tipTxt.position = pos;
    }

    private void OnAreaOver()
    {
        OnBarBtnOver();
        tipVisiable = true;
    }

    private void OnAreaOut()
    {
        tipVisiable = false;
        OnBarBtnOut();
    }

    private void OnHeadDown(object obj)
    {
        _onHeadDown = true;
    }

    /// <summary>
    /// OnHeadUp and OnHeadOut both end a drag and report _scrollValue; the _onHeadDown guard keeps
    /// it to one report if both fire.
    /// </summary>
    private void OnHeadUp(object obj)
    {
        if (!_onHeadDown)
        {
            return;
        }
        _onHeadDown = false;
        RefreshScroll();
    }

    private void OnHeadOut()
    {
        if (!_onHeadDown)
        {
            return;
        }
        _onHeadDown = false;
        RefreshScroll();
    }

    private void RefreshScroll()
    {
        if (onScrollValueChange != null)
        {
            onScrollValueChange(_scrollValue);
        }
    }

    /// <summary>
    /// An arrow press ends any drag without reporting the dragged index.
    /// </summary>
    private void OnHitUp(object param)
    {
        _onHeadDown = false;
        if (onUpClick != null)
        {
            onUpClick();
        }
    }

    private void OnHitDown(object param)
    {
        _onHeadDown = false;
        if (onDownClick != null)
        {
            onDownClick();
        }
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        return transform.GetElementComponent<T>(childname);
    }
}
//@property seteter and geter
public partial class YKScrollBar
{
    public int maxValue
    {
        get
        {
            return _maxNum;
        }
        set
        {
            // Zero means a single page: the handle fills the track, both colliders are turned off
            // so the bar can't be dragged or clicked, and scrollValue is set to 0. This branch
            // comes before the same-value check, so setting 0 again repeats it.
            if (value == 0)
            {
                _maxNum = 0;
                _scrollbar.value = 0f;
                _scrollbar.size = 1f;
                _headCollider.enabled = false;
                if (_interActiveAreaBox != null)
                {
                    _interActiveAreaBox.enabled = false;
                }
                scrollValue = 0;
                return;
            }
            // 性能优化：参数未变化不调用
            if (_maxNum == value)
            {
                return;
            }
            // A value below _minNum throws; while _minNum is 0, that is any negative value.
            if (value < _minNum)
            {
                throw new Exception("max value must greater than min value");
            }
            _isMaxValueChange = true;
            _maxNum = value;
            // The handle is one page of (maxValue + 1), but never smaller than 1/16: maxValue 3
            // gives 0.25, and maxValue 40 gives 1/16.
            _scrollbar.size = 1f / Mathf.Min(16, _maxNum + 1);
            _headCollider.enabled = true;
            if (_interActiveAreaBox != null)
            {
                _interActiveAreaBox.enabled = true;
            }
            var size = _headCollider.size;
            size.y = _interHeadRect.rect.height;
            _headCollider.size = size;
        }
    }

    public int scrollValue
    {
        get
        {
            return _nowValue;
        }
        set
        {
            // 性能优化：参数未变化不做处理
            if (_nowValue == value && !_isMaxValueChange)
            {
                RefreshUpAndDownBtnStatus();
                return;
            }
            // Example: with maxValue 9, a value of 3 gives a bar value of 3/9 ≈ 0.333 and the
            // label "4". A value of 12 is clamped to 9, giving 1.0 and "10".
            _nowValue = Mathf.Clamp(value, _minNum, _maxNum);
            float v;
            // With maxValue 0 the clamp leaves _nowValue at 0 while _minNum is 0, so the bar value
            // is 0 and no division happens.
            if (maxValue == 0)
            {
                v = _nowValue;
            }
            else
            {
                v = (float)_nowValue / (float)maxValue;
            }
            _scrollbar.value = v;
            pageNumText = (_nowValue + 1).ToString();
            RefreshUpAndDownBtnStatus();
            _isMaxValueChange = false;
        }
    }

    private void RefreshUpAndDownBtnStatus()
    {
    }

    private string scrollBarText
    {
        set
        {
            // Unchanged text is skipped; otherwise the tip background is resized to the text's
            // preferred width plus 18.
            if (_scrollText.text.Equals(value))
            {
                return;
            }
            _scrollText.text = UniqueString.Intern(value, true);
            var size = _tipsBg.rectTransform.sizeDelta;
            size.x = _scrollText.preferredWidth + tipNumPx;
            _tipsBg.rectTransform.sizeDelta = size;
        }
    }

    private string pageNumText
    {
        set
        {
            if (_pageNumText.text.Equals(value))
            {
                return;
            }
            _pageNumText.text = UniqueString.Intern(value, true);
            // While the bar is inactive only the label text changes, and OnEnable sets the width
            // later. After resizing, both arrow pop-up effects get ResetDefaultPosAndScale.
            if (!_scrollBarGo.activeInHierarchy)
            {
                return;
            }
            var size = _scrollBarBtnBgRect.sizeDelta;
            size.x = _pageNumText.preferredWidth + pageNumPx;
            _scrollBarBtnBgRect.sizeDelta = size;
            if (_downEffectBtn != null)
            {
                _downEffectBtn.ResetDefaultPosAndScale();
            }
            if (_upEffectBtn != null)
            {
                _upEffectBtn.ResetDefaultPosAndScale();
            }
        }
    }

    private bool tipVisiable
    {
        set
        {
            _tipGroup.gameObject.SetActive(value);
            _scrollText.enabled = value;
        }
    }
}
