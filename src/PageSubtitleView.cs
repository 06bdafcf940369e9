/*
 * Lays out and animates a subtitle row with three parts: a main title, an optional secondary title
 * with an arrow and AI icon over a clickable background, and a dislike button that widens on
 * hover. Subclasses supply the UI references in InitComponents, which Init calls first. Init then
 * adds colliders and menu buttons, records default colours and positions, and measures each
 * secondary element's x offset from the arrow icon. Setting SecondaryTitle places those elements
 * after the measured main title, so set AiEnable and SecondaryClickable before it.
 */
using DG.Tweening;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

public abstract class PageSubtitleView
{
	protected Image SubtitleBg, MainPoint, MainTitleDot;
	protected Animator MainTitleAnimator;
	protected Text MainText;
	protected Image SecondaryBg;
	protected Text SecondaryText;
	protected Image AiIcon, ArrowIcon;
	protected Image DislikeBg, DislikeIcon;
	protected Text DislikeText;
	private BoxCollider _secondaryCollider, _dislikeCollider;
	private readonly Transform _transform;
	public MenuButton SecondaryButton, DislikeButton;
	/// <summary>
	/// Offsets from the arrow icon's x measured in Init, re-added to the title end so the secondary
	/// group keeps its spacing when it moves.
	/// </summary>
	private float _moreTextArrowDelta, _moreTextBgDelta, _moreTextAiDelta, _moreTextTitleDelta, _moreTextTitleNoAiDelta;
	/// <summary>
	/// Main title width applied whenever the secondary title is hidden.
	/// </summary>
	private float MainTextWidthNoSecondary = 550;

	protected PageSubtitleView(Transform transform)
	{
		_transform = transform;
	}

	protected abstract void InitComponents();

	/// <summary>
	/// Call once before any property setter, because the setters use the colliders and components
	/// assigned here.
	/// </summary>
	public void Init()
	{
		InitComponents();
		_secondaryCollider = YKViewHelper.AddCollider(SecondaryBg.gameObject);
		_dislikeCollider = DislikeBg.GetComponent<BoxCollider>();
		DislikeButton = YKViewHelper.AddMenuButton(DislikeBg.gameObject);
		SecondaryButton = YKViewHelper.AddMenuButton(SecondaryBg.gameObject);
		SecondaryButton.SetOnOver(true, OnOverContentButton);
		SecondaryButton.SetOnOut(false, OnOverContentButton);
		DislikeButton.SetOnOver(true, OnOverDislikeButton);
		DislikeButton.SetOnOut(false, OnOverDislikeButton);

		_secondaryBgColor = SecondaryBg.color;
		_dislikeTextColor = DislikeText.color;
		_dislikeIconXDefault = DislikeIcon.transform.localPosition.x;
		_mainTitleMaxWidth = MainText.rectTransform.sizeDelta.x;

		// Example: arrow at x 200 and secondary text at x 240 give _moreTextTitleDelta 40, so a
		// later title end of 300 puts the text at 340.
		var origin = ArrowIcon.transform.localPosition.x;
		_moreTextBgDelta = SecondaryBg.transform.localPosition.x - origin;
		_moreTextAiDelta = AiIcon.transform.localPosition.x - origin;
		_moreTextTitleDelta = SecondaryText.transform.localPosition.x - origin;
		// Without the AI icon, the secondary text moves into the AI icon's slot.
		_moreTextTitleNoAiDelta = _moreTextAiDelta;
		// Start with every optional part hidden; these setters need the colliders assigned above.
		AiEnable = false;
		SecondaryEnable = false;
		SecondaryClickable = false;
		DislikeEnable = false;
		MainPoint.enabled = false;
	}

	private readonly Vector2 DislikeBgDefaultWidth = new Vector2(36, 36);
	private readonly Vector2 DislikeBgFocusWidth = new Vector2(100, 36);
	/// <summary>
	/// The hover collider is 10 units larger than the expanded background in each dimension.
	/// </summary>
	private readonly Vector2 DislikeBgFocusCollider = new Vector2(110, 46);

	private Color _secondaryBgColor;
	private const float SecondaryNormalAlpha = 0.8f;
	private const float SecondaryFocusAlpha = 1.0f;

	private Color _dislikeTextColor;
	private float _dislikeIconXDefault;
	private const float DislikeIconXDelta = -60f;
	private const float DislikeTextAlphaDefault = 0f;
	private const float DislikeTextAlphaFocus = 0.9f;
	private const float DislikeAnimDuration = 0.2f;
	private bool _onOver;

	/// <summary>
	/// obj is the boxed bool bound in Init: true on pointer over, false on out. Only alpha changes,
	/// 0.8 normally and 1.0 while focused.
	/// </summary>
	private void OnOverContentButton(object obj)
	{
		var bFocus = (bool)obj;
		_secondaryBgColor.a = bFocus ? SecondaryFocusAlpha : SecondaryNormalAlpha;
		SecondaryBg.color = _secondaryBgColor;
	}

	private void OnOverDislikeButton(object obj)
	{
		// Completes any running tweens first, so a quick over/out sequence starts from the end
		// state instead of stacking tweens.
		DOTween.Kill(DislikeBg.rectTransform, true);
		DOTween.Kill(DislikeIcon.rectTransform, true);
		DOTween.Kill(DislikeText, true);

		// Stored so DislikeEnable can keep the label visible while the pointer is over the button.
		_onOver = (bool)obj;
		if (_onOver)
		{
			DislikeBg.rectTransform.DOSizeDelta(DislikeBgFocusWidth, DislikeAnimDuration);
			// While expanded the icon slides 60 units left of its recorded position.
			DislikeIcon.rectTransform.DOLocalMoveX(_dislikeIconXDefault + DislikeIconXDelta, DislikeAnimDuration);
			DislikeText.DOFade(DislikeTextAlphaFocus, DislikeAnimDuration);
			SetDislikeCollider(DislikeBgFocusWidth, DislikeBgFocusCollider);
		}
		else
		{
			DislikeBg.rectTransform.DOSizeDelta(DislikeBgDefaultWidth, DislikeAnimDuration);
			DislikeIcon.rectTransform.DOLocalMoveX(_dislikeIconXDefault, DislikeAnimDuration);
			DislikeText.DOFade(DislikeTextAlphaDefault, DislikeAnimDuration);
			SetDislikeCollider(DislikeBgDefaultWidth, DislikeBgDefaultWidth);
		}
	}

	/// <summary>
	/// Only the centre's x changes. It sits at minus half the view width, so width 100 gives -50
	/// and width 36 gives -18.
	/// </summary>
	private void SetDislikeCollider(Vector2 viewSize, Vector2 colliderSize)
	{
		_dislikeCollider.size = colliderSize;
		var v = _dislikeCollider.center;
		v.x = -viewSize.x / 2;
		_dislikeCollider.center = v;
	}

	private bool _aiEnable;
	public bool AiEnable
	{
		get => _aiEnable;
		set
		{
			_aiEnable = value;
			AiIcon.enabled = _aiEnable;
		}
	}
	/// <summary>
	/// Write-only. Hiding shows MainPoint in place of the arrow and text and resets the main title
	/// width to 550. Showing leaves that width to SetSecondaryTitlePosition.
	/// </summary>
	public bool SecondaryEnable
	{
		set
		{
			ArrowIcon.enabled = value;
			SecondaryText.enabled = value;
			MainPoint.enabled = !value;
			if (!value)
			{
				var delta = MainText.rectTransform.sizeDelta;
				delta.x = MainTextWidthNoSecondary;
				MainText.rectTransform.sizeDelta = delta;
			}
		}
	}

	private bool _secondaryBg1;
	/// <summary>
	/// Switches between the animated title decoration (MainTitleDot and its animator) and
	/// MainPoint. Setting true hides MainPoint; setting false shows it.
	/// </summary>
	public bool SecondaryBg1
	{
		get => _secondaryBg1;
		set
		{
			// Runs on every set, even when the value is unchanged: the dot image is sized to the
			// title's text width plus 30.
			MainTitleDot.rectTransform.sizeDelta = new Vector2(MainText.preferredWidth + 30, MainTitleDot.rectTransform.sizeDelta.y);
			if (_secondaryBg1 == value)
			{
				return;
			}
			_secondaryBg1 = value;
			if (MainTitleDot != null)
			{
				MainTitleDot.enabled = value;
			}
			if (MainTitleAnimator != null)
			{
				MainTitleAnimator.enabled = value;
			}
			if (MainPoint != null)
			{
				MainPoint.enabled = !value;
			}
		}
	}

	public bool SetMainPoint
	{
		set
		{
			if (MainPoint != null)
			{
				MainPoint.enabled = value;
			}
		}
	}

	private bool _secondaryClickable;
	/// <summary>
	/// Collider and background follow this flag together. It also decides whether
	/// SetSecondaryTitlePosition sizes the background.
	/// </summary>
	public bool SecondaryClickable
	{
		get => _secondaryClickable;
		set
		{
			_secondaryClickable = value;
			_secondaryCollider.enabled = value;
			SecondaryBg.enabled = value;
		}
	}

	/// <summary>
	/// The label's alpha is cleared in every case except enabling while hovered, so disabling never
	/// leaves the label showing.
	/// </summary>
	public bool DislikeEnable
	{
		set
		{
			DislikeBg.enabled = value;
			DislikeIcon.enabled = value;
			_dislikeCollider.enabled = value;
			if (value && _onOver)
			{
				return;
			}
			_dislikeTextColor.a = 0;
			DislikeText.color = _dislikeTextColor;
		}
	}



	/// <summary>
	/// A null or empty value disables the text instead of clearing it, so the previous string stays
	/// in the component.
	/// </summary>
	public string MainTitle
	{
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				MainText.enabled = false;
			}
			else
			{
				MainText.enabled = true;
				MainText.text = UniqueString.Intern(value);
			}
		}
	}

	/// <summary>
	/// Only the text is enabled here; the arrow and MainPoint change only through SecondaryEnable,
	/// which an empty value calls.
	/// </summary>
	public string SecondaryTitle
	{
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				SecondaryEnable = false;
			}
			else
			{
				SecondaryText.enabled = true;
				SecondaryText.text = UniqueString.Intern(value);
				SetSecondaryTitlePosition();
			}
		}
	}



	/// <summary>
	/// Gap after the main title, and padding added to the secondary background width.
	/// </summary>
	public float MoreTitleMargin = 10f;
	public float MoreTextDelta = 30f;
	public float ModuleTitleDelta = 29f;

	/// <summary>
	/// Example: main text at x 0 with preferred width 200 and cap 400 gives title end 210. With the
	/// AI icon on (offset 20, text offset 50), the icon goes to 230 and the text to 260. A text
	/// width of 100 then gives background width 360 - 230 + 30 = 160, with the collider centred at
	/// x 80.
	/// </summary>
	private void SetSecondaryTitlePosition()
	{
		var mainTextBeginX = MainText.rectTransform.localPosition.x;
		// The cap is the main title width captured from the prefab in Init.
		var textMaxWidth = Mathf.Min(MainText.preferredWidth, _mainTitleMaxWidth);
		var titleEndX = mainTextBeginX + textMaxWidth + MoreTitleMargin;

		var sizeDelta = MainText.rectTransform.sizeDelta;
		sizeDelta.x = textMaxWidth;
		MainText.rectTransform.sizeDelta = sizeDelta;

		ArrowIcon.transform.SetLocalPositionX(titleEndX + _moreTextArrowDelta);
		var secondaryTextTransform = SecondaryText.transform;
		float aiEndX;
		if (AiEnable)
		{
			AiIcon.transform.SetLocalPositionX(titleEndX + _moreTextAiDelta);
			secondaryTextTransform.SetLocalPositionX(titleEndX + _moreTextTitleDelta);
			aiEndX = AiIcon.transform.localPosition.x;
		}
		else
		{
			secondaryTextTransform.SetLocalPositionX(titleEndX + _moreTextTitleNoAiDelta);
			aiEndX = secondaryTextTransform.localPosition.x;
		}

		var secondaryTextEndX = secondaryTextTransform.localPosition.x + SecondaryText.preferredWidth;

		// When not clickable, the background and its collider keep their previous size and
		// position.
		if (!SecondaryClickable)
		{
			return;
		}
		SecondaryBg.transform.SetLocalPositionX(titleEndX + _moreTextBgDelta);
		var bgWidth = secondaryTextEndX - aiEndX;
		sizeDelta = SecondaryBg.rectTransform.sizeDelta;
		sizeDelta.x = bgWidth + MoreTextDelta;
		SecondaryBg.rectTransform.sizeDelta = sizeDelta;
		_secondaryCollider.size = SecondaryBg.rectTransform.sizeDelta;
		var v = _secondaryCollider.center;
		v.x = SecondaryBg.rectTransform.sizeDelta.x / 2;
		_secondaryCollider.center = v;
	}

	private float _mainTitleMaxWidth;

	/// <summary>
	/// Looks up children under the transform given to the constructor; InitComponents uses it.
	/// </summary>
	protected T GetElementComponent<T>(string childName) where T : Component
	{
		return YKViewHelper.GetElementComponent<T>(_transform, childName);
	}
}
