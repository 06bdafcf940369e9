/*
 * Drives a download list panel with one tab for finished downloads and one for downloads in
 * progress. On Awake it finds every child widget by path, then attaches menu buttons, hover
 * tinting and pop-up effects to them. Callers then push state in through setters. selectTab moves
 * the focus line and swaps which module pair sits inside the two slide pages, and emptyVisiable
 * and ShowEmptyView swap the list for an empty illustration. editModel and selectNum drive the
 * edit toolbar and delete count, and SetTotalMemorySize fills the storage bar. SetPageUIData must
 * be called before any setter that loads sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class DownloadListViewBehaviour : MonoBehaviour
    {
        /// <summary>
        /// BindProperty overwrites every serialized reference below at Awake by looking the child
        /// up by path, so inspector values do not survive; the Ts and Rect fields cache the
        /// transforms of the matching images.
        /// </summary>
        [SerializeField] private Transform _transform;
        [SerializeField] private Image _downloadEditEmptyIllustrator;
        [SerializeField] private Text _downloadingEditEmptyText;
        [SerializeField] private Image _downloadingTabTextFocussedBg;
        [SerializeField] private Transform _downloadingTabTextFocussedBgTs;
        [SerializeField] private Image _downloadingTabTextFocussedLine;
        [SerializeField] private Transform _downloadingTabTextFocussedLineTs;
        [SerializeField] private Image _downloadingMemoryBg;
        [SerializeField] private RectTransform _downloadingMemoryBgRect;
        [SerializeField] private Image _downloadingMemoryHead;
        [SerializeField] private RectTransform _downloadingMemoryHeadRect;
        [SerializeField] private Transform _downloadingModule10002pre;
        [SerializeField] private Transform _downloadingModule10002next;
        [SerializeField] private Transform _downloadModulePre;
        [SerializeField] private Transform _downloadModuleNext;
        /// <summary>
        /// Background tint for the edit, select-all and delete buttons: _focusColor while the
        /// pointer is over one, _normalColor after it leaves.
        /// </summary>
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _focusColor;
        [SerializeField] private Image _downloadingBtnEditBg;
        [SerializeField] private Image _downloadingBtnSelectAllBg;
        [SerializeField] private Image _downloadingBtnEditDeleteBg;
        [SerializeField] private Image _downloadingBtnEditIcon;
        [SerializeField] private Image _downloadingBtnEditSelectAllIcon;
        [SerializeField] private Image _downloadingBtnEditDeleteIcon;
        [SerializeField] private Text _downloadingBtnEditText;
        [SerializeField] private Text _downloadingBtnCancelEditText;
        [SerializeField] private Text _downloadingBtnDeleteTitleText;
        [SerializeField] private Text _downloadingBtnDeleteNumText;
        [SerializeField] private Text _downloadingBtnDeleteTextDisabled;
        [SerializeField] private Text _downloadingBtnSelectAllText;
        /// <summary>
        /// Tab label colours; the selected tab keeps _tabTextSelectColor even after the pointer
        /// leaves it, see GetNormalColor.
        /// </summary>
        [SerializeField] private Color _tabTextSelectColor;
        [SerializeField] private Color _tabTextNormalColor;
        [SerializeField] private Text _downloadingTabDownloadingText;
        [SerializeField] private Text _downloadingTabDownloadedText;
        [SerializeField] private Text _downloadingTitle;
        [SerializeField] private Text _downloadingMemorySizeText;
        /// <summary>
        /// Public so other code can reach the list and scroll bar; both are assigned in
        /// BindProperty.
        /// </summary>
        public SlideView _slideView;
        public YKScrollBar _scrollBar;
        [SerializeField] private Image _closeBg;
        [SerializeField] private Image _closeIcon;
        [SerializeField] private Image _emptyCloseBg;
        [SerializeField] private Image _emptyCloseIcon;
        /// <summary>
        /// Pre and next slide pages; RefreshSlide parents one module pair under their transforms,
        /// depending on the tab.
        /// </summary>
        public DownloadPageItem _slidePrePageItem;
        public DownloadPageItem _slideNextPageItem;
        [SerializeField] private Transform _slidePrePageTransform;
        [SerializeField] private Transform _slideNextPageTransform;
        /// <summary>
        /// Reassigned in Awake from the child named defaultRes; Transform.Find gives null if no
        /// such child exists.
        /// </summary>
        public Transform _defaultRes;

        private MenuButton _downloadButton;
        private MenuButton _downloadingButton;
        public MenuButton _editButton;
        /// <summary>
        /// Bare collider on the delete background, separate from _deleteButton; selectNum enables
        /// it only when at least one item is selected.
        /// </summary>
        private BoxCollider _deleteBox;
        public MenuButton _selectAllButton;
        public MenuButton _deleteButton;
        public MenuButton _closeBtn;
        public MenuButton _emptyCloseBtn;
        /// <summary>
        /// Receives the tab value as an int when a tab label is selected; while it is null,
        /// selecting a tab does nothing.
        /// </summary>
        public IntVoidCallBack _onTabSelect;
        /// <summary>
        /// Mirrors the last emptyVisiable value so editModel can keep the edit text and icon hidden
        /// while the list is empty.
        /// </summary>
        private bool _isEmpty = false;
        /// <summary>
        /// Starts on the downloaded tab; only the selectTab setter changes it.
        /// </summary>
        private DownloadStateType _selectTab = DownloadStateType.downloaded;
        private const string _suffixG = "G";
        private const string _suffixM = "M";
        private const string _suffixK = "K";
        /// <summary>
        /// Empty-state messages that ShowEmptyView picks for the downloaded and downloading tabs
        /// respectively.
        /// </summary>
        private const string _downloadedEmptyStr = "快去下载你喜欢的视频吧";
        private const string _downloadingEmptyStr = "没有正在下载的视频哦";
        /// <summary>
        /// Page data that supplies sprites through GetDefaultRes; set by SetPageUIData and needed
        /// by ShowEmptyView and selectedAll.
        /// </summary>
        private YKDownloadPageData _downloadModel;

        private void Awake()
        {
            // Fields must be bound before buttons are added, because AddMenuButton reads the
            // images and texts that BindProperty looks up.
            BindProperty();
            AddMenuButton();
            _defaultRes = transform.Find("defaultRes");
        }

        private void BindProperty()
        {
            // _transform has to be set first because GetElementComponent searches beneath it.
            _transform = transform;
            // Colours are parsed from fixed HTML colour strings, replacing any inspector values.
            _normalColor = YKViewHelper.TryParseHtmlString("#2B293899");
            _focusColor = YKViewHelper.TryParseHtmlString("#2B2937FF");
            _tabTextSelectColor = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
            _tabTextNormalColor = YKViewHelper.TryParseHtmlString("#FFFFFF99");
            _downloadEditEmptyIllustrator = GetElementComponent<Image>("downloadEditEmpty/downloadEditEmptyIllustrator");
            _downloadingEditEmptyText = GetElementComponent<Text>("downloadEditEmpty/downloadingEditEmptyText");
            _downloadingTabTextFocussedBg = GetElementComponent<Image>("downloadingTabTextures/downloadingTabTextFocussedBg");
            _downloadingTabTextFocussedBgTs = _downloadingTabTextFocussedBg.transform;
            _downloadingTabTextFocussedLine = GetElementComponent<Image>("downloadingTabTextures/downloadingTabTextFocussedLine");
            _downloadingTabTextFocussedLineTs = _downloadingTabTextFocussedLine.transform;
            _downloadingMemoryBg = GetElementComponent<Image>("downloadingTabTextures/downloadingMemoryBg");
            _downloadingMemoryBgRect = _downloadingMemoryBg.rectTransform;
            _downloadingMemoryHead = GetElementComponent<Image>("downloadingTabTextures/downloadingMemoryHead");
            _downloadingMemoryHeadRect = _downloadingMemoryHead.rectTransform;
            // These four module roots are direct children found with Find; a missing child gives
            // null, and the .transform access then throws.
            _downloadingModule10002pre = _transform.Find("downloadingModule10002pre").transform;
            _downloadingModule10002next = _transform.Find("downloadingModule10002next").transform;
            _downloadModulePre = _transform.Find("downloadModulePre").transform;
            _downloadModuleNext = _transform.Find("downloadModuleNext").transform;
            _downloadingBtnEditBg = GetElementComponent<Image>("downloadBtnEditTextures/downloadingBtnEditBg");
            _downloadingBtnSelectAllBg = GetElementComponent<Image>("downloadBtnEditTextures/downloadingBtnSelectAllBg");
            _downloadingBtnEditDeleteBg = GetElementComponent<Image>("downloadBtnEditTextures/downloadingBtnEditDeleteBg");
            _downloadingBtnEditIcon = GetElementComponent<Image>("downloadBtnEditTextures/downloadingBtnEditIcon");
            _downloadingBtnEditSelectAllIcon = GetElementComponent<Image>("downloadBtnEditTextures/downloadingBtnEditSelectAllIcon");
            _downloadingBtnEditDeleteIcon = GetElementComponent<Image>("downloadBtnEditTextures/downloadingBtnEditDeleteIcon");
            _downloadingBtnEditText = GetElementComponent<Text>("downloadBtnEditText/downloadingBtnEditText");
            _downloadingBtnCancelEditText = GetElementComponent<Text>("downloadBtnEditText/downloadingBtnCancelEditText");
            _downloadingBtnDeleteTitleText = GetElementComponent<Text>("downloadBtnEditText/downloadingBtnDeleteTitlte");
            _downloadingBtnDeleteNumText = GetElementComponent<Text>("downloadBtnEditText/downloadingBtnDeleteNum");
            _downloadingBtnDeleteTextDisabled = GetElementComponent<Text>("downloadBtnEditText/downloadingBtnDeleteTextDisabled");
            _downloadingBtnSelectAllText = GetElementComponent<Text>("downloadBtnEditText/downloadingBtnSelectAllText");
            _downloadingTabDownloadingText = GetElementComponent<Text>("downloadingTabText/downloadingTabDownloadingText");
            _downloadingTabDownloadedText = GetElementComponent<Text>("downloadingTabText/downloadingTabDownloadedText");
            _downloadingTitle = GetElementComponent<Text>("downloadingTabText/downloadingTitle");
            _downloadingMemorySizeText = GetElementComponent<Text>("downloadingTabText/downloadingMemorySizeText");
            _slideView = GetElementComponent<SlideView>("swiperView");
            _scrollBar = GetElementComponent<YKScrollBar>("swiperView/launcherScrollBar");
            _slidePrePageItem = GetElementComponent<DownloadPageItem>("swiperView/prePage");
            _slideNextPageItem = GetElementComponent<DownloadPageItem>("swiperView/nextPage");
            _closeBg = GetElementComponent<Image>("swiperView/launcherBtnCloseBg");
            _closeIcon = GetElementComponent<Image>("swiperView/launcherBtnCloseIcon");
            _emptyCloseBg = GetElementComponent<Image>("downloadEditEmpty/launcherBtnCloseBg");
            _emptyCloseIcon = GetElementComponent<Image>("downloadEditEmpty/launcherBtnCloseIcon");
			// Caches the page transforms that RefreshSlide reparents the module pairs into.
			_slidePrePageTransform = _slidePrePageItem.transform;
			_slideNextPageTransform = _slideNextPageItem.transform;
        }

        private void AddMenuButton()
        {
            // The tab labels become buttons. The delete background also gets a collider of its
            // own, kept in _deleteBox so selectNum can toggle it.
            _downloadButton = YKViewHelper.AddMenuButton(_downloadingTabDownloadedText.gameObject);
            _downloadingButton = YKViewHelper.AddMenuButton(_downloadingTabDownloadingText.gameObject);
            _deleteBox = YKViewHelper.AddCollider(_downloadingBtnEditDeleteBg.gameObject);
            _editButton = YKViewHelper.AddMenuButton(_downloadingBtnEditBg.gameObject);
            _selectAllButton = YKViewHelper.AddMenuButton(_downloadingBtnSelectAllBg.gameObject);
            _deleteButton = YKViewHelper.AddMenuButton(_downloadingBtnEditDeleteBg.gameObject);
            // Each handler casts obj to the value registered here: the background Image for the
            // toolbar buttons, a bool for tab hover (true on over, false on out), and the tab
            // value for tab selection.
            _editButton.SetOnOver(_downloadingBtnEditBg, OnButtonOver);
            _editButton.SetOnOut(_downloadingBtnEditBg, OnButtonOut);
            _selectAllButton.SetOnOver(_downloadingBtnSelectAllBg, OnButtonOver);
            _selectAllButton.SetOnOut(_downloadingBtnSelectAllBg, OnButtonOut);
            _deleteButton.SetOnOver(_downloadingBtnEditDeleteBg, OnButtonOver);
            _deleteButton.SetOnOut(_downloadingBtnEditDeleteBg, OnButtonOut);
            _downloadButton.SetOnOver(true, OnDownloadOver);
            _downloadButton.SetOnOut(false, OnDownloadOver);
            _downloadButton.SetOnSelected(DownloadStateType.downloaded, OnSwitchTab);
            _downloadingButton.SetOnOver(true, OnDownloadingOver);
            _downloadingButton.SetOnOut(false, OnDownloadingOver);
            _downloadingButton.SetOnSelected(DownloadStateType.downloading, OnSwitchTab);
            // The shared hover highlight stays hidden until a tab label is hovered.
            _downloadingTabTextFocussedBg.enabled = false;
            // Both slide pages are bound to the same SlideView.
            _slidePrePageItem.SetSlideView(_slideView);
            _slideNextPageItem.SetSlideView(_slideView);
            // The list close button and the empty-state close button are built the same way: a
            // menu button on the background plus a pop-up effect holding both the background and
            // icon transforms.
            GameObject obj = _closeBg.gameObject;
            _closeBtn = YKViewHelper.AddMenuButton(obj);
            YKButtonPopUpEffect popUp = YKViewHelper.AddYKButtonPopUpEffect(obj);
            popUp.AddPopUpTransform(_closeBg.transform);
            popUp.AddPopUpTransform(_closeIcon.transform);
            obj = _emptyCloseBg.gameObject;
            _emptyCloseBtn = YKViewHelper.AddMenuButton(obj);
            popUp = YKViewHelper.AddYKButtonPopUpEffect(obj);
            popUp.AddPopUpTransform(_emptyCloseBg.transform);
            popUp.AddPopUpTransform(_emptyCloseIcon.transform);
        }

        /// <summary>
        /// Thin wrapper so every lookup in BindProperty is relative to this panel's own transform.
        /// </summary>
        private T GetElementComponent<T>(string childname) where T : Component
        {
            return YKViewHelper.GetElementComponent<T>(_transform, childname);
        }

        public bool emptyVisiable
        {
            // True swaps the slide list for the empty illustration and text, hides the edit
            // background, icon and text, disables the edit button and shows the empty-state close
            // button; false reverses each of these.
            set
            {
                _isEmpty = value;
                _downloadEditEmptyIllustrator.enabled = value;
                _downloadingEditEmptyText.enabled = value;
                _slideView.gameObject.SetActive(!value);
                _downloadingBtnEditBg.enabled = !value;
                _downloadingBtnEditIcon.enabled = !value;
                _downloadingBtnEditText.enabled = !value;
                _emptyCloseBg.gameObject.SetActive(value);
                _emptyCloseIcon.gameObject.SetActive(value);
                _editButton.enabled = !value;
            }
        }

        /// <summary>
        /// Hover tint for the toolbar backgrounds; obj is the Image registered in AddMenuButton.
        /// </summary>
        private void OnButtonOver(object obj)
        {
            Image img = (Image)obj;
            img.color = _focusColor;
        }

        private void OnButtonOut(object obj)
        {
            Image img = (Image)obj;
            img.color = _normalColor;
        }

        /// <summary>
        /// Handles both over (true) and out (false) on the downloaded label. On over the label
        /// takes the select colour and the shared highlight moves under it. On out the label falls
        /// back to GetNormalColor, so a selected tab stays highlighted. The highlight's x is moved
        /// even on out, while it is hidden.
        /// </summary>
        private void OnDownloadOver(object obj)
        {
            bool over = (bool)obj;
            _downloadingTabDownloadedText.color = over ? _tabTextSelectColor : GetNormalColor(DownloadStateType.downloaded);
            _downloadingTabTextFocussedBg.enabled = over;
            Vector3 position = _downloadingTabTextFocussedBgTs.position;
            position.x = _downloadingTabDownloadedText.transform.position.x;
            _downloadingTabTextFocussedBgTs.position = position;
        }

        /// <summary>
        /// Mirrors OnDownloadOver for the downloading label; both labels share one highlight image,
        /// so whichever label was hovered last decides its position.
        /// </summary>
        private void OnDownloadingOver(object obj)
        {
            bool over = (bool)obj;
            _downloadingTabDownloadingText.color = over ? _tabTextSelectColor : GetNormalColor(DownloadStateType.downloading);
            _downloadingTabTextFocussedBg.enabled = over;
            Vector3 position = _downloadingTabTextFocussedBgTs.position;
            position.x = _downloadingTabDownloadingText.transform.position.x;
            _downloadingTabTextFocussedBgTs.position = position;
        }

        /// <summary>
        /// Example: with _selectTab = downloaded, GetNormalColor(downloaded) returns the select
        /// colour and GetNormalColor(downloading) the normal one.
        /// </summary>
        private Color GetNormalColor(DownloadStateType tabIndex)
        {
            return _selectTab == tabIndex ? _tabTextSelectColor    : _tabTextNormalColor;
        }

        /// <summary>
        /// Only forwards the tab to _onTabSelect; the panel's own look changes only when a caller
        /// then sets selectTab.
        /// </summary>
        private void OnSwitchTab(object obj)
        {
            int index = (int)obj;
            if (_onTabSelect != null)
            {
                _onTabSelect(index);
            }
        }

        public DownloadStateType selectTab
        {
            get { return _selectTab; }
            // Setting the same tab again still reruns both refreshes, which reparents the modules
            // and calls RefreshItem on both pages.
            set
            {
                _selectTab = value;
                RefreshTabStatus();
                RefreshSlide();
            }
        }

        /// <summary>
        /// Only x is copied from the label, so the line keeps its own height and depth. Both labels
        /// are then recoloured from _selectTab alone, which clears any hover colour.
        /// </summary>
        private void RefreshTabStatus()
        {
            Vector3 position = _downloadingTabTextFocussedLineTs.position;
            // The focus line moves under the text of the selected tab.
            position.x = (_selectTab == DownloadStateType.downloaded ? _downloadingTabDownloadedText : _downloadingTabDownloadingText).transform.position.x;
            _downloadingTabTextFocussedLineTs.position = position;
            _downloadingTabDownloadedText.color = _selectTab == DownloadStateType.downloaded ? _tabTextSelectColor : _tabTextNormalColor;
            _downloadingTabDownloadingText.color = _selectTab == DownloadStateType.downloading ? _tabTextSelectColor : _tabTextNormalColor;
        }

        /// <summary>
        /// For each tab, one module pair is activated, reparented under the pre and next page
        /// transforms and then refreshed through RefreshItem, while the other pair is moved back
        /// under the panel root and hidden. Reparenting before RefreshItem means each page already
        /// holds the right module when it refreshes.
        /// </summary>
        private void RefreshSlide()
        {
            if (_selectTab == DownloadStateType.downloaded)
            {
                _downloadingModule10002pre.gameObject.SetActive(true);
                _downloadingModule10002pre.SetParent(_slidePrePageTransform);
                _slidePrePageItem.RefreshItem(_selectTab);
                _downloadingModule10002next.gameObject.SetActive(true);
                _downloadingModule10002next.SetParent(_slideNextPageTransform);
                _slideNextPageItem.RefreshItem(_selectTab);
                // Returning the idle modules to the root keeps them off the slide pages while they
                // are hidden.
                _downloadModulePre.SetParent(_transform);
                _downloadModulePre.gameObject.SetActive(false);
                _downloadModuleNext.SetParent(_transform);
                _downloadModuleNext.gameObject.SetActive(false);
            }
            else
            {
                _downloadModulePre.gameObject.SetActive(true);
                _downloadModulePre.SetParent(_slidePrePageTransform);
                _slidePrePageItem.RefreshItem(_selectTab);
                _downloadModuleNext.gameObject.SetActive(true);
                _downloadModuleNext.SetParent(_slideNextPageTransform);
                _slideNextPageItem.RefreshItem(_selectTab);
                _downloadingModule10002pre.SetParent(_transform);
                _downloadingModule10002pre.gameObject.SetActive(false);
                _downloadingModule10002next.SetParent(_transform);
                _downloadingModule10002next.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Bar width is the background width scaled by current / total. Example: background width
        /// 400, current 1 and total 4 give a head width of 100; the head's height is kept.
        /// </summary>
        public void SetTotalMemorySize(float current, float total)
        {
            Vector2 sizeDelta = _downloadingMemoryHeadRect.sizeDelta;
            sizeDelta.x= _downloadingMemoryBgRect.sizeDelta.x * current / total;
            _downloadingMemoryHeadRect.sizeDelta = sizeDelta;
            string sizeStr = string.Empty;
            // Each value is scaled to the largest unit it reaches: at least 2^30 gives G, at least
            // 2^20 gives M, and anything smaller gives K, including values under 1024. Example:
            // 3221225472 becomes 3.0G, 524288 becomes 512.0K and 512 becomes 0.5K.
            if (current >= 1073741824f)
            {
                current /= 1073741824f;
                sizeStr = _suffixG;
            }
            else if (current >= 1048576f)
            {
                current /= 1048576f;
                sizeStr = _suffixM;
            }
            else
            {
                current /= 1024f;
                sizeStr = _suffixK;
            }
            // total is scaled independently of current, so the two can end up in different units,
            // for example 512.0M against 3.0G.
            string totalSizeStr = string.Empty;
            if (total >= 1073741824f)
            {
                total /= 1073741824f;
                totalSizeStr = _suffixG;
            }
            else if (total >= 1048576f)
            {
                total /= 1048576f;
                totalSizeStr = _suffixM;
            }
            else
            {
                total /= 1024f;
                totalSizeStr = _suffixK;
            }
            // Placeholders 0 and 1 take the numbers formatted to one decimal place, and 2 and 3
            // take their unit suffixes.
            _downloadingMemorySizeText.text = string.Format("可用{0}{2} / 总空间{1}{3}", current.ToString("f1"), total.ToString("f1"),sizeStr,totalSizeStr);
        }
        
        /// <summary>
        /// Requires SetPageUIData first. editModel is cleared before emptyVisiable is set, so it
        /// still reads the old _isEmpty; emptyVisiable then hides the edit text and icon anyway.
        /// </summary>
        public void ShowEmptyView()
        {
            editModel = false;
            emptyVisiable = true;
            // Message and illustration follow the current tab, so set selectTab first to get the
            // right empty state; SetNativeSize resizes the image to each sprite.
            if (_selectTab == DownloadStateType.downloaded)
            {
                _downloadingEditEmptyText.text = _downloadedEmptyStr;
                _downloadEditEmptyIllustrator.sprite = _downloadModel.GetDefaultRes<Sprite>(DownloadResKey.downloadedEmpty);
                _downloadEditEmptyIllustrator.SetNativeSize();
            }
            else
            {
                _downloadingEditEmptyText.text = _downloadingEmptyStr;
                _downloadEditEmptyIllustrator.sprite = _downloadModel.GetDefaultRes<Sprite>(DownloadResKey.downloadingEmpty);
                _downloadEditEmptyIllustrator.SetNativeSize();
            }
        }

        public void SetPageUIData(YKDownloadPageData uiData)
        {
            _downloadModel = uiData;
        }

        /// <summary>
        /// True shows the cancel text, delete title and count, select-all background, text and
        /// button, and both edit icons, and hides the edit text and icon. False reverses this, and
        /// the edit text and icon stay hidden while the list is empty.
        /// </summary>
        public bool editModel //是否是编辑模式
        {
            set
            {
                _downloadingBtnEditText.enabled = !value && !_isEmpty;
                _downloadingBtnCancelEditText.enabled = value;
                _downloadingBtnDeleteTitleText.enabled = value;
                _downloadingBtnDeleteNumText.enabled = value;
                // The disabled delete text is only ever hidden here; while editing, selectNum
                // decides whether it shows.
                if (!value)
                {
                    _downloadingBtnDeleteTextDisabled.enabled = value;
                }
                _downloadingBtnSelectAllText.enabled = value;
                _downloadingBtnSelectAllBg.enabled = value;
                _downloadingBtnEditDeleteBg.enabled = value;
                _selectAllButton.enabled = value;
                _deleteButton.enabled = value;
                _downloadingBtnEditIcon.enabled = !value && !_isEmpty;
                _downloadingBtnEditSelectAllIcon.enabled = value;
                _downloadingBtnEditDeleteIcon.enabled = value;
            }
        }

        public bool selectedAll
        {
            set
            {
                // Both sprites are loaded from the page data on every set; the focused one marks
                // that everything is selected.
                Sprite normal = _downloadModel.GetDefaultRes<Sprite>(DownloadResKey.selectedAllNormal);
                Sprite focus =  _downloadModel.GetDefaultRes<Sprite>(DownloadResKey.selectedAllFoucsed);
                _downloadingBtnEditSelectAllIcon.sprite = value ? focus : normal;
            }
        }

        public int selectNum
        {
            set
            {
                // A positive count shows the delete title and the number wrapped in an inline
                // colour tag, hides the disabled text and enables the delete collider. Zero or a
                // negative value hides the title and number, shows the disabled text and turns the
                // collider off.
                if (value > 0)
                {
                    _downloadingBtnDeleteNumText.enabled = true;
              _downloadingBtnDeleteNumText.text = string.Format("<color=#ef576c>{0}</color>",value);
                    _downloadingBtnDeleteTitleText.enabled = true;
                    _downloadingBtnDeleteTextDisabled.enabled = false;
                    _deleteBox.enabled = true;
              
                }
                else
                {
                    _downloadingBtnDeleteTitleText.enabled = false;
                    _deleteBox.enabled = false;
                    _downloadingBtnDeleteNumText.enabled = false;
                    _downloadingBtnDeleteTextDisabled.enabled = true;
                }
            }
        }
    }
}
