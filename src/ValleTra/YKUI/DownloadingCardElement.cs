/*
 * Drives one card in the downloading list. It finds its UI parts by index-suffixed paths under its
 * grandparent and fills them from the task passed to SetDownloadingData. It stays current through
 * the task-change and selection-change events of the shared YKDownloadPageData, which it receives
 * only while enabled. The start/pause button routes by the task's UI status and the pause flag set
 * in SetVideoStatus, passing through login and offline checks, a storage check and network checks
 * before it starts or re-adds the task. Posters load asynchronously, and a per-request token drops
 * stale results. Edit mode shows a selection toggle whose state is kept in the shared page data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static ValleTra.VideoDownloadService;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class DownloadingCardElement : MonoBehaviour , YKLoginManage.IYKLogin
    {
        /// <summary>
        /// Appended to every child path in Awake, so sibling cards under one grandparent each find
        /// their own parts. It must match the suffix used in the hierarchy.
        /// </summary>
        [SerializeField] private int _index;
        private Transform _transform;
        /// <summary>
        /// This is the root for every lookup made through GetElementComponent, so the card must sit
        /// at least two levels below it.
        /// </summary>
        private Transform _pparentTransform;

        /// <summary>
        /// 海报卡片
        /// </summary>
        private Image _posterCardBg;
        private RawImage _posterCard;
        private Image _posterCornerBg;
        private Text _posterCornerText;

        /// <summary>
        /// 下载速度条 
        /// </summary>
        private Image _speedBarBg;
        private RectTransform _speedBarBgRect;
        private Image _speedBarHead;
        private RectTransform _speedBarHeadRect;

        /// <summary>
        /// 下载按钮
        /// </summary>
        private Image _downloadBtnBg;
        private Image _downloadBtnIcon;

        /// <summary>
        /// 空状态默认图
        /// </summary>
        private Image _emptyIcon;

        /// <summary>
        /// 视频名称
        /// </summary>
        private Text _posterTitleText;

        /// <summary>
        /// 视频集数
        /// </summary>
        private Text _posterDesText;

        /// <summary>
        /// 下载速度
        /// </summary>
        private Text _downloadSpeedText;

        /// <summary>
        /// 已下载大小
        /// </summary>
        private Text _memorySizeText;

        /// <summary>
        /// 编辑底圆
        /// </summary>
        private Image _editBg;
        /// <summary>
        /// 编辑内部 icon
        /// </summary>
        private Image _editIcon;
        //btn begin------------------------------

        /// <summary>
        /// 整个item 按钮组
        /// </summary>
        public BoxCollider _swiperBox;
        public VRInteractiveItem _swiperItem;

        /// <summary>
        /// 暂停、下载按钮
        /// </summary>
        public MenuButton _playOrStopButton;
        
        /// <summary>
        /// 编辑模式 input控制
        /// </summary>
        public BoxCollider _editBox;
        public VRInteractiveItem _editItem;

        /// <summary>
        /// 编辑模式 选中操作按钮
        /// </summary>
        public BoxCollider _editSelectBox;
        public MenuButton _editSelectedButton;

        private YKDownloadPageData _downloadData;

        /// <summary>
        /// 下载状态默认颜色
        /// </summary>
        private Color _normalColor;
        /// <summary>
        /// 下载状态红色
        /// </summary>
        private Color _redColor;

        /// <summary>
        /// Decides what OnPlayOrStopTask does: true starts or re-adds the task, false pauses it.
        /// Only SetVideoStatus changes it, setting false for Idle, Started and Checking, true for
        /// the other listed statuses, and leaving it unchanged for any status not listed.
        /// </summary>
        private bool _taskIsPause = true;

        private bool _isVip;
        private VideoDownloadTask _task;
        private VideoDownloadTaskInfo _taskInfo;

        private const string _waitingStr = "等待中";
        private const string _pauseStr = "已暂停";
        private const string _failStr = "下载失败";

        private const string _addFailStr = "任务添加失败";

        /// <summary>
        /// 会员视频提示
        /// </summary>
        private const string _onlyVipStr = "该视频仅会员可下载";
        /// <summary>
        /// 码流异常
        /// </summary>
        private const string _nullBitStream = "码流失效,请删除重新下载";
        /// <summary>
        /// 杜比视频会员提示
        /// </summary>
        private const string _vipBitStream = "杜比视频仅会员可下载";

        private int _posterIndex;
        /// <summary>
        /// Holds the token of the latest poster request. PosterTextureCallback ignores results
        /// carrying any other token, so a texture that arrives after the card has been given
        /// another task is dropped.
        /// </summary>
        private uint _token;

        /// <summary>
        /// 普通状态下下载速度字符串
        /// </summary>
        private const string _speedStr = "{0} +  <color=#c39454>会员加速{1} </color>";


        private bool _selected;

        /// <summary>
        /// True while the card shows no task. SetEmpty sets it, and RefreshEditView and the poster
        /// callback read it.
        /// </summary>
        private bool _isEmpty;

        private void Awake()
        {
            _transform = transform;
            _pparentTransform = transform.parent.parent;

            // These paths are resolved from the grandparent rather than from this object, and each
            // ends with _index to select this card's copy.
            _posterCardBg = this.GetElementComponent<Image>(string.Format("downloadingCardGroupTextures/downloadingCardBg{0}",_index));
            _posterCard = this.GetElementComponent<RawImage>(string.Format("downloadingCardGroupTextures/downloadingCard{0}",_index));
            _posterCornerBg = this.GetElementComponent<Image>(string.Format("downloadingCardGroupTextures/downloadingCardSubscriptBg{0}",_index));
            _posterCornerText = this.GetElementComponent<Text>(string.Format("downloadingCardGroupText/downloadingCardSubscriptText{0}",_index));

            _speedBarBg = this.GetElementComponent<Image>(string.Format("downloadingCardGroupTextures/downloadingCardBarBg{0}",_index));
            _speedBarBgRect = _speedBarBg.rectTransform;
            _speedBarHead = this.GetElementComponent<Image>(string.Format("downloadingCardGroupTextures/downloadingCardLBarHead{0}",_index));
            _speedBarHeadRect = _speedBarHead.rectTransform;

            _downloadBtnBg = this.GetElementComponent<Image>(string.Format("downloadingCardGroupTextures/downloadingCardBtnBg{0}",_index));
            _downloadBtnIcon = this.GetElementComponent<Image>(string.Format("downloadingCardGroupTextures/downloadingCardBtnIcon{0}",_index));

            _emptyIcon = this.GetElementComponent<Image>(string.Format("downloadingCardGroupEmptyLogo/downloadingCardGroupEmptyLogo{0}",_index));

            _posterTitleText = this.GetElementComponent<Text>(string.Format("downloadingCardGroupText/downloadingCardTitleText{0}",_index));
            _posterDesText = this.GetElementComponent<Text>(string.Format("downloadingCardGroupText/downloadingCardDes{0}",_index));
            _downloadSpeedText = this.GetElementComponent<Text>(string.Format("downloadingCardGroupText/downloadingCardSpeed{0}",_index));

            _memorySizeText = this.GetElementComponent<Text>(string.Format("downloadingCardGroupText/downloadingCardSize{0}",_index));

            _editBg = this.GetElementComponent<Image>(string.Format("downloadingBgEdit/downloadingBgEdit{0}",_index));
            _editIcon = this.GetElementComponent<Image>(string.Format("downloadingBgEdit/downloadingBgEditIcon{0}",_index));

            // The normal colour is restored at the start of every SetVideoStatus call, and the red
            // one marks the failure states.
            _normalColor = YKViewHelper.TryParseHtmlString("#FFFFFF66");
            _redColor = YKViewHelper.TryParseHtmlString("#ef576c");

            // AddButton attaches input to objects found above, so it has to run after the lookups.
            AddButton();
        }

        private void AddButton()
        {
            GameObject swiperColliderItem = _posterCardBg.gameObject;
            // The whole poster background becomes the hover/selection target for the card. The
            // edit background and edit icon get their own colliders, each with its own z argument.
            _swiperBox = YKViewHelper.AddColliderByZ(swiperColliderItem, 1);
            _swiperItem = YKViewHelper.AddVRInteractiveItem(swiperColliderItem,true);

            _playOrStopButton = YKViewHelper.AddMenuButton(_downloadBtnBg.gameObject);

            GameObject editSelectedBg = _editBg.gameObject;
            _editBox = YKViewHelper.AddColliderByZ(editSelectedBg, -1);
            _editItem = YKViewHelper.AddVRInteractiveItem(editSelectedBg, true);

            GameObject editSelectedBtn = _editIcon.gameObject;
            _editSelectBox = YKViewHelper.AddColliderByZ(editSelectedBtn, -2);
            _editSelectedButton = YKViewHelper.AddMenuButton(editSelectedBtn);
            // Hover-in passes true and hover-out passes false, and OnEditSelectedButtonOver casts
            // that argument to bool to choose the focused or normal sprite.
            _editSelectedButton.SetOnOver(true, OnEditSelectedButtonOver);
            _editSelectedButton.SetOnOut(false, OnEditSelectedButtonOver);
            _editSelectedButton.SetOnSelected(null, OnSelected);

            _playOrStopButton.SetOnSelected(null, OnPlayOrStopTask);

            // The alpha effect is attached to the button background and changes only that image.
            var pauseBtnAlphaEffect = YKViewHelper.AddYKButtonAlphaEffect(_downloadBtnBg.gameObject);
            pauseBtnAlphaEffect.AddToChangeList(_downloadBtnBg);
        }

        private void OnEnable()
        {
            // The page data is fetched on first enable and then kept. Subscribing here and
            // unsubscribing in OnDisable means a hidden card gets no events and re-enabling it
            // does not add the handlers twice.
            if (_downloadData==null)
            {
                _downloadData = YkDataManager.GetInstance().GetPageData<YKDownloadPageData>(YKPageType.DownloadPage);
            }
            _downloadData._onTaskSelectChange += OnTaskSelectChange;
            _downloadData._onTaskChange += OnTaskChange;
        }
        
        private void OnDisable()
        {
            _downloadData._onTaskSelectChange -= OnTaskSelectChange;
            _downloadData._onTaskChange -= OnTaskChange;
        }
        
        private void OnTaskChange(VideoDownloadTask task)
        {
            // These events fire for any task, so the card reacts only when the changed task is the
            // same object it is showing.
            if (_task!=null && _task==task)
            {
                _taskInfo = task.GetTaskInfo();
                // A completed task leaves the card exactly as last drawn, including its button
                // state.
                if (_taskInfo.DataStatus == DownloadState.DownloadState_COMPLETE)
                {
                    return;
                }
                if(_taskInfo.DataStatus == DownloadState.DownloadState_STARTED)
                {
                    _downloadSpeedText.text = GetSpeedInfoStr(); 
                    _memorySizeText.text =  GetSizeInfoStr(); 
                    // Speed, size and progress bar are redrawn only while the data status is
                    // STARTED. The status label and button below are refreshed for every other
                    // non-complete state too.
                    sizeSliderValue = _taskInfo.percentExact / 100.0f;
                }
                SetVideoStatus();
            }
        }

        private T GetElementComponent<T>(string childname) where T :Component
        {
            return YKViewHelper.GetElementComponent<T>(_pparentTransform,childname);
        }

        private void OnEditSelectedButtonOver(System.Object obj)
        {
            Sprite selectedFoucsed = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.selectedFoucsed);
            Sprite selectedNormal = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.selectedNormal);
            Sprite unselectedFoucsed = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.unselectedFoucsed);
            Sprite unselectedNormal = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.unselectedNormal);

            // Focus decides between the focused and normal sprite, and the current selection
            // decides between the selected and unselected pair.
            bool isFoucsed = (bool)obj;
            if (selected)
            {
                _editIcon.sprite = isFoucsed ? selectedFoucsed : selectedNormal;
            }
            else
            {
                _editIcon.sprite = isFoucsed ? unselectedFoucsed : unselectedNormal;
            }
        }

        private void OnSelected(System.Object obj)
        {
            // Toggling through the property swaps the icon to the normal sprite for the new state.
            // The shared page data is then told, so selection survives when this card is refilled.
            selected = !selected;
            YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick("select");
            _downloadData.SelectedTaskItem(_task, selected);
        }


        private void OnPlayOrStopTask(object obje)
        {
            // Start branch. VIP-gated statuses need a logged-in account first, a failed add is
            // re-added, and anything else is started.
            if (_taskIsPause)
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick("download");
                if(_taskInfo.UiStatus == VideoDownloadTaskUIStatus.OnlyVipAllow||
                   _taskInfo.UiStatus == VideoDownloadTaskUIStatus.VipBitStream)
                {
                    LoginService loginService = VRServiceManager.GetLoginService();
                    if (loginService.IsLogin())
                    {
                        // The offline check is given CheckResultOk as its continuation, which
                        // re-adds or starts the task.
                        _downloadData.OffLinePlayCheck(_taskInfo, CheckResultOk);
                    }
                    else
                    {
                        string showStr = "该视频仅会员可下载，请登录会员账号";
                        // Buy and Coupon episode types change the prompt from a membership message
                        // to a purchase message. The login path afterwards is the same.
                        if(_taskInfo.GetEpisodeVipType() == AuthVideoVipType.Buy ||
                           _taskInfo.GetEpisodeVipType() == AuthVideoVipType.Coupon)
                        {
                            showStr = "该视频需购买后下载，请登录已购买账号";
                        }
                        CommonAlertPopData alertData = new CommonAlertPopData((obj) =>
                                {
                                    bool result = (bool)obj;
                                    // Only a confirmed alert opens login. After login, the same
                                    // offline check runs as for an already logged-in user.
                                    if (result)
                                    {
                                        _downloadData.OpenLogin(_taskInfo, (t =>
                                        {
                                            DordatorLog.LogInfo("yk download", "下载中页面 登录弹窗回调成功");
                                            _downloadData.OffLinePlayCheck(_taskInfo, CheckResultOk);
                                        }));
                                    }
                                }
                                , null, showStr, "登录", "取消");
                        YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
                    }
                }
                else if (_taskInfo.UiStatus == VideoDownloadTaskUIStatus.AddTaskFaile)
                {
                    ReAddTask();
                }
                else
                {
                    StartTask();
                }
            }
            else
            {
                YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadingRseatClick("pause");
                // The button keeps its pause meaning until SetVideoStatus runs again, which
                // happens on the next OnTaskChange for this task.
                _task.Pause();
            }
        }

        private void CheckResultOk(VideoDownloadTaskInfo task)
        {
            // This reads the card's _taskInfo rather than the parameter. VipBitStream and
            // AddTaskFaile are re-added, while OnlyVipAllow and other statuses are started.
            if (_taskInfo.UiStatus == VideoDownloadTaskUIStatus.AddTaskFaile ||
                _taskInfo.UiStatus == VideoDownloadTaskUIStatus.VipBitStream)
            {
                ReAddTask();
            }
            else
            {
                StartTask();
            }
        }
        
        private void OnLoginSuccess()
        {
            DordatorLog.LogInfo("yk download", "登录弹窗回调成功");
            // Routes the same way as CheckResultOk but runs no offline check first; it is reached
            // from LoginSuccessfulExit.
            if (_taskInfo.UiStatus == VideoDownloadTaskUIStatus.AddTaskFaile ||
                _taskInfo.UiStatus == VideoDownloadTaskUIStatus.VipBitStream)
            {
                ReAddTask();
            }
            else
            {
                StartTask();
            }
        }

        private void StartTask()
        {
            // Nothing starts when the space left is at or below 104857600 (100 × 1024 × 1024 in
            // the units GetPhoneSpaceLeft returns). The alert has no retry.
            if (Util.GetPhoneSpaceLeft() <= 104857600L)
            {
                CommonAlertPopData alertData = new CommonAlertPopData(null, null,"空间不足无法下载，请清理后重试", "知道了",
                                                         string.Empty);
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
                return;
            }
            if (!PlatformManager.NetworkReachable())
            {
                CommonAlertPopData alertData = new CommonAlertPopData(obj =>
                                                         {
                                                             bool result = (bool)obj;
                                                             if (result)
                                                             {
                                                                 // Retry re-enters OnPlayOrStopTask, so the whole
                                                                 // route runs again, including the status and login
                                                                 // checks. _taskIsPause is unchanged at that point,
                                                                 // so it still takes the start branch.
                                                                 OnPlayOrStopTask(null);
                                                             }
                                                         },null, "网络异常，无法下载", "重试",
                                                         "取消");
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
            }
            else if (PlatformManager.GetNetworkType() == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                // A carrier data connection gets the same alert as no network, so _task.Start is
                // reached only on a reachable non-carrier connection.
                CommonAlertPopData alertData = new CommonAlertPopData(obj =>
                                                         {
                                                             bool result = (bool)obj;
                                                             if (result)
                                                             {
                                                                 OnPlayOrStopTask(null);
                                                             }
                                                         }, null,"网络异常，无法下载", "重试",
                                                         "取消");
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
            }
            else
            {
                _task.Start();
            }
        }

        private void ReAddTask()
        {
            if (Util.GetPhoneSpaceLeft() <= 104857600L)
            {
                CommonAlertPopData alertData = new CommonAlertPopData(null, null,"空间不足无法下载，请清理后重试", "知道了",
                                                         string.Empty);
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
                return;
            }
            if (!PlatformManager.NetworkReachable())
            {
                CommonAlertPopData alertData = new CommonAlertPopData(obj =>
                                                         {
                                                             bool result = (bool)obj;
                                                             if (result)
                                                             {
                                                                 OnPlayOrStopTask(null);
                                                             }
                                                         }, null,"网络异常，无法下载", "重试", "取消");
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
            }
            else if (PlatformManager.GetNetworkType() == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                CommonAlertPopData alertData = new CommonAlertPopData(obj =>
                                                         {
                                                             bool result = (bool)obj;
                                                             if (result)
                                                             {
                                                                 OnPlayOrStopTask(null);
                                                             }
                                                         }, null,"网络异常，无法下载", "重试", "取消");
                YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(YKPopViewType.CommonAlert, alertData);
            }
            else
            {
                // The task is re-added before it is started; ReAddTask otherwise runs the same
                // space and network checks as StartTask.
                _task.ReAdd();
                _task.Start();
            }
        }

        public void SetDownloadingData(VideoDownloadTask data , int startIndex)
        {
            _task = data;
            _taskInfo = _task.GetTaskInfo();
            _posterIndex = startIndex;

            // The status runs first so that the button and speed label match the new task before
            // the other text is set.
            SetVideoStatus();
            _memorySizeText.text = GetSizeInfoStr();
            _posterTitleText.text = _taskInfo.title;
            // The episode line is shown only when episodeId differs from albumId. Its two parts
            // are joined by a non-breaking space.
            if (_taskInfo.episodeId != _taskInfo.albumId)
            {
                _posterDesText.enabled = true;
                _posterDesText.text = string.Format("{0}\u00A0{1}",_taskInfo.episodeNumInfo, _taskInfo.episodeSubName);
            }
            else
            {
                _posterDesText.enabled = false;
            }
            sizeSliderValue = _taskInfo.percentExact / 100.0f;

            SetPoster();

            // Cards are reused across pages, so selection is read back from the shared page data
            // instead of kept per card.
            selected = _downloadData.IsSelectedTaskItem(_task);
            SetCornerIconAndText();
        }

        void SetPoster()
        {            
            string url = ImageUtils.GetImageUrl( _taskInfo.episodePic, ImageUtils.ImageType.Size480x270);
            string imgKey = ImageUtils.GenerateImageKey((ulong)_taskInfo.albumId, url);
            
            // The placeholder is shown until a usable texture arrives. If the URL or key is empty,
            // the method logs and the placeholder stays.
            _emptyIcon.enabled = true;
            _posterCard.enabled = false;

            if (string.IsNullOrEmpty(imgKey) || string.IsNullOrEmpty(url))
            {
                DordatorLog.LogError("zqm", string.Format("task ({0}) has null pic url ", _taskInfo.albumId), false);
                return;
            }

            // Each call takes a fresh token, which makes every earlier pending request stale.
            _token = ImageMgrMono.Inst.GetToken();
            ImageMgrMono.Inst.PrepareTexture(_token, imgKey, url, this.PosterTextureCallback, _taskInfo.albumId);
        }

        void PosterTextureCallback(uint token, ImageRef imgRef, PosterImageFlag imageFlag, System.Object qpid)
        {
            // A card blanked while its request was pending does not show the late texture.
            if (_isEmpty)
            {
                return;
            }
            if (_token != token)
            {
                DordatorLog.LogWarning("CardElement, callback holds diffent Token. Ignore");
                return;
            }

            try
            {
                // The Unity null comparison also catches a destroyed component or object.
                if (this == null || this.gameObject == null || _posterCard == null)
                {
                    return;
                }

                // LoadingTexutre and None bring no texture. Outside release mode the poster is
                // tinted red so these cases are visible.
                if (imageFlag == PosterImageFlag.LoadingTexutre || imageFlag == PosterImageFlag.None)
                {
                    if (!DORDATORReleaseMode.Ins.IsRelease)
                    {
                        _posterCard.color = Color.red;
                    }
                    return;
                }

                if (imgRef == null)
                {
                    return;
                }

                _emptyIcon.enabled = false;
                _posterCard.enabled = true;
                _posterCard.texture = imgRef.Ref();
                _posterCard.texture.wrapMode = TextureWrapMode.Clamp;

            }
            catch (System.NullReferenceException err)
            {
                DordatorLog.LogError("PosterTextureCallback exception ==========" + err.Message);
            }
        }

        public void SetVideoStatus()
        {
            if (_taskInfo == null)
            {
                return;
            }
            // Reset on every call so the red from an earlier failure state does not carry into a
            // normal state.
            _downloadSpeedText.color = _normalColor;
            switch (_taskInfo.UiStatus)
            {
                // Running states show the live speed and the pause icon, which makes the button
                // pause the task.
                case VideoDownloadTaskUIStatus.Idle:
                case VideoDownloadTaskUIStatus.Started:
                case VideoDownloadTaskUIStatus.Checking:
                    _downloadSpeedText.text = GetSpeedInfoStr();
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.pauseDownloadIcon);
                    _taskIsPause = false;
                    break;
                case VideoDownloadTaskUIStatus.Waiting:
                    _downloadSpeedText.text = _waitingStr;
                    _taskIsPause = true;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.Paused:
                    _downloadSpeedText.text = _pauseStr;
                    _taskIsPause = true;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                // Complete clears the label but leaves the button icon as it was.
                case VideoDownloadTaskUIStatus.Complete:
                    _downloadSpeedText.text = string.Empty;
                    _taskIsPause = true;
                    break;
                case VideoDownloadTaskUIStatus.Error:
                    _downloadSpeedText.text = _failStr;
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.AddTaskFaile:
                    _downloadSpeedText.text = _addFailStr;
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.OnlyVipAllow:
                    _downloadSpeedText.text = _onlyVipStr;
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.EmptyBitStream:
                    _downloadSpeedText.text = _nullBitStream;
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.VipBitStream:
                    _downloadSpeedText.text = _vipBitStream;
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                // These three states show the raw status name as the label text.
                case VideoDownloadTaskUIStatus.ScTaskNull:
                    _downloadSpeedText.text = "ScTaskNull";
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.DownloaderMgrNull:
                    _downloadSpeedText.text = "DownloaderMgrNull";
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
                case VideoDownloadTaskUIStatus.InvalidParam:
                    _downloadSpeedText.text = "InvalidParam";
                    _taskIsPause = true;
                    _downloadSpeedText.color = _redColor;
                    _downloadBtnIcon.sprite = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.startDownloadIcon);
                    break;
            }
        }

        private string GetSizeInfoStr()
        {
            string sizeInfoStr = string.Empty;
            // Example: a fileSize of 209715200 divided by 1024 × 1024 gives a size of 200.
            var size = _taskInfo.fileSize / (1024 * 1024);
            if (_taskInfo.DataStatus == DownloadState.DownloadState_COMPLETE)
            {
                sizeInfoStr = size + "M";
            }
            else
            {
                // percentExact is scaled so that 10000 means the whole file. With size 200 and
                // percentExact 2500, this gives 200 × 2500 / 10000 = "50.0M/200M".
                sizeInfoStr = string.Format("{0:F1}M/{1}M", size * _taskInfo.percentExact / 10000.0f, size);
            }

            return sizeInfoStr;
        }

        private string GetSpeedInfoStr()
        {
            var speed = _task.GetSpeed();
            int addSpeedValue = _taskInfo.addSpeedByVip;
            string speedStr = string.Empty;
            string addSpeedStr = string.Empty;

            // Speeds below 1024 are shown as K/S; otherwise they are divided by 1024 and shown
            // with one decimal, so 1536 becomes "1.5M/S".
            if(speed< 1024)
            {
                speedStr = speed + "K/S";
            }else
            {
                speedStr = string.Format("{0:F1}M/S", speed * 1.0f / 1024);
            }
            // Only a positive member bonus is appended, formatted with the same K/M rule and
            // wrapped in _speedStr.
            if(addSpeedValue>0)
            {
                if (addSpeedValue < 1024)
                {
                    addSpeedStr = addSpeedValue + "K/S";
                }
                else
                {
                    addSpeedStr = string.Format("{0:F1}M/S", addSpeedValue * 1.0f / 1024);
                }
                return string.Format(_speedStr, speedStr,addSpeedStr);
            }

            return speedStr;
        }

        private float sizeSliderValue
        {
            set
            {
                Vector2 sizeDelta = _speedBarHeadRect.sizeDelta;
                // The setter divides by 100 again, so callers pass percentExact / 100. For
                // example, percentExact 5000 gives a value of 50 and a head half as tall as the
                // background. Only the height changes.
                sizeDelta.y = (_speedBarBgRect.sizeDelta.y * value) /100.0f;
                _speedBarHeadRect.sizeDelta = sizeDelta;
            }
        }

        private void SetCornerIconAndText()
        {
            int cornerType = 0;
            _posterCornerBg.color = PosterColorUtils.GetDownloadPosterCornerColor(_taskInfo, false);
            _posterCornerText.text = PosterTextAndSizeUtils.GetDownloadMarkString(_taskInfo, false,out cornerType);
            _posterCornerText.color = PosterColorUtils.GetDownloadPosterCornerTextColor(_taskInfo, false);
            // The background is made as wide as the text plus 17, and both parts are shown only
            // when GetDownloadMarkString reports a corner type above 0.
            _posterCornerBg.rectTransform.sizeDelta = new Vector2(_posterCornerText.preferredWidth+17, _posterCornerBg.rectTransform.sizeDelta.y);
            _posterCornerBg.enabled = cornerType>0;
            _posterCornerText.enabled = cornerType > 0;
        }

        #region 编辑模式

        /// <summary>
        ///是否选中当前海报
        /// </summary>
        public bool selected
        {
            set
            {
                // The setter updates the field and the normal sprite only and does not inform the
                // shared data; OnSelected does that.
                _selected = value;
                
                Sprite s = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.selectedNormal);
                Sprite u = _downloadData.GetDefaultRes<Sprite>(DownloadResKey.unselectedNormal);
                _editIcon.sprite = value ? s : u;
            }

            get
            {
                return _selected;
            }
        }
        

        public void RefreshEditView()
        {
            // All four edit parts follow one rule: visible only for a non-empty card while the
            // page is in edit mode.
            _editBg.enabled = !_isEmpty && _downloadData.isEditModel;
            _editBox.enabled = !_isEmpty && _downloadData.isEditModel;
            _editIcon.enabled = !_isEmpty && _downloadData.isEditModel;
            _editSelectBox.enabled = !_isEmpty && _downloadData.isEditModel;
        }

        /// <summary>
        /// 选中状态发生改变
        /// </summary>
        private void OnTaskSelectChange()
        {
            // Raised for any selection change in the shared data, so the card re-reads the state
            // for its own task.
            selected = _downloadData.IsSelectedTaskItem(_task);
        }

        #endregion
        
        public void SetEmpty(bool isEmpty)
        {
            // _isEmpty is set first so that RefreshEditView below hides the edit parts.
            _isEmpty = isEmpty;
            if (isEmpty)
            {
                _posterCornerText.text = string.Empty;
                _posterTitleText.text = string.Empty;
                _posterDesText.text = string.Empty;
                _memorySizeText.text = string.Empty;
                RefreshEditView();
                // Deselects the card locally only; the shared selection list is not changed.
                selected = false;
                _emptyIcon.enabled = false;
            }

            // DownloadPageItem calls SetEmpty(false) before SetDownloadingData, so SetPoster then
            // hides the poster again and shows the placeholder until the texture loads.
            _posterCard.enabled = !isEmpty;
            _posterCornerBg.enabled = !isEmpty;
            _posterCornerText.enabled = !isEmpty;
            _speedBarBg.enabled = !isEmpty;
            _speedBarHead.enabled = !isEmpty;
            _downloadBtnBg.enabled = !isEmpty;
            _playOrStopButton.enabled = !isEmpty;
            _downloadBtnIcon.enabled = !isEmpty;
            _posterTitleText.enabled = !isEmpty;
            _posterDesText.enabled = !isEmpty;
            _downloadSpeedText.enabled = !isEmpty;
            _memorySizeText.enabled = !isEmpty;
        }

        public void NotLogin()
        {
        }

        public void HasLogin()
        {
            
        }

        public void LoginFailed(object param)
        {
            
        }

        public void LoginSuccessful(object param)
        {
        }

        public void LoginSuccessfulExit(object param)
        {
            // A completed login reported through the login interface continues the pending start
            // or re-add without an offline check.
            OnLoginSuccess();
        }
    }
}
