/*
 * Drives one poster card in the downloaded-videos list. Awake finds the card's child elements by
 * index-based paths under the grandparent, wires their hover and select callbacks, and records
 * where the corner, episode button and title sit relative to the card. SetDownloadedData fills the
 * card from a task: it sets the title (shortened to fit), the corner mark, the poster image and
 * the episode count, and a click starts offline playback. Each frame, Update keeps the recorded
 * elements pinned to the card while PosterEffect animates it, and OnOut tweens them back. Edit
 * mode and selection come from the shared download page data, which notifies the card through
 * _onTaskSelectChange while the card is enabled.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra.VideoModule;

using Text = UnityEngine.UI.Text;

namespace ValleTra.YKUI
{
    public class DownloadCardElement : MonoBehaviour
    {
        /// <summary>
        /// Picks which numbered child elements this card binds to. It is appended to every lookup
        /// path in Awake.
        /// </summary>
        [SerializeField]
        private int _index;

        private Transform _transform;
        /// <summary>
        /// All element lookups are relative to this node, so the named children must sit under the
        /// card's grandparent, not under the card itself.
        /// </summary>
        private Transform _pparentTransform;
        #region MainView

        
        private RawImage _posterCard;
        private BoxCollider _posterCardBox;
        private Image _emptyImage;

        private Image _posterCorner;
        private Text _posterCornerText;

        private Image _posterEditBg;
        private Image _posterEditNormal;
        private Image _posterEditFocus;//没编辑的状态
        private Image _posterEditSelectNormal;
        private Image _posterEditSelectFocus;
        private RectTransform _posterEditButtonRect;

        private Image _contentBtnBg;
        private Image _contentIcon;
        private Text _contentText;
        /// <summary>
        /// Each format string takes one count: _contentConstStr takes the episode total and
        /// _contentChooseConstStr the number selected in edit mode.
        /// </summary>
        private const string _contentConstStr = "分集查看（{0}）";
        private const string _contentChooseConstStr = "分集选择（{0}）";

        private Text _posterTitle;
        private RectTransform _posterTitleRect;

        /// <summary>
        /// BindButton adds _postEffect, while _menuButton and _activeItem are fetched, so those two
        /// must already be on this GameObject.
        /// </summary>
        public MenuButton _menuButton;
        public PosterEffect _postEffect;
        public VRInteractiveItem _activeItem;
        protected Font _titleFont;
        protected Texture _defauleTex;

        #endregion

        /// <summary>
        /// Shared page state (edit-mode flag, selection set and episode lists). Awake takes it from
        /// the data manager when the Inspector left it unset.
        /// </summary>
        public YKDownloadPageData _downloadData;

        #region EditView and PopView
        private Texture _defaultTex;

        /// <summary>
        /// Episode count from the last SetContent. RefreshEditView uses it to restore the non-edit
        /// label.
        /// </summary>
        private int _contentTotalNum;

        private MenuButton _editButton;
        private BoxCollider _editButtonBox;

        private BoxCollider _editBgBox;
        public VRInteractiveItem _editItem;

        private MenuButton _contentButton;
        private BoxCollider _contentBgBox;
        //遮罩类Image的颜色
        private Color _contentButtonColor;

        private Color _normalColor;
        private Color _emptyColor;

        #endregion


        #region 播放卡特效

        
        /// <summary>
        /// Alpha given to the episode button background when the pointer leaves (0.8) or enters (1)
        /// it.
        /// </summary>
        private float _normalAlpha = 0.8f;
        private float _focusAlpha = 1f;
        private bool _selected;

        /// <summary>
        /// A single sequence reused across hovers. OnOut kills it, completing any running tweens,
        /// before appending new ones.
        /// </summary>
        protected Sequence _sequence;
        protected float Duration = 0.3f;
        /// <summary>
        /// Start snapshots of the six tracked elements, keyed by component. RecordUIInfo fills it;
        /// Update and OnOut read it. Update indexes it directly, so every one of those components
        /// must be present.
        /// </summary>
        private Dictionary<Component, UIRecordInfo> _recordDict;
        private bool _isEmpty;
        /// <summary>
        /// True between OnOver and OnOut. While it is true, Update keeps repositioning elements
        /// even after the effect reports that its animation has stopped.
        /// </summary>
        private bool _isOver;
        /// <summary>
        /// Set by GetTitle when the title overflows the title width. _shortName holds the possibly
        /// shortened text; _allName holds the full title with spaces made non-breaking.
        /// </summary>
        private bool _isOutTextBorder;
        private string _shortName;
        private string _allName;
        /// <summary>
        /// Depth offset subtracted from the recorded local z of the title and the episode-button
        /// parts. Update overwrites it on each frame it runs.
        /// </summary>
        protected float _gayZ = 230f;

        #endregion

        //当前内容页显示的视频任务数据
        private VideoDownloadService.VideoDownloadTask _task;

        //当前选中的视频数据
        private VideoDownloadService.VideoDownloadTaskInfo _taskInfo;

        private int _posterIndex;
        /// <summary>
        /// Size passed to ImageUtils when it builds the candidate poster URLs.
        /// </summary>
        protected ImageUtils.ImageType _imageType = ImageUtils.ImageType.Size480x270;
        /// <summary>
        /// Parallel lists of candidate poster URLs and their cache keys. loadIndex is the candidate
        /// currently being requested.
        /// </summary>
        private List<string> _urlList = new List<string>();
        private List<string> _imgKeyList = new List<string>();
        private int loadIndex = 0;
        /// <summary>
        /// Token of the latest image request. Callbacks that carry any other token are ignored, so
        /// a reused card does not take an earlier request's image.
        /// </summary>
        private uint _token;
        /// <summary>
        /// Set by OnOpenContentView. The next OnClickPlay clears it and returns without playing.
        /// </summary>
        private bool isOpenContent;

        /// <summary>
        /// The order matters. Elements must be found before BindButton uses them, _downloadData
        /// must exist before RefreshEditView reads isEditModel, and RecordUIInfo must run before
        /// Update first reads _recordDict.
        /// </summary>
        private void Awake()
        {
            _transform = transform;
            _pparentTransform = _transform.parent.parent;

            // Each path ends in _index. For example, with _index 2 the poster is looked up at
            // "downloadEditCardGrouptextures/downloadEditCard2".
            _posterCard = GetElementComponent<RawImage>(string.Format("downloadEditCardGrouptextures/downloadEditCard{0}", _index));
            _emptyImage = GetElementComponent<Image>(string.Format("downloadEditCardEmptyLogo/module10002EmptyLogo{0}", _index));
            _posterCorner = GetElementComponent<Image>(string.Format("downloadEditCardScoreBg/downloadEditCardScoreBg{0}", _index));
            _posterCornerText = GetElementComponent<Text>(string.Format("downloadEditCardText/downloadEditCardText{0}", _index));

            _posterEditBg = GetElementComponent<Image>(string.Format("downloadBgEdit/downloadBgEdit{0}", _index));
            _posterEditNormal = GetElementComponent<Image>(string.Format("downloadBgEdit/downloadBgEdit{0}/downloadBgEditIcon{0}", _index));
            _posterEditFocus = GetElementComponent<Image>(string.Format("downloadBgEdit/downloadBgEdit{0}/downloadBgEditIconFocused{0}", _index));
            _posterEditSelectNormal = GetElementComponent<Image>(string.Format("downloadBgEdit/downloadBgEdit{0}/downloadBgEditSelectIcon{0}", _index));
            _posterEditSelectFocus = GetElementComponent<Image>(string.Format("downloadBgEdit/downloadBgEdit{0}/downloadBgEditSelectIconFocused{0}", _index));
            _posterEditButtonRect = GetElementComponent<RectTransform>(string.Format("downloadBgEdit/downloadBgEdit{0}/downloadSelectedButton{0}", _index));

            _contentBtnBg = GetElementComponent<Image>(string.Format("downloadEditCardBtntextures/downloadEditCardBtnBg{0}", _index));
            _contentIcon = GetElementComponent<Image>(string.Format("downloadEditCardBtntextures/downloadEditCardIcon{0}", _index));
            _contentText = GetElementComponent<Text>(string.Format("downloadEditCardTitleText/downloadEditCardCheckContentTitleText{0}", _index));

            _posterTitle = GetElementComponent<Text>(string.Format("downloadEditCardTitleText/downloadEditCardTitleText{0}", _index));
            _posterTitleRect = _posterTitle.rectTransform;

            // Adds colliders, interactive items and button callbacks. It also creates PosterEffect
            // and the tween sequence that later steps rely on.
            BindButton();

            if (_downloadData == null)
            {
                _downloadData = YkDataManager.GetInstance().GetPageData<YKDownloadPageData>(YKPageType.DownloadPage);
            }

            // Snapshots the start transforms now, before any hover animation has moved them.
            RecordUIInfo();

            RefreshEditView();

            // These setters also toggle GameObjects: the edit icons start unselected and the
            // episode button starts hidden.
            selected = false;
            contentVisiable = false;
            // The tints SetEmpty and a failed poster load apply to the poster.
            _emptyColor = ColorUtil.ParseColor("#2B293833");
            _normalColor = ColorUtil.ParseColor("#FFFFFFFF");

        }

        /// <summary>
        /// Gives the edit background, edit button and episode button colliders at distinct z
        /// offsets (-2, -3, -4), then hooks hover and select on those buttons and on the card's own
        /// MenuButton.
        /// </summary>
        private void BindButton()
        {
            GameObject go = _posterEditBg.gameObject;

            _editBgBox = YKViewHelper.AddColliderByZ(go, -2f);
            _editItem = YKViewHelper.AddVRInteractiveItem(go, true);

            YKViewHelper.AddColliderByZ(_posterEditButtonRect.gameObject, -3);
            _editButton = YKViewHelper.AddMenuButton(_posterEditButtonRect.gameObject);
            _editButtonBox = _editButton.GetComponent<BoxCollider>();


            go = _contentBtnBg.gameObject;

            _contentBgBox = YKViewHelper.AddColliderByZ(go, -4f);
            _contentButton = YKViewHelper.AddMenuButton(go);
            YKViewHelper.AddVRInteractiveItem(go, false);

            // One handler serves both hover in and hover out: the bool passed to SetOnOver or
            // SetOnOut arrives as its object argument.
            _contentButton.SetOnOver(true, OnOverContentButton);
            _contentButton.SetOnOut(false, OnOverContentButton);
            _contentButton.SetOnSelected(null, OnOpenContentView);

            _contentButtonColor = _contentBtnBg.color;


            _editButton.SetOnOver(true, OnOverEditButton);
            _editButton.SetOnOut(false, OnOverEditButton);
            _editButton.SetOnSelected(null, OnClickSelectButton);

            _postEffect = gameObject.AddComponent<PosterEffect>();
            // These are fetched, not added, so the card's GameObject must already carry a
            // VRInteractiveItem and a MenuButton.
            _activeItem = gameObject.GetComponent<VRInteractiveItem>();
            _menuButton = gameObject.GetComponent<MenuButton>();
            _sequence = DOTween.Sequence();

            _menuButton.SetOnOut(null, OnOut);
            _menuButton.SetOnOver(null, OnOver);
            _menuButton.SetOnSelected(null, OnClickPlay);

            // PosterEffect animates the poster image's RectTransform.
            _postEffect.SetBackgroundNode(_posterCard.rectTransform);
            _posterCardBox = _posterCard.GetComponent<BoxCollider>();
            _titleFont = _posterTitle.font;
        }

        /// <summary>
        /// A write-only switch for the whole episode button: its collider, its GameObject and its
        /// three graphics.
        /// </summary>
        private bool contentVisiable
        {
            set
            {
                _contentBgBox.enabled = value;
                _contentBtnBg.gameObject.SetActive(value);
                _contentBtnBg.enabled = value;
                _contentIcon.enabled = value;
                _contentText.enabled = value;
            }
        }

        /// <summary>
        /// Releases any loaded poster first, so switching to the default texture does not keep a
        /// reference to the old one.
        /// </summary>
        private void SetMainTextureToDefault()
        {
            SetMainTextureToNull();
            _posterCard.texture = _defauleTex;
        }
        private void SetMainTextureToNull()
        {
            // Other textures are released by name through ImageMgrMono; the default texture is
            // never released.
            if (_posterCard.texture != null && _posterCard.texture != _defauleTex)
            {
                ImageMgrMono.Inst.UnRef(_posterCard.texture.name);
            }
            _posterCard.texture = null;
        }
        /// <summary>
        /// obj is the hover bool: true gives alpha 1 and false gives 0.8, applied through the
        /// stored base colour.
        /// </summary>
        private void OnOverContentButton(object obj)
        {
            bool pointerOver = (bool)obj;
            _contentButtonColor.a = pointerOver ? _focusAlpha : _normalAlpha;
            _contentBtnBg.color = _contentButtonColor;
        }

        /// <summary>
        /// Swaps the normal and focused icons for both select states. Which state shows is decided
        /// separately by selected, through GameObject activity.
        /// </summary>
        private void OnOverEditButton(object obj)
        {
            bool pointerOver = (bool)obj;
            _posterEditNormal.enabled = !pointerOver;
            _posterEditSelectNormal.enabled = !pointerOver;

            _posterEditFocus.enabled = pointerOver;
            _posterEditSelectFocus.enabled = pointerOver;
        }

        /// <summary>
        /// The setter shows the select icons and hides the plain edit icons by activating and
        /// deactivating GameObjects. This is separate from the enabled flags that RefreshEditView
        /// sets.
        /// </summary>
        public bool selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                _posterEditNormal.gameObject.SetActive(!value);
                _posterEditFocus.gameObject.SetActive(!value);
                _posterEditSelectNormal.gameObject.SetActive(value);
                _posterEditSelectFocus.gameObject.SetActive(value);
                
            }
        }

        /// <summary>
        /// A null or empty value hides the title and clears it. Other text is interned through
        /// UniqueString before it is assigned.
        /// </summary>
        private string titleTextText
        {
            set
            {
                if (_posterTitle == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    _posterTitle.enabled = false;
                    _posterTitle.text = string.Empty;
                }
                else
                {
                    _posterTitle.enabled = true;
                    _posterTitle.text = UniqueString.Intern(value, true);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as titleTextText, applied to the corner mark text.
        /// </summary>
        private string cornerTextText
        {
            set
            {
                if (_posterCornerText == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    _posterCornerText.enabled = false;
                    _posterCornerText.text = string.Empty;
                }
                else
                {
                    _posterCornerText.enabled = true;
                    _posterCornerText.text = UniqueString.Intern(value, true);
                }
            }
        }

        /// <summary>
        /// Looks up children under the grandparent, so every path is relative to that node.
        /// </summary>
        private T GetElementComponent<T>(string childname)
            where T : Component
        {
            return YKViewHelper.GetElementComponent<T>(_pparentTransform, childname);
        }

        /// <summary>
        /// The edit controls are on only for a non-empty card in edit mode, and in edit mode the
        /// card's pop-out and play button are turned off. The label shows the album's
        /// selected-episode count in edit mode; otherwise it shows the total stored by SetContent.
        /// </summary>
        public void RefreshEditView()
        {
            _editBgBox.enabled = !_isEmpty && _downloadData.isEditModel;
            _editButtonBox.enabled = !_isEmpty && _downloadData.isEditModel;
            _posterEditBg.enabled = !_isEmpty && _downloadData.isEditModel;
            _postEffect.EnablePopout = !_downloadData.isEditModel;
            _menuButton.Enabled = !_downloadData.isEditModel;
            _posterEditNormal.enabled = !_isEmpty && _downloadData.isEditModel;
            _posterEditFocus.enabled = !_isEmpty && _downloadData.isEditModel;
            _posterEditFocus.enabled = false;

            _posterEditSelectNormal.enabled = !_isEmpty && _downloadData.isEditModel;
            _posterEditSelectFocus.enabled = !_isEmpty && _downloadData.isEditModel;

            if (!_isEmpty && _downloadData.isEditModel)
            {
                _contentText.text = UniqueString.Intern(string.Format(_contentChooseConstStr, _downloadData.GetEpisodeContentSelectTotal(_taskInfo.albumId)), true);
            }
            else
            {
                _contentText.text = UniqueString.Intern(string.Format(_contentConstStr, _contentTotalNum), true);
            }
        }

        /// <summary>
        /// With isEmpty true, the slot dims the poster, hides the corner and episode button, clears
        /// the texts, turns off the edit controls and unselects. With false, it only restores the
        /// tint, the corner and button graphics and the effect; the content itself comes from
        /// SetDownloadedData.
        /// </summary>
        public void SetEmpty(bool isEmpty)
        {
            _isEmpty = isEmpty;
            _posterCard.texture = _defaultTex;
            _posterCorner.enabled = !isEmpty;
            _contentBtnBg.enabled = !isEmpty;
            _contentIcon.enabled = !isEmpty;
            _posterCard.color = isEmpty ? _emptyColor : _normalColor;
            _postEffect.enabled = !isEmpty;
            if (isEmpty)
            {
                cornerTextText = UniqueString.Intern(string.Empty, true);
                _posterCornerText.text = UniqueString.Intern(string.Empty, true);
                titleTextText = UniqueString.Intern(string.Empty, true);
                _emptyImage.enabled = false;
                contentVisiable = false;
                // Runs after _isEmpty is set, so the edit controls read the empty state and turn
                // off.
                RefreshEditView();
                selected = false;
            }
        }

        /// <summary>
        /// Tracks exactly these six elements, the same ones Update and OnOut move.
        /// </summary>
        public void RecordUIInfo()
        {
            //底部
            RecordUI(_posterCorner);
            RecordUI(_posterCornerText);
            //内容按钮
            RecordUI(_contentBtnBg);
            RecordUI(_contentIcon);
            RecordUI(_contentText);
            //标题
            RecordUI(_posterTitle);
        }

        /// <summary>
        /// Recording a component again overwrites its earlier snapshot instead of throwing on a
        /// duplicate key.
        /// </summary>
        private void RecordUI(Component com)
        {
            if (_recordDict == null)
            {
                _recordDict = new Dictionary<Component, UIRecordInfo>();
            }
            if (_recordDict.ContainsKey(com))
            {
                _recordDict[com] = new UIRecordInfo(com.transform, _transform);
            }
            else
            {
                _recordDict.Add(com, new UIRecordInfo(com.transform, _transform));
            }
        }


        /// <summary>
        /// Runs when the pointer leaves the card. It restores the short title, then tweens each
        /// tracked element back to its recorded local scale and then its local position. Each step
        /// lasts 0.3 s and runs one after another in the single sequence.
        /// </summary>
        void OnOut(object param)
        {
            // Kill(true) completes running tweens so the reused sequence starts from their end
            // values.
            _sequence.Kill(true);
            _isOver = false;
            _posterTitle.text = _shortName;
            _posterTitle.alignment = TextAnchor.MiddleLeft;
            _posterTitle.verticalOverflow = VerticalWrapMode.Truncate;

            foreach (var item in _recordDict)
            {
                // Rotation snaps back at once; only scale and position are animated.
                item.Value._targetTranform.rotation = _transform.rotation;
                _sequence.Append(item.Value._targetTranform.DOScale(item.Value._scaleOfLocal, Duration).SetEase(Ease.OutQuad));
                _sequence.Append(item.Value._targetTranform.DOLocalMove(item.Value._posOfLocal, Duration, false).SetEase(Ease.OutQuad));
            }
            _sequence.Play();
        }

        /// <summary>
        /// Only an overflowing title is swapped for the full one. It is bottom-aligned and allowed
        /// to overflow vertically, so extra lines grow upward.
        /// </summary>
        void OnOver(object param)
        {
            _isOver = true;
            if (_isOutTextBorder)
            {
                titleTextText = _allName;
                _posterTitle.alignment = TextAnchor.LowerLeft;
                _posterTitle.verticalOverflow = VerticalWrapMode.Overflow;
            }
        }

        /// <summary>
        /// Does nothing for an empty slot, and swallows the click that follows opening the episode
        /// list. With no network the task plays at once; otherwise it goes through the page data's
        /// OffLinePlayCheck, which is handed StartPlay as its callback.
        /// </summary>
        void OnClickPlay(object param)
        {
            if (_isEmpty)
            {
                return;
            }
            if (isOpenContent)
            {
                isOpenContent = false;
                return;
            }
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick("play");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {//未联网下载
                StartPlay(_taskInfo);
            }
            else
            {//联网下载

                _downloadData.OffLinePlayCheck(_taskInfo, StartPlay);
            }
        }

        /// <summary>
        /// Checks that the file exists and logs the task. It then collapses the hover state and pop
        /// effect, reports play statistics, and plays either the first task in the album's episode
        /// list or, when that list is null or empty, this task itself.
        /// </summary>
        private void StartPlay(VideoDownloadService.VideoDownloadTaskInfo taskInfo)
        {
            // A missing file shows a toast and stops here, before any statistics are sent.
            if (!System.IO.File.Exists(taskInfo.filePath))//如果视频不存在就不需要播放了
            {
                new Toast(YKPageType.None).Show("视频文件已失效,请删除任务重新下载", false, ToastStyleEnum.Normal);
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("OnClickOfflinePlay infor->AlbumId={0},tvId={1},filePath={2},SDKVideoType={3},video3DType={4},videoPanoramaType={5}",
                 taskInfo.albumId, taskInfo.episodeId, taskInfo.filePath, taskInfo.SDKVideoType,
                 taskInfo.video3DType, taskInfo.videoPanoramaType);
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, sb.ToString());

            OnOut(null);
            this._postEffect.Reset();
            //离线播放
            long albumId = taskInfo.albumId;
            long tvid = taskInfo.episodeId;

            // A zero albumId or episodeId counts as invalid; it is only logged.
            if (albumId != 0 && tvid != 0)
            {
                string rSeat;
                string rSeatPosition;
                string rpage;
                string rAdparam = "play";
                YKStatisticMgr.GetInstance().GetDownloadStatistic().GetPlayStatisticInfo(out rSeat,out rSeatPosition, out rpage,
                    "downloadedList");

                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic()
                      .RefreshVideoPlayStatisticInput(rpage, rSeat, rSeatPosition,
                      string.Empty, rAdparam, string.Format("{0}{1}", rAdparam, _posterIndex + 1),
                      string.Empty, (int)taskInfo.chnId, string.Empty, string.Empty,
                      StatisticDict.VideoSourceL2.Default, string.Empty);
                List<VideoDownloadService.VideoDownloadTask> taskInfoList = _downloadData.GetEpisodeContentData(albumId);
                if (taskInfoList != null
                    && taskInfoList.Count > 0)
                {
                    // Plays the first entry of the album's episode list, which may differ from the
                    // task shown on this card.
                    YKVideoPlayBoot.Ins.TryPlayOffLineVideo(taskInfoList[0].GetTaskInfo(), true);
                }
                else
                {
                    //FOR 无分集（视频合集无分集，播放自身）
                    YKVideoPlayBoot.Ins.TryPlayOffLineVideo(taskInfo, true);
                }
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "OnClickPlay() Try play Error !(albumId == 0 || tvId == 0)", false);
            }
        }

        /// <summary>
        /// While the card is hovered, or while PosterEffect is still animating, this re-places the
        /// tracked elements from their recorded positions relative to the card and copies the
        /// card's rotation, so they follow it. The title and episode-button parts get their local z
        /// reduced by 23, or by 0 while the effect is popping back. The corner parts get no offset.
        /// </summary>
        private void Update()
        {
            // When the card is not hovered and the effect has stopped, the elements stay wherever
            // OnOut's tweens left them.
            if (!_isOver)
            {
                if (_postEffect.IsStopAnim)
                {
                    return;
                }
            }

            _gayZ = _postEffect.IsPopingBack ? 0f : 23f;

            _recordDict[_posterTitle]._targetTranform.position = _transform.TransformPoint(
                _recordDict[_posterTitle]._posOfRelative.x,
                _recordDict[_posterTitle]._posOfRelative.y,
                _recordDict[_posterTitle]._posOfRelative.z - _gayZ);
            _recordDict[_posterTitle]._targetTranform.rotation = _transform.rotation;

            _recordDict[_contentBtnBg]._targetTranform.position = _transform.TransformPoint(
                _recordDict[_contentBtnBg]._posOfRelative.x,
                _recordDict[_contentBtnBg]._posOfRelative.y,
                _recordDict[_contentBtnBg]._posOfRelative.z - _gayZ);
            _recordDict[_contentBtnBg]._targetTranform.rotation = _transform.rotation;

            _recordDict[_contentIcon]._targetTranform.position = _transform.TransformPoint(
                _recordDict[_contentIcon]._posOfRelative.x,
                _recordDict[_contentIcon]._posOfRelative.y,
                _recordDict[_contentIcon]._posOfRelative.z - _gayZ);
            _recordDict[_contentIcon]._targetTranform.rotation = _transform.rotation;

            _recordDict[_contentText]._targetTranform.position = _transform.TransformPoint(
                _recordDict[_contentText]._posOfRelative.x,
                _recordDict[_contentText]._posOfRelative.y,
                _recordDict[_contentText]._posOfRelative.z - _gayZ);
            _recordDict[_contentText]._targetTranform.rotation = _transform.rotation;

            _recordDict[_posterCorner]._targetTranform.position = _transform
                .TransformPoint(_recordDict[_posterCorner]._posOfRelative);
            _recordDict[_posterCorner]._targetTranform.rotation = _transform.rotation;

            _recordDict[_posterCornerText]._targetTranform.position = _transform
                .TransformPoint(_recordDict[_posterCornerText]._posOfRelative);
            _recordDict[_posterCornerText]._targetTranform.rotation = _transform.rotation;
        }

        /// <summary>
        /// Binds a task to this card and redraws it. posterIndex is reported in play statistics.
        /// </summary>
        public void SetDownloadedData(VideoDownloadService.VideoDownloadTask task, int posterIndex)
        {
            contentVisiable = false;
            _task = task;
            _taskInfo = _task.GetTaskInfo();
            _posterIndex = posterIndex;
            RefreshView();
        }


        /// <summary>
        /// SetTitle must run before GetTitle, which measures the _allName that SetTitle prepares.
        /// </summary>
        private void RefreshView()
        {
            SetTitle();
            GetTitle();
            SetCorner();
            SetPoster();
            SetContent();
            //选中那个
            selected = _downloadData.IsSelectedTaskItem(_task);
        }
        /// <summary>
        /// A null title becomes empty. Spaces become non-breaking (U+00A0), which Text does not
        /// break lines at.
        /// </summary>
        void SetTitle()
        {
            _allName = _taskInfo.title;
            if (string.IsNullOrEmpty(_allName))
            {
                _allName = string.Empty;
            }
            else if (_allName.Contains(" "))
            {
                _allName = _allName.Replace(" ", "\u00A0");
            }
        }

        /// <summary>
        /// Sums glyph advances of _allName against the title width W. Characters ending before W go
        /// into the full-fit text, and those ending before W minus three dots also go into
        /// _shortName. Reaching W marks an overflow, and the loop stops once 2W is reached.
        /// Example: with W 100, dot advance 5 and 10 per character, nine characters fit and eight
        /// end before 85, so _shortName is eight characters plus "...".
        /// </summary>
        void GetTitle()
        {

            float textWidth = _posterTitleRect.sizeDelta.x;
            _shortName = string.Empty;
            string temp = string.Empty;
            // Glyphs must be in the font texture before GetCharacterInfo returns valid advances.
            _titleFont.RequestCharactersInTexture(_allName, _posterTitle.fontSize, FontStyle.Normal);
            CharacterInfo characterInfo;
            float textTempWidth = 0f;
            string leftStr = string.Empty;
            _titleFont.GetCharacterInfo('.', out characterInfo, _posterTitle.fontSize);
            float point3Width = characterInfo.advance * 3;
            _isOutTextBorder = false;
            for (int i = 0; i < _allName.Length; i++)
            {
                _titleFont.GetCharacterInfo(_allName[i], out characterInfo, _posterTitle.fontSize);
                textTempWidth += characterInfo.advance;//当前宽度
                if (textTempWidth < textWidth)
                {
                    temp += _allName[i];
                    if (textTempWidth < textWidth - point3Width)
                    {
                        _shortName += _allName[i];
                    }
                }
                else if (textTempWidth < 2f * textWidth)
                {
                    leftStr += _allName[i];//当前索引之后的所有文本
                    _isOutTextBorder = true;
                }
                else
                {
                    //跳出循环
                    break;
                }
            }
            // A title that fits is shown in full, without dots.
            if (_isOutTextBorder)
            {
                _shortName += "...";
            }
            else
            {
                _shortName = temp;
            }
            titleTextText = _shortName;
            _posterTitle.alignment = TextAnchor.MiddleLeft;
            _posterTitle.verticalOverflow = VerticalWrapMode.Truncate;
        }

        /// <summary>
        /// Sets the corner's colours and text from the task, and sizes the background to the text's
        /// preferred width plus 17. The corner is hidden when the reported mark length is zero or
        /// less.
        /// </summary>
        void SetCorner()
        {
            int markLength;
            _posterCorner.color = PosterColorUtils.GetDownloadPosterCornerColor(_taskInfo, true);
            cornerTextText = PosterTextAndSizeUtils.GetDownloadMarkString(_taskInfo, true, out markLength);
            _posterCornerText.color = PosterColorUtils.GetDownloadPosterCornerTextColor(_taskInfo, true);
            _posterCorner.rectTransform.sizeDelta = new Vector2(_posterCornerText.preferredWidth + 17f,
                _posterCorner.rectTransform.sizeDelta.y);
            _posterCorner.enabled = markLength > 0;
            _posterCornerText.enabled = markLength > 0;
        }

        /// <summary>
        /// Resets the candidate lists, releases the old poster and shows the default, then requests
        /// the first candidate URL. When there are no candidates, the card shows the empty tint and
        /// logo instead.
        /// </summary>
        void SetPoster()
        {
            loadIndex = 0;
            _urlList.Clear();
            _imgKeyList.Clear();
            SetMainTextureToDefault();
            _emptyImage.enabled = false;
            if (ImageUtils.GetYKDownloadImageUrl(_taskInfo, _imageType, ref _urlList, ref _imgKeyList))
            {
                LoadPostImg();
            }
            else
            {
                Debug.LogError(string.Format(" ({0})的奇谱资源 没有海报图", _taskInfo.albumId));
                _posterCard.color = _emptyColor;
                _emptyImage.enabled = true;
            }
        }

        /// <summary>
        /// The episode button shows only when episodeId differs from albumId and the album's
        /// episode list is non-empty. Its label then shows that list's count.
        /// </summary>
        void SetContent()
        {
            if (_taskInfo.episodeId != _taskInfo.albumId)
            {
                List<VideoDownloadService.VideoDownloadTask> taskInfoList = _downloadData.GetEpisodeContentData(_taskInfo.albumId);
                if (taskInfoList != null
                    && taskInfoList.Count > 0)
                {
                    contentVisiable = true;
                    _contentTotalNum = taskInfoList.Count;
                    _contentText.text = UniqueString.Intern(string.Format(_contentConstStr, _contentTotalNum), true);
                }
                else
                {
                    contentVisiable = false;
                }
            }
            else
            {
                contentVisiable = false;
            }
        }

        /// <summary>
        /// A fresh token per request makes callbacks from earlier requests ignored, including those
        /// for a previous task on a reused card.
        /// </summary>
        void LoadPostImg()
        {
            _token = ImageMgrMono.Inst.GetToken();
            ImageMgrMono.Inst.PrepareTexture(_token, _imgKeyList[loadIndex], _urlList[loadIndex], PosterTextureCallback2, _taskInfo.albumId);
        }

        /// <summary>
        /// A loading or none flag moves on to the next candidate URL. After the last candidate
        /// fails, the card shows the empty state and logs every URL and key. On success, the
        /// texture is used only if the album id carried through the request still matches the
        /// current task.
        /// </summary>
        void PosterTextureCallback2(uint token, ImageRef imgRef, PosterImageFlag imageFlag,  object qpid)
        {
            if (_token != token)
            {
                DordatorLog.LogWarning("CardElement, callback holds diffent Token. Ignore");
                return;
            }
            try
            {
                // this == null is true for a destroyed MonoBehaviour, through Unity's overloaded
                // equality.
                if (this == null || gameObject == null || _posterCard == null)
                {
                    return;
                }

                if (imageFlag == PosterImageFlag.LoadingTexutre || imageFlag == PosterImageFlag.None)//加载失败要去请求新的URL
                {
                    loadIndex++;
                    if (loadIndex < _urlList.Count)
                    {
                        LoadPostImg();
                    }
                    else
                    {
                        if (!DORDATORReleaseMode.Ins.IsRelease)
                        {
                            _posterCard.color = Color.red;
                        }
                        _posterCard.color = _emptyColor;
                        _emptyImage.enabled = true;

                        for (int i = 0; i < _urlList.Count; i++)
                        {
                            Debug.LogError(string.Format("({0})| load yk fail url = ({1})  | key =  ({2})", _taskInfo.albumId, _urlList[i], _imgKeyList[i]));
                        }

                        return;
                    }
                }

                if (imgRef == null)
                {
                    return;
                }
                // qpid is the albumId that LoadPostImg passed with the request.
                long albumId = (long)qpid; 

                if (albumId == _taskInfo.albumId)//因为复用，添加这个是为了防止复用调整顺序之后，先来的图片覆盖后来的图片
                {
                    // The texture taken here is released by name in SetMainTextureToNull when the
                    // poster is next reset.
                    _posterCard.texture = imgRef.Ref();
                    _posterCard.texture.wrapMode = TextureWrapMode.Clamp;
                }
            }
            catch (System.NullReferenceException ex)
            {
                DordatorLog.LogError("PosterTextureCallback exception ==========" + ex.Message);
            }
        }

        /// <summary>
        /// Sets isOpenContent so the card's play handler skips the next click, reports the click,
        /// then opens the episode-list pop view for this album.
        /// </summary>
        private void OnOpenContentView(object obj)
        {
            if (_isEmpty)
            {
                return;
            }
            isOpenContent = true;
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick("episodes");
            PopViewData data = new PopViewData(null, _taskInfo.albumId);
            YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.YKDownloadEpisodeList, data);
        }

        /// <summary>
        /// Toggles selection locally, then reports the new state for this task to the shared page
        /// data.
        /// </summary>
        private void OnClickSelectButton(object obj)
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick("select");
            selected = !selected;
            _downloadData.SelectedTaskItem(_task, selected);
        }

        /// <summary>
        /// Resyncs selected from the page data. It is skipped for empty cards and before any task
        /// is bound.
        /// </summary>
        private void RefreshSelectInfo()
        {
            if (_isEmpty || _task == null)
            {
                return;
            }
            selected = _downloadData.IsSelectedTaskItem(_task);
        }

        /// <summary>
        /// Awake resolves _downloadData before Unity calls OnEnable, so the subscription has a
        /// target. The handler is removed again in OnDisable.
        /// </summary>
        private void OnEnable()
        {
            _downloadData._onTaskSelectChange += RefreshSelectInfo;
        }

        private void OnDisable()
        {
            _downloadData._onTaskSelectChange -= RefreshSelectInfo;
        }

    }

}
