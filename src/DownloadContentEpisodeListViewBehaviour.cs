/*
 * Wires up the buttons of the download episode-list popup and switches it between a Cancel/OK pair
 * and a single centre button. Awake turns the three background images into menu buttons. The popup
 * view then reads the public button fields to attach its own selection handlers, so Awake must run
 * before those fields are used. Hovering the right button fades its image, and DoubleButton shows
 * one layout while hiding the other.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UIEffectTools_QY;
using VRStandardAssets.Menu;
using ValleTra.GALDELOR;

public class DownloadContentEpisodeListViewBehaviour : MonoBehaviour
{
    public Image _episodeListBg;
    public GameObject _episodeItem;

    public Image _downloadEditTipsCancelBtnBgImage;
    public BoxCollider _downloadEditTipsCancelBtnBgBox;

    public Image _downloadEditTipsOkRightBtnBgImage;
    public BoxCollider _downloadEditTipsOkRightBtnBgBox;
    public UIGradientAdvantance _downloadEditTipsOkRightBtnBgGradient;

    public Image _downloadEditTipsOkCenterBtnBgImage;
    public BoxCollider _downloadEditTipsOkCenterBtnBgBox;

    public Text _downloadEditTipsCancelLeftText;
    public Text _downloadEditTipsOkRightText;
    public Text _downloadEditTipsOkCenterText;

    public YKControl_ScrollView _downloadEditTipsScrollView;
    public UIScrollPanel _downloadEditTipScrollPanel;

    private YKLoopScrollEpisodeListSource _data;
    public MenuButton _leftCancelButton;
    public MenuButton _rightOKButton;
    public MenuButton _centerCancelButton;

    void Awake()
    {
        AddButton();
    }

    private void AddButton()
    {
        // The left and centre backgrounds get the alpha-effect component for hover feedback. The
        // right button instead fades its own image with DOTween through OnOkOver.
        GameObject go = _downloadEditTipsCancelBtnBgImage.gameObject;
        _leftCancelButton = YKViewHelper.AddMenuButton(go);
        YKButtonAlphaEffect yk = YKViewHelper.AddYKButtonAlphaEffect(go);
        yk.AddToChangeList(_downloadEditTipsCancelBtnBgImage);

        go = _downloadEditTipsOkRightBtnBgImage.gameObject;
        _rightOKButton = YKViewHelper.AddMenuButton(go);
        _rightOKButton.SetOnOver(true, OnOkOver);
        _rightOKButton.SetOnOut(false, OnOkOver);

        go = _downloadEditTipsOkCenterBtnBgImage.gameObject;
        _centerCancelButton = YKViewHelper.AddMenuButton(go);
        yk = YKViewHelper.AddYKButtonAlphaEffect(go);
        yk.AddToChangeList(_downloadEditTipsOkCenterBtnBgImage);
    }

    /// <summary>
    /// Both hover hooks share this handler and are told apart by the flag registered with each:
    /// true on over, false on out. Over fades the image to 0.6 alpha and out restores it to 1, each
    /// over 0.1 seconds.
    /// </summary>
    private void OnOkOver(object obj)
    {
        bool isOver = (bool)obj;
        _downloadEditTipsOkRightBtnBgImage.DOFade(isOver ? 0.6f : 1f, 0.1f);
    }

    /// <summary>
    /// The property can only be written. True enables the image, collider and text of the left and
    /// right buttons, plus the right button's gradient, and disables the centre button. False does
    /// the reverse. The BoxCollider is switched along with the graphics so a hidden button can't
    /// still be selected.
    /// </summary>
    public bool DoubleButton
    {
        set
        {
            _downloadEditTipsCancelBtnBgImage.enabled = value;
            _downloadEditTipsCancelBtnBgBox.enabled = value;
            _downloadEditTipsCancelLeftText.enabled = value;

            _downloadEditTipsOkRightBtnBgImage.enabled = value;
            _downloadEditTipsOkRightBtnBgBox.enabled = value;
            _downloadEditTipsOkRightText.enabled = value;
            _downloadEditTipsOkRightBtnBgGradient.enabled = value;

            _downloadEditTipsOkCenterBtnBgImage.enabled = !value;
            _downloadEditTipsOkCenterBtnBgBox.enabled = !value;
            _downloadEditTipsOkCenterText.enabled = !value;
        }
    }
}
