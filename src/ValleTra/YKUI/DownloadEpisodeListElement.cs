/*
 * Shows one downloaded episode as a recycled row in a looping scroll list, with its poster, title,
 * subtitle, paid-content corner badge and an edit-mode select icon. RefreshItemData takes a
 * VideoDownloadTask, caches its task info, redraws the row and restores the row's selection from
 * the shared download page data. Posters load asynchronously through ImageMgrMono, and a
 * per-request token lets late callbacks for earlier data be dropped. Clicking the row records
 * statistics and closes the current page, then starts offline playback, first through the page
 * data's offline check when a network is reachable. The select icon toggles the selection and
 * writes it back to the page data.
 */
using System.Text;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;
using static ValleTra.VideoDownloadService;
using VRStandardAssets.Menu;
using YKLoopScrollRectFrameWork;
using System;

namespace ValleTra.YKUI
{
    public class DownloadEpisodeListElement : YKLoopBaseItem
    {
        [SerializeField]
        private Image _episodeItemBg = null;
        [SerializeField]
        private UIGradientAdvantance _episodeGradient = null;
        [SerializeField]
        private RawImage _episodePoster = null;
        [SerializeField]
        private Image _episodeCornerBg = null;
        [SerializeField]
        private Image _episodeCornerIcon = null;
        [SerializeField]
        private Text _episodeCornerText = null;
        /// <summary>
        /// This and the next three fields are the edit-mode controls; editModel turns all four on
        /// or off together.
        /// </summary>
        [SerializeField]
        private BoxCollider _episodeEditBox = null;
        [SerializeField]
        private Image _episodeEditBg = null;
        [SerializeField]
        private Image _episodeEditIcon = null;
        [SerializeField]
        private BoxCollider _episodeEditIconBox = null;

        [SerializeField]
        private Text _episodePosterTitle = null;
        [SerializeField]
        private Text _episodeSubTitle = null;
        /// <summary>
        /// Placeholder shown while the poster has no texture; SetMainTextureToNull shows it and a
        /// successful poster callback hides it.
        /// </summary>
        [SerializeField]
        private Image _episodeEmptyImage = null;

        /// <summary>
        /// Set only when RefreshItemData receives a VideoDownloadTask; all view, play and selection
        /// code reads these two.
        /// </summary>
        private VideoDownloadTask _task;
        private VideoDownloadTaskInfo _taskInfo;
        private YKDownloadPageData _downloadPageData;
        /// <summary>
        /// Fetches the page data lazily on first read. Several methods read _downloadPageData
        /// directly, so they need this getter to have run first; RefreshView reads it through
        /// editModel before anything else does.
        /// </summary>
        private YKDownloadPageData downloadPageData
        {
            get
            {
                if (_downloadPageData == null)
                {
                    _downloadPageData = YkDataManager.GetInstance().GetPageData<YKDownloadPageData>(YKPageType.DownloadPage);
                }
                return _downloadPageData;
            }
        }

        /// <summary>
        /// Added onto the edit icon's GameObject, so only the icon, not the whole row, reacts to
        /// select clicks and hover.
        /// </summary>
        private MenuButton _selectButton;

        private Color _normalBgColor;
        private Color _focussBgColor;
        private Color _normalPosterColor;
        private Color _focussPosterColor;
        private Color _normalTextColor;
        private Color _focussTextColor;

        /// <summary>
        /// The colors are parsed once per instance as #RRGGBBAA strings; for example the normal
        /// background alpha 0x99 is 153/255, about 0.6 opacity.
        /// </summary>
        protected override void OnAwake()
        {
            AddButton();

            _normalBgColor = YKViewHelper.TryParseHtmlString("#403E4F99");
            _focussBgColor = YKViewHelper.TryParseHtmlString("#FFFFFFB2");
            _normalPosterColor = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
            _focussPosterColor = YKViewHelper.TryParseHtmlString("#FFFFFFB3");
            _normalTextColor = YKViewHelper.TryParseHtmlString("#FFFFFFCC");
            _focussTextColor = YKViewHelper.TryParseHtmlString("#FFFFFFFF");

            // The placeholder starts hidden and only appears once a poster request clears the
            // texture.
            _episodeEmptyImage.enabled = false;
        }


        private void AddButton()
        {
            _selectButton = YKViewHelper.AddMenuButton(_episodeEditIcon.gameObject);

            // The first argument is the parameter given to the callback, so OnOverSelect receives
            // true on hover and false on exit.
            _selectButton.SetOnSelected(null, OnClickSelect);
            _selectButton.SetOnOver(true, OnOverSelect);
            _selectButton.SetOnOut(false, OnOverSelect);
        }

        /// <summary>
        /// Focus brightens the background, enables the gradient, makes the poster slightly
        /// translucent and makes the title fully opaque; OnHoverOut restores the normal values.
        /// </summary>
        protected override void OnHover(object param)
        {
            bool focus = true;
            _episodeItemBg.color = focus ? _focussBgColor : _normalBgColor;
            _episodeGradient.enabled = focus;
            _episodePoster.color = focus ? _focussPosterColor : _normalPosterColor;
            _episodePosterTitle.color = focus ? _focussTextColor : _normalTextColor;

        }

        protected override void OnHoverOut(object param)
        {
            bool focus = false;
            _episodeItemBg.color = focus ? _focussBgColor : _normalBgColor;
            _episodeGradient.enabled = focus;
            _episodePoster.color = focus ? _focussPosterColor : _normalPosterColor;
            _episodePosterTitle.color = focus ? _focussTextColor : _normalTextColor;
        }

        protected override void OnClickItem(object obj)
        {
            // Positions are reported 1-based, so DataIndex 0 is logged as position 1.
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClickWithPosition("play", DataIndex + 1);
            YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
            // With no network, playback starts at once; otherwise OffLinePlayCheck decides whether
            // and when StartPlay is called back.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                StartPlay();
            }
            else
            {
                _downloadPageData.OffLinePlayCheck(_taskInfo, new TaskVoidCallBack(StartPlay));
            }
        }

        /// <summary>
        /// Reads the cached _taskInfo throughout, whether it is called directly or as the
        /// offline-check callback.
        /// </summary>
        private void StartPlay(VideoDownloadTaskInfo taskInfo = null)
        {
            string sourceName;
            string sourcePageId;
            string sourcePos;
            const string rseat = "play";
            // For DataIndex 2 this gives "3", and the statistic position below becomes "play3".
            string positon = (DataIndex + 1).ToString();
            YKStatisticMgr.GetInstance().GetDownloadStatistic().GetPlayStatisticInfo(out sourceName, out sourcePageId, out sourcePos, "episodes");

            StringBuilder msg = new StringBuilder();
            msg.AppendFormat("OnClickOfflinePlay infor->AlbumId={0},tvId={1},filePath={2},SDKVideoType={3},video3DType={4},videoPanoramaType={5},VideoVipMark={6}"
                 , _taskInfo.albumId, _taskInfo.episodeId, _taskInfo.filePath, _taskInfo.SDKVideoType, _taskInfo.video3DType, _taskInfo.videoPanoramaType, _taskInfo.episodeVipInfo.ToString());
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, msg.ToString());
            long albumId =_taskInfo.albumId;
            long tvId =_taskInfo.episodeId;
            // A zero album or episode id cannot be played, so only an error is logged.
            if (albumId != 0 && tvId != 0)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput(
                     sourcePos, sourceName, sourcePageId, string.Empty, rseat, string.Format("{0}{1}", rseat, positon), positon, (int)_taskInfo.chnId, string.Empty, string.Empty, StatisticDict.VideoSourceL2.Default, string.Empty);

                VideoModule.YKVideoPlayBoot.Ins.TryPlayOffLineVideo(_taskInfo);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoDownloadCore, "OnClickPlay() Try play Error !(albumId == 0 || tvId == 0)");
            }
        }

        private void OnClickSelect(object obj)
        {
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesRseatClick("select");
            // The selected setter also swaps the icon to its normal (unfocused) sprite, even while
            // the pointer is still over it.
            selected = !selected;
            downloadPageData.SetSelect(_task, selected);
        }

        private void OnOverSelect(object obj)
        {
            Sprite selectFocus, selectNorm, unselectFocus, unselectNorm;
            selectFocus = _downloadPageData.GetDefaultRes<Sprite>(DownloadResKey.selectedFoucsed);
            selectNorm = _downloadPageData.GetDefaultRes<Sprite>(DownloadResKey.selectedNormal);
            unselectFocus = _downloadPageData.GetDefaultRes<Sprite>(DownloadResKey.unselectedFoucsed);
            unselectNorm = _downloadPageData.GetDefaultRes<Sprite>(DownloadResKey.unselectedNormal);

            // The four sprites come from choosing selected or unselected, crossed with focused or
            // normal.
            bool focus = (bool)obj;
            if (selected)
            {
                _episodeEditIcon.sprite = focus ? selectFocus : selectNorm;
            }
            else
            {
                _episodeEditIcon.sprite = focus ? unselectFocus : unselectNorm;
            }
        }

        public override void RefreshItemData(object data, int dataIndex, int dataCount)
        {
            _dataIndex = dataIndex;
            // Only VideoDownloadTask data is handled; any other data leaves the row showing what
            // it had before.
            base.RefreshItemData(data, dataIndex, dataCount);
            if (data is VideoDownloadTask)
            {
                _task = data as VideoDownloadTask;
                _taskInfo = _task.GetTaskInfo();
                // RefreshView must run before selected is assigned, because it fills
                // _downloadPageData through the lazy getter and the selected setter reads that
                // field.
                RefreshView();
                selected = downloadPageData.GetSelect(_task);
                // A recycled row may still carry focus colors from its previous item, so it is
                // reset to the unfocused look.
                OnHoverOut(null);
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnEpisodesShowContent(_taskInfo.albumId.ToString(),
                DataIndex + 1);

            }
        }

        private void RefreshView()
        {
            editModel = downloadPageData.isEditModel;

            _episodePosterTitle.text = _taskInfo.episodeShortName;
            // Only tasks with sourceCode 1 show the episode-number subtitle; all others hide it
            // and clear its text.
            if (_taskInfo.sourceCode == 1u)
            {
                _episodeSubTitle.text = _taskInfo.episodeNumInfo;
                _episodeSubTitle.enabled = true;
            }
            else
            {
                _episodeSubTitle.text = string.Empty;
                _episodeSubTitle.enabled = false;
            }
            SetPoster();

            SetCorner();
        }

        private void SetCorner()
        {
            _episodeCornerBg.color = PosterColorUtils.GetDownloadPosterCornerColor(_taskInfo, false);
            // The badge background shows for any mark except None. The text shows only for Charge
            // or Coupon, the Coupon glyph otherwise falling back to the charge glyph, and the icon
            // shows only for Vip or FunVip.
            _episodeCornerBg.enabled = (_taskInfo.episodeVipInfo != PosterMarkFlag.None);
            _episodeCornerText.enabled = (_taskInfo.episodeVipInfo == PosterMarkFlag.Charge) || (_taskInfo.episodeVipInfo == PosterMarkFlag.Coupon);
            _episodeCornerText.text = _taskInfo.episodeVipInfo == PosterMarkFlag.Coupon ? "券" : "付";
            _episodeCornerIcon.enabled = (_taskInfo.episodeVipInfo == PosterMarkFlag.Vip) || (_taskInfo.episodeVipInfo == PosterMarkFlag.FunVip);
        }

        /// <summary>
        /// Write-only helper: a null or empty value hides and clears the corner text, and any other
        /// value is shown after interning through UniqueString.
        /// </summary>
        private string cornerTextText
        {
            set
            {
                if (_episodeCornerText == null) { return; }
                if (string.IsNullOrEmpty(value))
                {
                    _episodeCornerText.enabled = false;
                    _episodeCornerText.text = string.Empty;
                }
                else
                {
                    _episodeCornerText.enabled = true;
                    _episodeCornerText.text = UniqueString.Intern(value);
                }
            }
        }

        private void SetMainTextureToNull()
        {
            // Releases the reference taken by imgRef.Ref() in PosterTextureCallback, keyed by the
            // texture name.
            if (_episodePoster.texture != null)
            {
                ImageMgrMono.Inst.UnRef(_episodePoster.texture.name);
            }
            _episodePoster.texture = null;
            _episodePoster.color = _normalPosterColor;
            _episodeEmptyImage.enabled = true;
        }

        /// <summary>
        /// Requests the 480x270 poster keyed by album id and URL. The old texture is cleared first
        /// so a recycled row never shows the previous episode's poster.
        /// </summary>
        private void SetPoster()
        {
            string picUrl = ImageUtils.GetImageUrl(_taskInfo.episodePic, ImageUtils.ImageType.Size480x270);
            string picKey = ImageUtils.GenerateImageKey((ulong)_taskInfo.albumId, picUrl);
            SetMainTextureToNull();
            // With no key or URL the row keeps the empty placeholder and no request is made.
            if (string.IsNullOrEmpty(picKey) || string.IsNullOrEmpty(picUrl))
            {
                DordatorLog.LogError("yk download", string.Format("task ({0}) has null pic url ", _taskInfo.albumId));
                return;
            }
            // A fresh token is taken for each request; PosterTextureCallback compares it so that
            // only the latest request can set the texture.
            _token = ImageMgrMono.Inst.GetToken();
            ImageMgrMono.Inst.PrepareTexture(_token, picKey, picUrl, PosterTextureCallback, _taskInfo.albumId);
        }

        private void PosterTextureCallback(uint token, ImageRef imgRef, PosterImageFlag flag, object qpid)
        {
            // A differing token means the row was refreshed with other data after this request was
            // made.
            if (_token != token)
            {
                DordatorLog.LogWarning("CardElement, callback holds diffent Token. Ignore");
                return;
            }
            try
            {
                // The Unity null check catches an element or poster destroyed before the load
                // finished.
                if (this == null || gameObject == null || _episodePoster == null)
                {
                    return;
                }
                // A loading or empty result leaves the placeholder in place; outside release mode
                // the poster is tinted red to make it visible.
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None)
                {
                    if (!DORDATORReleaseMode.Ins.IsRelease)
                    {
                        _episodePoster.color = Color.red;
                    }
                    return;
                }

                if (imgRef == null)
                {
                    return;
                }

                _episodeEmptyImage.enabled = false;
                // Ref() takes a reference that SetMainTextureToNull releases on the next refresh.
                _episodePoster.texture = imgRef.Ref();
                _episodePoster.texture.wrapMode = TextureWrapMode.Clamp;
            }
            catch (NullReferenceException e)
            {
                DordatorLog.LogError("PosterTextureCallback exception ==========" + e.Message);
            }

        }

        /// <summary>
        /// Write-only: shows or hides the edit background, icon and both colliders together, so
        /// hidden controls cannot be hit.
        /// </summary>
        private bool editModel
        {
            set
            {
                _episodeEditBox.enabled = value;
                _episodeEditBg.enabled = value;
                _episodeEditIcon.enabled = value;
                _episodeEditIconBox.enabled = value;
            }
        }

        private bool _selected;
        public bool selected
        {
            get
            {
                return _selected;
            }
            // Setting the value always shows a normal (unfocused) sprite; focus sprites are set
            // only by OnOverSelect.
            set
            {
                _selected = value;
                Sprite selectNorm, unselectNorm;
                selectNorm = _downloadPageData.GetDefaultRes<Sprite>(DownloadResKey.selectedNormal);
                unselectNorm = _downloadPageData.GetDefaultRes<Sprite>(DownloadResKey.unselectedNormal);
                _episodeEditIcon.sprite = value ? selectNorm : unselectNorm;
            }
        }

        private int _dataIndex;
        /// <summary>
        /// Zero until the first poster request; SetPoster replaces it with a new token from
        /// ImageMgrMono each time.
        /// </summary>
        private uint _token=0;
    }
}
