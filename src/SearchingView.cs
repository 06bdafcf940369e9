/*
 * Builds the voice search panel. On Awake it looks up every icon, label and list slot by child
 * path, then turns the background images into menu buttons with pop-up effects, so slots and
 * colliders exist before any caller toggles them. Callers then drive the panel through write-only
 * properties that enable or disable the hot word and history groups, move the hot word block
 * between a centered and a right-hand layout, and show or hide the recognition button. History and
 * hot words each use five fixed slots whose indices line up across the image, text, collider and
 * button lists.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using VRStandardAssets.Menu;
using UnityEngine.UI;


public class SearchingView : MonoBehaviour {
	// 图标与文字

    public Image _searchIconVoiceIcon;
    public Text _voiceText;

    public Image _searchNetErrorIcon;
    public Text _netErrorText;

	//搜索中动效
    public YKRingAnimator _voiceAnimation;

	//搜索历史部分
	private int _textureRightX ;
	public Image _historyIcon;
    public Text _historyText;

    public Image _deleteBg;
    public Image _deleteIcon;
    public Text _deleteText;
    public BoxCollider _deleteBox;

    /// <summary>
    /// Index i of these lists refers to history slot i+1 in the hierarchy, and the image, text and
    /// collider at one index form a single row.
    /// </summary>
    public List<Image> _historyImageList;
    public List<Text> _historyTextList;
    public List<BoxCollider> _historyColliderList;

    //搜索热词部分
    private int _textureCenterX = -89;
    private int _textRightX = 90;
    private int _textCenterX = -3;
    public Image _hotIcon;
    public Text _hotText;

    /// <summary>
    /// Five entries each; the background, number, text, arrow and collider at the same index form
    /// one hot word row.
    /// </summary>
    public List<Image> _hotBgList;
    public List<Text> _hotNumberList;
    public List<Text> _hotTextList;
    public List<Image> _hotArrowIconList;
    public List<BoxCollider> _hotColliderList;
    //语音识别
    public Text _recognitionText;
    public Image _recognitionBtn;
    public Text _recognitionBtnText;

    //语音框关闭按钮
    public Image _launcherBtnBg;
    public Image _closeBtn;

    //menubutton
    public MenuButton _closeSearchBtn;
    public MenuButton _stopSearchBtn;
    /// <summary>
    /// Filled in AddMenuButton with one button per slot, in the same order as the matching image
    /// lists.
    /// </summary>
    public List<MenuButton> _historyMenuList;
    public List<MenuButton> _hotMenuList;
    public MenuButton _delectHistoryBtn;

    public Transform _hotWordTexturesTranform;
    public Transform _hotWordTextsTransform;

    void Awake()
    {

        // BindProperty must run first, because AddMenuButton reads the image and text fields it
        // assigns.
        BindProperty();
        AddMenuButton();
        this.gameObject.AddComponent<StatsDisplay>();
    }
    private void BindProperty()
    {
        _searchIconVoiceIcon = GetElementComponent<Image>("searchVoiceIcon");
        _voiceText = GetElementComponent<Text>("textPart/searchVoiceText");
        // Only the Image component is disabled, so the icon's object stays active.
        _searchIconVoiceIcon.enabled = false;

        _searchNetErrorIcon = GetElementComponent<Image>("searchNetErrorIcon");
        _netErrorText = GetElementComponent<Text>("textPart/searchNetErrorText");

        _voiceAnimation = GetElementComponent<YKRingAnimator>("searchingRingEffect");



        _historyIcon = GetElementComponent<Image>("keywordHistory/keywordHistoryTextures/keywordHistoryIcon");
        _historyText = GetElementComponent<Text>("textPart/keywordHistoryText/keywordHistoryTitleText");

        _deleteBg = GetElementComponent<Image>("keywordHistory/keywordHistoryTextures/searchIconDeleteBg");
        _deleteIcon = GetElementComponent<Image>("keywordHistory/keywordHistoryTextures/searchIconDelete");
        _deleteText = GetElementComponent<Text>("textPart/keywordHistoryText/searchIconDeleteText");

        _historyImageList = new List<Image>();
        _historyTextList = new List<Text>();
        // Child names are numbered from 1, so i = 0 loads keywordHistoryListBg1 and
        // keywordHistoryListText1.
        for (int i = 0; i < 5; i++)
        {
            Image bgImage = GetElementComponent<Image>("keywordHistory/keywordHistoryTextures/keywordHistoryListBg" + (i + 1));
            _historyImageList.Add(bgImage);

            Text text = GetElementComponent<Text>("textPart/keywordHistoryText/keywordHistoryListText" + (i + 1));
            _historyTextList.Add(text);
        }
        _hotIcon = GetElementComponent<Image>("keywordHot/keywordHotTextures/keywordHotIcon");
        _hotText = GetElementComponent<Text>("textPart/keywordHotText/keywordHotTitleText");

        _hotBgList = new List<Image>();
        _hotNumberList = new List<Text>();
        _hotTextList = new List<Text>();
        _hotArrowIconList = new List<Image>();

        for (int i = 0; i < 5; i++)
        {
            Image bgImage = GetElementComponent<Image>("keywordHot/keywordHotTextures/keywordHotLIstBg" + (i + 1));
            _hotBgList.Add(bgImage);

            Text text = GetElementComponent<Text>("textPart/keywordHotText/keywordHotNumberText" + (i + 1));
            _hotNumberList.Add(text);
            text = GetElementComponent<Text>("textPart/keywordHotText/keywordHotListText" + (i + 1));
            _hotTextList.Add(text);

            Image imgIcon = GetElementComponent<Image>("keywordHot/keywordHotTextures/keywordHotArrowicon" + (i + 1));
            _hotArrowIconList.Add(imgIcon);
        }

        _recognitionText = GetElementComponent<Text>("textPart/recognitionInputText");
        _recognitionBtn = GetElementComponent<Image>("recognitionBtnBg");
        _recognitionBtnText = GetElementComponent<Text>("textPart/recognitionBtnText");

        _launcherBtnBg = GetElementComponent<Image>("launcherBtnCloseBg");
        _closeBtn = GetElementComponent<Image>("launcherBtnCloseIcon");

        // These parent transforms are what centerHotWord moves, shifting every hot word image or
        // label together.
        _hotWordTexturesTranform = GetElementComponent<Transform>("keywordHot/keywordHotTextures");
        _hotWordTextsTransform = GetElementComponent<Transform>("textPart/keywordHotText");
    }

    private void AddMenuButton()
    {
        // Each button gets a pop-up effect registered with the transforms drawn on top of it, so
        // the icon or label is tied to its background button.
        _closeSearchBtn = YKViewHelper.AddMenuButton(_launcherBtnBg.gameObject);
        YKButtonPopUpEffect popUp = YKViewHelper.AddYKButtonPopUpEffect(_closeSearchBtn.gameObject);
        popUp.AddPopUpTransform(_closeBtn.transform);

        _stopSearchBtn = YKViewHelper.AddMenuButton(_recognitionBtn.gameObject);
        popUp = YKViewHelper.AddYKButtonPopUpEffect(_stopSearchBtn.gameObject);
        popUp.AddPopUpTransform(_recognitionBtnText.transform);

        _historyMenuList = new List<MenuButton>();
        _hotMenuList = new List<MenuButton>();
        _historyColliderList = new List<BoxCollider>();
        _hotColliderList = new List<BoxCollider>();
        for (int i = 0; i < 5; i++)
        {
            _historyMenuList.Add(YKViewHelper.AddMenuButton(_historyImageList[i].gameObject));
            popUp = YKViewHelper.AddYKButtonPopUpEffect(_historyMenuList[i].gameObject);
            popUp.AddPopUpTransform(_historyTextList[i].transform);
            // The collider is read from the same object the button was attached to; the visibility
            // setters later toggle it together with the row's images and texts.
            _historyColliderList.Add(_historyImageList[i].gameObject.GetComponent<BoxCollider>());


            _hotMenuList.Add(YKViewHelper.AddMenuButton(_hotBgList[i].gameObject));
            _hotColliderList.Add(_hotBgList[i].gameObject.GetComponent<BoxCollider>());
            popUp = YKViewHelper.AddYKButtonPopUpEffect(_hotMenuList[i].gameObject);
            popUp.AddPopUpTransform(_hotNumberList[i].transform);
            popUp.AddPopUpTransform(_hotArrowIconList[i].transform);
            popUp.AddPopUpTransform(_hotTextList[i].transform);
        }

        _delectHistoryBtn = YKViewHelper.AddMenuButton(_deleteBg.gameObject);
        _deleteBox = _deleteBg.GetComponent<BoxCollider>();
        popUp = YKViewHelper.AddYKButtonPopUpEffect(_delectHistoryBtn.gameObject);
        // The delete background and label are registered with the pop-up effect, then start
        // hidden: the background Image disabled and the label's object inactive.
        popUp.AddEnableObj(_deleteBg);
        popUp.AddPopUpTransform(_deleteIcon.transform);
        popUp.AddPopUpTransform(_deleteText.transform);
        _deleteBg.enabled = false;
        popUp.AddShowHideObj(_deleteText.gameObject);
        _deleteText.gameObject.SetActive(false);
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        // Paths are resolved relative to this view's transform.
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }

    public bool hotWordVisiable
    {
        set
        {

            // Only components are toggled, not game objects, so hidden rows keep their place in
            // the hierarchy; disabling the colliders keeps hidden rows from being hit.
            _hotIcon.enabled = value;
            _hotText.enabled = value;
            for (int i = 0; i < _hotBgList.Count; i++)
            {
                _hotBgList[i].enabled = value;
            }
            for (int i = 0; i < _hotNumberList.Count; i++)
            {
                _hotNumberList[i].enabled = value;
            }
            for (int i = 0; i < _hotTextList.Count; i++)
            {
                _hotTextList[i].enabled = value;
            }
            for (int i = 0; i < _hotArrowIconList.Count; i++)
            {
                _hotArrowIconList[i].enabled = value;
            }
            for (int i = 0; i < _hotColliderList.Count; i++)
            {
                _hotColliderList[i].enabled = value;
            }

        }
    }

    public bool historyWordVisiable
    {
        set
        {
            _historyIcon.enabled = value;
            _historyText.enabled = value;

            // The delete button's image, collider, icon and label follow the history group; the
            // label's object may still be inactive from AddMenuButton, in which case enabling the
            // Text alone does not show it.
            _deleteBg.enabled = value;
            _deleteBox.enabled = value;
            _deleteIcon.enabled = value;
            _deleteText.enabled = value;

            for (int i = 0; i < _historyImageList.Count; i++)
            {
                _historyImageList[i].enabled = value;
            }
            for (int i = 0; i < _historyTextList.Count; i++)
            {
                _historyTextList[i].enabled = value;
            }
            for (int i = 0; i < _historyColliderList.Count; i++)
            {
                _historyColliderList[i].enabled = value;
            }

        }
    }

    public bool centerHotWord
    {
        set
        {
            // Only x changes; y and z keep their values. Example: true puts the textures at x =
            // -89 and the texts at x = -3, false puts the texts at x = 90.
            Vector3 texturePos = _hotWordTexturesTranform.transform.localPosition;
            texturePos.x = value ? _textureCenterX : _textureRightX;
            _hotWordTexturesTranform.transform.localPosition = texturePos;


            Vector3 textPos = _hotWordTextsTransform.transform.localPosition;
            textPos.x = value ? _textCenterX : _textRightX;
            _hotWordTextsTransform.transform.localPosition = textPos;

        }
    }

    public bool recognitionBtnVisiable
    {
        set
        {
            // Unlike the other setters this one activates or deactivates whole game objects, which
            // also takes the MenuButton on the button object out of play.
            _recognitionBtn.gameObject.SetActive(value);
            _recognitionBtnText.gameObject.SetActive(value);
        }
    }

}
