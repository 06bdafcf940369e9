/*
 * A first-column card that adds a background image to the shared card behaviour. Each override
 * updates the background first and then hands off to the base class. BindProperty finds the image
 * by a path built from the card prefix and index, and takes the module controller from the
 * grandparent transform.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

//一般是首列的卡片
public class NoviceCardElement : CommonCardElement
{
	[Header("背景图片")]
	public Image _mainImageBg;
	public ValleTra.YKUI.Module.CommonModuleCtrl mCommonModuleCtrl;
	private Transform _rectTransform;


	public override void SetEmpty(bool isEmpty)
	{
		_mainImageBg.enabled = !isEmpty;
		base.SetEmpty(isEmpty);
	}

	public override void ShowDetail(bool isShow)
	{
		if (mCommonModuleCtrl != null)
		{
			mCommonModuleCtrl.SetCenter(isShow);
		}
		base.ShowDetail(isShow);
	}

	protected override void BindProperty()
	{
		_mainImageBg = GetElementComponent<Image>(string.Format("{0}CardBg/{0}CardBg{1}", _cardStart, _cardIndex));
		mCommonModuleCtrl = transform.parent.parent.GetComponent<ValleTra.YKUI.Module.CommonModuleCtrl>();
		_rectTransform = transform;
		base.BindProperty();
	}

	protected override void SetUIShow()
	{
		_mainImageBg.enabled = true;
		base.SetUIShow();
	}

	protected override void UpdateSubTitleAndIcon()
	{
		// Moves the background to the card's current position, scale and rotation before the base
		// update runs.
		_mainImageBg.rectTransform.position = _rectTransform.position;
		_mainImageBg.transform.localScale = _transform.localScale;
		_mainImageBg.transform.localRotation = _transform.localRotation;

		base.UpdateSubTitleAndIcon();
	}

}
