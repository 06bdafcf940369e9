/*
 * Extends card binding to also find the avatar images and the subtitle text, using paths built
 * from the card's prefix and index.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra.YKUI.Module;

public class MatchCardElement : CardElement
{
    [Header("一起看头像")]
    [SerializeField]
    private Image[] _headAry;
    [Header("正在看")]
    public Text _subTitleText;

    protected override void BindProperty()
    {
        base.BindProperty();
        // With prefix "A" and index 2, the path is "APhotoGroup/APhotoGroup2".
        _headAry = this.GetElementComponentsInChild<Image>(string.Format("{0}PhotoGroup/{0}PhotoGroup{1}", _cardStart, _cardIndex));
        _subTitleText = this.GetElementComponent<Text>(string.Format("{0}Text/{0}SubtitleText{1}", _cardStart, _cardIndex));
    }
}
