/*
 * Adds a subtitle icon and subtitle text to a CardElement and keeps both aligned with the card.
 * BindProperty finds the two components by a path built from _cardStart and _cardIndex.
 * RecordUIInfo then caches their transforms, rest positions and scales, so it must run after
 * binding. SetChnIconAndText and ShowDetail fill the text and load the icon, and the icon's
 * visibility follows whether the text ended up enabled. UpdateSubTitleAndIcon places both relative
 * to the card, and AddEffectToSequence tweens them back to their recorded rest state.
 */
using DG.Tweening;
using ValleTra;
using UnityEngine;
using UnityEngine.UI;

public class CommonCardElement : CardElement
{
    [Header("子标题图标")]
    public Image _subTitleIcon;
    [Header("子标题")]
    public Text _subTitleText;
    private Transform _subTitleTextTransform;
    private Transform _subTitleIconTransform;

    private Vector3 subTitleTextLocalPosOfPoster;
    private Vector3 subTitleTextLocalPosOfParent;
    private Vector3 subTitleTextLocalScale;

    private Vector3 subTitleIconLocalPosOfPoster;
    private Vector3 subTitleIconLocalPosOfParent;
    private Vector3 subTitleIconLocalScale;

    /// <summary>
    /// Write-only setter that does nothing when no Text is bound. A null or empty value disables
    /// the Text as well as clearing it, and callers then read _subTitleText.enabled to decide
    /// whether the icon shows.
    /// </summary>
    private string subTitleTextText
    {
        set
        {
            if (_subTitleText == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(value))
            {
                _subTitleText.enabled = false;
                _subTitleText.text = string.Empty;
                return;
            }

            _subTitleText.enabled = true;
            _subTitleText.text = UniqueString.Intern(value, true);
        }
    }
    public override void Reset()
    {
        base.Reset();
        subTitleTextText = string.Empty;
    }
    protected override void SetUIShow()
    {
        // Turns both on regardless of content; SetChnIconAndText or ShowDetail may hide them
        // again.
        base.SetUIShow();
        _subTitleIcon.enabled = true;
        _subTitleText.enabled = true;
    }
    protected override void SetChnIconAndText()
    {
        Color color;
        string icon;
        string text;
        // Gets the icon name, the subtitle text and the tint for _squareData in one lookup.
        PosterSpriteUtils.GetChnIconAndText(_squareData, out icon, out text, out color);

        // With no icon name the text is dropped too, so a subtitle is never shown without an icon
        // to load.
        if (string.IsNullOrEmpty(icon))
        {
            text = string.Empty;
        }

        subTitleTextText = text;
        // The icon copies the text's state, so an empty text also hides the icon.
        _subTitleIcon.enabled = _subTitleText.enabled;

        // On the history page, cards for which IsZhuanJi holds hide both parts, even when the
        // lookup returned content.
        if (ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType() == ValleTra.YKUI.YKPageType.HistoryPage && YkPsDataUtils.IsZhuanJi(_squareData))
        {
            subTitleTextText = string.Empty;
            _subTitleIcon.enabled = false;
        }

        if (_subTitleIcon.enabled)
        {
            // The tint from the lookup is applied together with the sprite in the load callback.
            ValleTra.ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", icon, (objs) =>
            {
                _subTitleIcon.sprite = objs as Sprite;
                _subTitleIcon.color = color;
            });
        }
    }
    protected override void BindProperty()
    {
        // Example: with _cardStart "A" and _cardIndex 2, the icon path is
        // "ASubtitleIcon/ASubtitleIcon2" and the text path is "AText/ASubtitleText2".
        _subTitleIcon = this.GetElementComponent<Image>($"{_cardStart}SubtitleIcon/{_cardStart}SubtitleIcon{_cardIndex}");
        _subTitleText = this.GetElementComponent<Text>($"{_cardStart}Text/{_cardStart}SubtitleText{_cardIndex}");
        base.BindProperty();
    }

    protected override void RecordUIInfo()
    {
        base.RecordUIInfo();
        _subTitleTextTransform = _subTitleText.transform;
        _subTitleIconTransform = _subTitleIcon.transform;
        // Stores two positions for each element: the card-local point used by
        // UpdateSubTitleAndIcon, and the parent-local point that AddEffectToSequence tweens back
        // to.
        subTitleTextLocalPosOfPoster = _transform.InverseTransformPoint(_subTitleTextTransform.position);
        subTitleTextLocalPosOfParent = _subTitleTextTransform.localPosition;
        subTitleTextLocalScale = _subTitleTextTransform.localScale;
        subTitleIconLocalPosOfPoster = _transform.InverseTransformPoint(_subTitleIconTransform.position);
        subTitleIconLocalPosOfParent = _subTitleIconTransform.localPosition;
        subTitleIconLocalScale = _subTitleIconTransform.localScale;
    }

    protected override void AddEffectToSequence()
    {
        // Rotation snaps to the card at once, while scale and position are tweened; the four
        // tweens are appended, so they run one after another, each lasting Duration.
        _subTitleTextTransform.rotation = _transform.rotation;
        _sequence.Append(_subTitleTextTransform.DOScale(subTitleTextLocalScale, Duration).SetEase(Ease.OutQuad));
        _sequence.Append(_subTitleTextTransform.DOLocalMove(subTitleTextLocalPosOfParent, Duration).SetEase(Ease.OutQuad));

        _subTitleIconTransform.rotation = _transform.rotation;
        _sequence.Append(_subTitleIconTransform.DOScale(subTitleIconLocalScale, Duration).SetEase(Ease.OutQuad));
        _sequence.Append(_subTitleIconTransform.DOLocalMove(subTitleIconLocalPosOfParent, Duration).SetEase(Ease.OutQuad));
    }

    protected override void OnOver(object param)
    {
        base.OnOver(param);
        // Scales from the recorded value, not the current one, so repeated overs stay at 1.1
        // times; for example (1,1,1) becomes (1.1,1.1,1.1).
        _subTitleTextTransform.localScale = subTitleTextLocalScale * 1.1f;
        _subTitleIconTransform.localScale = subTitleIconLocalScale * 1.1f;
    }
    protected override void UpdateSubTitleAndIcon()
    {
        // Raises the recorded card-local point by TextMoveUpOnOver on y, moves it by -_gayZ on z,
        // and converts it to world space through the card's transform.
        _subTitleTextTransform.position = _transform.TransformPoint(subTitleTextLocalPosOfPoster.x, subTitleTextLocalPosOfPoster.y + TextMoveUpOnOver, subTitleTextLocalPosOfPoster.z - _gayZ);
        _subTitleTextTransform.rotation = _transform.rotation;

        _subTitleIconTransform.position = _transform.TransformPoint(subTitleIconLocalPosOfPoster.x, subTitleIconLocalPosOfPoster.y + TextMoveUpOnOver, subTitleIconLocalPosOfPoster.z - _gayZ);
        _subTitleIconTransform.rotation = _transform.rotation;
    }
    protected override void SetSubTitleAndIconEmpty()
    {
        _subTitleIcon.enabled = false;
        subTitleTextText = string.Empty;
    }

    public override void ShowDetail(bool isShow)
    {
        if (_subTitleIcon == null)
        {
            return;
        }

        _subTitleIcon.enabled = isShow;
        _subTitleText.enabled = isShow;

        // Passing the current text back through the setter disables an empty Text, and the icon
        // then follows it; empty cards keep the icon hidden either way.
        if (isShow)
        {
            if (_isEmpty)
            {
                _subTitleIcon.enabled = false;
            }

            subTitleTextText = _subTitleText.text;
            if (!_subTitleText.enabled)
            {
                _subTitleIcon.enabled = false;
            }
        }
        base.ShowDetail(isShow);
    }
}
