/*
 * A vertical poster card that adds a subtitle text and a subtitle icon to CardElement.
 * BindProperty finds them by names built from _cardStart and _cardIndex. RecordUIInfo stores their
 * positions relative to the poster and to their parent, plus their scale. The hover code works
 * from these stored values: OnOver enlarges them, UpdateSubTitleAndIcon lifts them with the
 * poster, and AddEffectToSequence animates them back. The subTitleTextText setter keeps the text
 * and its enabled state in step, and the icon generally follows the text's visibility.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;

using DG.Tweening;
/// <summary>
/// 纵向的海报
/// </summary>
public class VerticalCardElement : CardElement
{
	[Header("子标题图标")]
	public Image _subTitleIcon;

	[Header("子标题")]
	public Text _subTitleText;


	Transform _subTitleTextTransform;
	Transform _subTitleIconTransform;
	Vector3 subTitleTextLocalPosOfPoster;//相对于海报
	Vector3 subTitleTextLocalPosOfParent;//相对于父级（相对于海报需要保持一致）
	Vector3 subTitleTextLocalScale;
	Vector3 subTitleIconLocalPosOfPoster;//相对于海报
	Vector3 subTitleIconLocalPosOfParent;//相对于父级（相对于海报需要保持一致）
	Vector3 subTitleIconLocalScale;


	/// <summary>
	/// A null or empty value disables the text and clears it; any other value enables it and
	/// assigns the interned string. When the text component is unbound the setter does nothing.
	/// </summary>
	string subTitleTextText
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
			}
			else
			{
				_subTitleText.enabled = true;
				_subTitleText.text = UniqueString.Intern(value, true);
			}
		}
	}

	public override void Reset()
	{
		base.Reset();

		subTitleTextText = string.Empty;
    }

	/// <summary>
	/// 重写 UI显示
	/// Cell集头图信息
	/// </summary>
	protected override void SetUIShow()
	{
		base.SetUIShow();
		_subTitleIcon.enabled = true;
		_subTitleText.enabled = true;
	}

    /// <summary>
    /// With no icon name the title is cleared, which disables the text and therefore the icon. On
    /// the history page, topic cards hide both. The sprite loads from "yk_common" through a
    /// callback, and the callback also sets the icon colour.
    /// </summary>
    protected override void SetChnIconAndText()
    {
        Color iconColor;
        string iconStr, titleStr;
        ValleTra.PosterSpriteUtils.GetChnIconAndText(_squareData, out iconStr, out titleStr, out iconColor);
        if (string.IsNullOrEmpty(iconStr))
        {
            titleStr = string.Empty;
        }
        subTitleTextText = titleStr;
        _subTitleIcon.enabled = _subTitleText.enabled;
        if (ValleTra.YKUI.YKPageManager.GetInstance().GetCurrentPageType() == ValleTra.YKUI.YKPageType.HistoryPage &&
            YkPsDataUtils.IsTopic(_squareData))
        {
            //边看边学场景 专题卡片文字不显示
            subTitleTextText = string.Empty;
            _subTitleIcon.enabled = false;
        }
        if (_subTitleIcon.enabled)
        {
            ValleTra.ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common",
                    iconStr,
                    objs =>
            {
                _subTitleIcon.sprite = objs as Sprite;
                _subTitleIcon.color = iconColor;
            });
        }
    }
	protected override void BindProperty()
	{
		// Example: with _cardStart "a" and _cardIndex 2, the icon path is
		// "aSubtitleIcon/aSubtitleIcon2" and the text path is "aText/aSubtitleText2".
		_subTitleIcon = GetElementComponent<Image>(string.Format("{0}SubtitleIcon/{0}SubtitleIcon{1}", _cardStart, _cardIndex));
		_subTitleText = GetElementComponent<Text>(string.Format("{0}Text/{0}SubtitleText{1}", _cardStart, _cardIndex));

		base.BindProperty();
	}
	protected override void RecordUIInfo()
	{
		// The main image is bound before the base call. The subtitle transforms are read after it,
		// using _transform as the poster frame.
		_mainImage = GetElementComponent<RawImage>(string.Format("{0}cardGroup/{0}cardBg{1}/{0}card{1}", _cardStart, _cardIndex));
		base.RecordUIInfo();

		_subTitleTextTransform = _subTitleText.transform;
		_subTitleIconTransform = _subTitleIcon.transform;

		// Converts to poster-local space so UpdateSubTitleAndIcon can map the point back with
		// TransformPoint and keep the subtitle fixed relative to the poster as it moves.
		subTitleTextLocalPosOfPoster = _transform.InverseTransformPoint(_subTitleTextTransform.position);
		subTitleTextLocalPosOfParent = _subTitleTextTransform.localPosition;
		subTitleTextLocalScale = _subTitleTextTransform.localScale;

		subTitleIconLocalPosOfPoster = _transform.InverseTransformPoint(_subTitleIconTransform.position);
		subTitleIconLocalPosOfParent = _subTitleIconTransform.localPosition;
		subTitleIconLocalScale = _subTitleIconTransform.localScale;

	}

	/// <summary>
	/// Append runs the tweens one after another: text scale, text move, icon scale, icon move, each
	/// lasting Duration. Each item returns to its recorded scale and parent-local position.
	/// </summary>
	protected override void AddEffectToSequence()
	{
		//保持标题和海报的角度一致
		_subTitleTextTransform.rotation = _transform.rotation;
		_sequence.Append(_subTitleTextTransform.DOScale(subTitleTextLocalScale, Duration).SetEase(Ease.OutBounce));
		_sequence.Append(_subTitleTextTransform.DOLocalMove(subTitleTextLocalPosOfParent, Duration).SetEase(Ease.OutBounce));

		_subTitleIconTransform.rotation = _transform.rotation;
		_sequence.Append(_subTitleIconTransform.DOScale(subTitleIconLocalScale, Duration).SetEase(Ease.OutBounce));
		_sequence.Append(_subTitleIconTransform.DOLocalMove(subTitleIconLocalPosOfParent, Duration).SetEase(Ease.OutBounce));

	}

	protected override void OnOver(object param)
	{
		base.OnOver(param);
		// Example: a recorded scale of (1,1,1) becomes (1.1,1.1,1.1) while hovered.
		_subTitleTextTransform.localScale = subTitleTextLocalScale * 1.1f;
		_subTitleIconTransform.localScale = subTitleIconLocalScale * 1.1f;
	}

	protected override void UpdateSubTitleAndIcon()
	{
		//更新后的文字位置
		_subTitleTextTransform.position = _transform.TransformPoint(subTitleTextLocalPosOfPoster.x, subTitleTextLocalPosOfPoster.y + TextMoveUpOnOver, subTitleTextLocalPosOfPoster.z - _gayZ);
		//修复因为移动导致的角度问题
		_subTitleTextTransform.rotation = _transform.rotation;

		_subTitleIconTransform.position = _transform.TransformPoint(subTitleIconLocalPosOfPoster.x, subTitleIconLocalPosOfPoster.y + TextMoveUpOnOver, subTitleIconLocalPosOfPoster.z - _gayZ);
		//修复因为移动导致的角度问题
		_subTitleIconTransform.rotation = _transform.rotation;
	}

	protected override void SetSubTitleAndIconEmpty()
	{
		_subTitleIcon.enabled = false;
		subTitleTextText = string.Empty;
	}

	/// <summary>
	/// Returns early when the subtitle is unbound. When showing, an empty card keeps its icon
	/// hidden. Passing the current text back through the setter disables the text if it is empty,
	/// and the icon then follows the text.
	/// </summary>
	public override void ShowDetail(bool isShow)
	{
		if (_subTitleIcon == null)
		{
			return;
		}
		_subTitleIcon.enabled = isShow;
		_subTitleText.enabled = isShow;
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
