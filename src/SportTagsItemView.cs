/*
 * Shows one tag cell. BindData applies the checked or default colours and marks, and the hover
 * handlers switch the background to the focus colour with a gradient and back again. The checked
 * state is kept so that leaving hover restores the right colour.
 */
using static ValleTra.DordatorVideo;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

public class SportTagsItemView : MonoBehaviour
{
    public MenuButton ImgButton;
    public Color BgColorSelected,BgColorFocus,BgColorDefault,TitleTextColorSelected,TitleTextColorDefault;
    private Image _imgBg;
    private BoxCollider _bgCollider;
    private Text _textTitle;
    private Image _imgIcon;
    private Image _imgArrow;
    private bool _checked;
    private UIGradientAdvantance _bgGradient;
    private int _index;
    public void Awake()
    {
        _textTitle = GetElementComponent<Text>("sportsTabSeclectedlText");
        _imgIcon = GetElementComponent<Image>("sportsTabSeclectedBgLine");
        _imgArrow = GetElementComponent<Image>("sportsTabSeclectedBgArrow");
        _imgBg = GetComponent<Image>();
        _bgGradient = GetComponent<UIGradientAdvantance>();
        _bgGradient.enabled = false;
        _bgCollider = GetComponent<BoxCollider>();
        ImgButton = GetComponent<MenuButton>();
        ImgButton.SetOnOver(ImgButton, OnOver);
        ImgButton.SetOnOut(ImgButton, OnOut);
    }

    /// <summary>
    /// A checked cell shows its line and arrow and has its collider disabled, so it can't be
    /// selected again.
    /// </summary>
    public void BindData(SportTagInfo tagInfo, bool isChecked, int index)
    {
        _checked = isChecked;
        _textTitle.text = tagInfo.name;
        _textTitle.color = isChecked ? TitleTextColorSelected : TitleTextColorDefault;
        _imgBg.color = _checked ? BgColorSelected : BgColorDefault;
        _imgIcon.enabled = isChecked;
        _imgArrow.enabled = isChecked;
        _bgCollider.enabled = !isChecked;
        _index = index;
    }

    /// <summary>
    /// Hover replaces the background colour with the focus colour and turns on the gradient, which
    /// is otherwise kept off from Awake.
    /// </summary>
    private void OnOver(object param)
    {
        _imgBg.color = BgColorFocus;
        _bgGradient.enabled = true;
    }
    
    private void OnOut(object param)
    {
        _imgBg.color = _checked ? BgColorSelected : BgColorDefault;
        _bgGradient.enabled = false;
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }
}
