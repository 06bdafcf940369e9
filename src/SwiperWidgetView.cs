/*
 * Holds the parts of a swiper widget: a slide view, previous and next page items, a close button
 * with its collider, a scroll bar and two background images. Setters switch the backgrounds and
 * the close button's rendering on and off. In Awake it links both page items to the slide view and
 * attaches a pop-up effect to the close button that also drives the close icon. The fields it uses
 * must therefore already be assigned when Awake runs, either in the inspector or by BindStaticPro,
 * which instead adds components to named children.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

public class SwiperWidgetView : MonoBehaviour
{
    //数据
    public ValleTra.SlideView _slideView;
    //关闭按钮
    public Image _launcherBtnCloseBg;
    public Image _launcherBtnCloseIcon;
    //翻页
    public ValleTra.YKUI.SwiperPageItem _prePage, _nextPage;

    //Btn
    public MenuButton _closeBtn;
    public Collider _closeCollider;
    public YKScrollBar _scrollBar;

    public Image moduleCbg1;
    public Image moduleCbg2;

    YKButtonPopUpEffect _effectBtn;

    /// <summary>
    /// Write-only; both background images always take the same value.
    /// </summary>
    public bool bgEnable
    {
        set
        {
            moduleCbg1.enabled = value;
            moduleCbg2.enabled = value;
        }
    }

    void Awake()
    {
        BindDynamicPro();
    }

    /// <summary>
    /// The collider is switched along with the two images, so a hidden close button cannot be
    /// clicked.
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
    /// AddComponent adds a new component on each call, so running this on objects that already
    /// carry these components leaves duplicates.
    /// </summary>
    void BindStaticPro()
    {
        _slideView = gameObject.AddComponent<ValleTra.SlideView>();
        Transform prePageTransform = transform.Find("prePage");
        _prePage = prePageTransform.gameObject.AddComponent<ValleTra.YKUI.SwiperPageItem>();
        Transform nextPageTransform = transform.Find("nextPage");
        _nextPage = nextPageTransform.gameObject.AddComponent<ValleTra.YKUI.SwiperPageItem>();
        _launcherBtnCloseBg = GetElementComponent<Image>("launcherBtnCloseBg");
        _launcherBtnCloseIcon = GetElementComponent<Image>("launcherBtnCloseIcon");

        _closeBtn = YKViewHelper.AddMenuButton(_launcherBtnCloseBg.gameObject);
        _closeCollider = _launcherBtnCloseBg.GetComponent<Collider>();
        _scrollBar = YKViewHelper.AddElementComponent<YKScrollBar>(transform, "launcherScrollBar");
    }

    /// <summary>
    /// Needs _prePage, _nextPage, _slideView, _closeBtn and _launcherBtnCloseIcon to be set, or the
    /// first use of a missing one throws.
    /// </summary>
    void BindDynamicPro()
    {
        _prePage.SetSlideView(_slideView);
        _nextPage.SetSlideView(_slideView);

        _effectBtn = YKViewHelper.AddYKButtonPopUpEffect(_closeBtn.gameObject);
        _effectBtn.AddPopUpTransform(_launcherBtnCloseIcon.transform);
    }

    T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(this.transform, childname);
    }
}
