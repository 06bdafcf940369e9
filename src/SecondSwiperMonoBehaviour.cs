/*
 * Awake finds the slide view, the page items and named UI elements under this object's transform.
 * It then gives the slide view to each page item and adds a pop-up effect to the close button,
 * which also moves the return icon. Two write-only properties change the header: one shows or
 * hides the second title and picks the matching module background, and the other sets the main
 * title and resizes its background to fit. BindStaticPro must run before BindDynamicPro, because
 * the second method uses the page items and close button that the first one finds.
 */
using ValleTra.YKUI;
using static ValleTra.SlideView;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra;

public class SecondSwiperMonoBehaviour : MonoBehaviour {
	public SlideView _slideView;
	public YKScrollBar _scrollBar;
	Text _mainText;
	public Text _secondText;
	public MenuButton _closeButton;
	public Canvas _root;
	public Image _launcherModuleTitleDecorate;
	public Image _launcherBtnReturnBg;
	public Image _launcherBtnReturnIcon;
	public Image _moduleBgWithTitle;
	public Image _moduleBg;
	public Transform _titleTransform;
	public RectTransform _titleBgRectTransform;

	SecondSwiperPageItem[] _pageItems;

	void Awake(){
		BindStaticPro ();
		BindDynamicPro ();
	}

	void BindStaticPro(){
		_slideView = GetComponent<SlideView> ();
		// Page items are collected once here, in hierarchy order, and the pageItems property
		// returns this same array.
		_pageItems = GetComponentsInChildren<SecondSwiperPageItem> ();
		_scrollBar = YKViewHelper.GetElementComponent<YKScrollBar> (this.transform, "launcherScrollBar");
		_closeButton = YKViewHelper.GetElementComponent<MenuButton> (this.transform, "topicViewTextures/launcherBtnReturnBg");
		_secondText = YKViewHelper.GetElementComponent<Text> (this.transform, "topicViewText/launcherModule2Text");
		_mainText = YKViewHelper.GetElementComponent<Text> (this.transform, "topicViewText/launcherTitle2Text");
		_launcherModuleTitleDecorate = YKViewHelper.GetElementComponent<Image> (this.transform, "topicViewTextures/launcherModuleTitleDecorate");
		_launcherBtnReturnBg = YKViewHelper.GetElementComponent<Image> (this.transform, "topicViewTextures/launcherBtnReturnBg");
		_launcherBtnReturnIcon = YKViewHelper.GetElementComponent<Image> (this.transform, "topicViewTextures/launcherBtnReturnIcon");
		_moduleBgWithTitle = YKViewHelper.GetElementComponent<Image> (this.transform, "moduleCmoduleTitlebg");
		_moduleBg = YKViewHelper.GetElementComponent<Image> (this.transform, "moduleCbg1");
		_titleTransform = YKViewHelper.GetElementComponent<Transform> (this.transform, "topicViewText");
	    _titleBgRectTransform = YKViewHelper.GetElementComponent<RectTransform>(this.transform, "topicViewText/launcherTitleTextBg");

		_root = this.transform.GetComponent<Canvas> ();
		// The decoration starts hidden and only appears when secondTitleVisiable is set to true.
		_launcherModuleTitleDecorate.enabled = false;
	}

	void BindDynamicPro(){
		for (int i = 0; i < _pageItems.Length; i++) {
			_pageItems [i].SetSlideView (_slideView);
		}
		YKButtonPopUpEffect btnCloseEffect = YKViewHelper.AddYKButtonPopUpEffect (_closeButton.gameObject);
		btnCloseEffect.AddPopUpTransform (_launcherBtnReturnIcon.transform);
	}

	public SecondSwiperPageItem[] pageItems{
		get{ return _pageItems; }
	}

	public bool secondTitleVisiable{
		set{
			_secondText.enabled = value;
			_launcherModuleTitleDecorate.enabled = value;
			// When the second title is hidden, the title block moves 33 local units down from its
			// origin, and setting true puts it back at zero.
			_titleTransform.localPosition = value ? Vector3.zero : Vector3.down * 33;
			_moduleBgWithTitle.enabled = value;
			// Exactly one of the two module backgrounds is enabled at a time: the titled one with
			// the second title, the plain one without it.
			_moduleBg.enabled = !value;
		}
	}

    public string mainTitle {
        set{
            _mainText.text = UniqueString.Intern(value, true);
            Vector2 size = _titleBgRectTransform.sizeDelta;
            // preferredWidth is read after the new text is assigned, so the background follows the
            // new string; a width of 200 gives 267, and the height keeps its current value.
            size.x = _mainText.preferredWidth + 67;
            _titleBgRectTransform.sizeDelta = size;
        }
    }
}
