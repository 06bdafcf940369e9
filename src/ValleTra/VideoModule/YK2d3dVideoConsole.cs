/*
 * Drives the 2D/3D video player console. It takes the scene references from
 * YK2d3dVideoConsoleUIData, hands each button, slider or widget to its own controller, and passes
 * the base console's lifecycle on to those controllers. OnInitConsoleMain binds the UI once.
 * BindManager later gives each controller its own view of the playback manager through an
 * interface cast, and RefreshController and ShutDown walk the same controllers in turn. Before the
 * console opens, DoUILayoutBeforeRefresh offsets the top rows and shrinks the background by 45
 * units for each hidden barrage or skip row, then places the visible function icons and divider
 * lines using ViewUtil.CalcPos.
 */
using ValleTra.YKUI;
using Debug = ValleTra.DordatorLog;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// RequireComponent makes Unity keep a YK2d3dVideoConsoleUIData on the same GameObject;
    /// OnInitConsoleMain expects mUIData to be of that type.
    /// </summary>
    [RequireComponent(typeof(YK2d3dVideoConsoleUIData))]
    public class YK2d3dVideoConsole : YKBaseVideoConsole, IStreamInterface, IZoomInterface
    {
        /// <summary>
        /// Tag passed to every debug and error log written by this console.
        /// </summary>
        public const string LOG_TAG = "2dconsole";

        /// <summary>
        /// ui
        /// </summary>
        private YK2d3dVideoConsoleUIData _2d3dUIData;


        #region 功能控制器
        /// <summary>
        /// 缩放
        /// </summary>
        private ZoomController mZoomController = new ZoomController();

        /// <summary>
        /// 亮度
        /// </summary>
        private BrightnessController mBrightnessController = new BrightnessController();

        /// <summary>
        /// 声音
        /// </summary>
        private VolumeController mVolumeController = new VolumeController();

        /// <summary>
        /// 进度
        /// </summary>
        private YK_ProgressWidget mProgressWigetController;

        /// <summary>
        /// 播放暂停
        /// </summary>
        private PlayPauseController mPlayPauseController = new PlayPauseController();

        /// <summary>
        /// 下一个播放
        /// </summary>
        private NextBtnController mNextBtnController = new NextBtnController();

        /// <summary>
        /// 杜比
        /// </summary>
        private DoBiController mDobiController = new DoBiController();

        /// <summary>
        /// 锁
        /// </summary>
        private LockController mLockController = new LockController();

        /// <summary>
        /// 流
        /// </summary>
        private StreamController mStreamController = new StreamController();

        /// <summary>
        /// 弹幕
        /// </summary>
        private BarrageController mBarrageController = new BarrageController();

        /// <summary>
        /// 跳过片头片尾
        /// </summary>
        private SkipHeaderAndTailerController mSkipHeaderAndTailerController = new SkipHeaderAndTailerController();

        /// <summary>
        /// 弹幕按钮
        /// </summary>
        private SendBarrageController mSendBarrageController = new SendBarrageController();

        /// <summary>
        /// 和主播聊天
        /// </summary>
        private SendChatController mChatController = new SendChatController();

        /// <summary>
        /// 分支操作
        /// </summary>
        private BranchController mBranchController = new BranchController();

        /// <summary>
        /// 插播操作
        /// </summary>
        private InterstitialController mInterstitialController = new InterstitialController();

        /// <summary>
        /// 退出按钮
        /// </summary>
        private QuitController mQuitController = new QuitController();
        #endregion

        /// <summary>
        /// 弹幕源接口
        /// </summary>
        private IVideoBarrageSource mBarrageSource;
        /// <summary>
        /// 数据
        /// </summary>
        private ValleTra.YKUI.YKVideoPlayPageData _pageData;
        /// <summary>
        /// 试听位置数据集合
        /// </summary>
        private Vector3[] _uiPos;

        /// <summary>
        /// 顶部位置数据集合
        /// </summary>
        private Vector3[] _uiHeadPos;

        /// <summary>
        /// ------重用对象-----
        /// </summary>
        private Vector3 _bgSize = Vector3.zero;
        /// <summary>
        /// Scratch vector reused by DoUILayoutBeforeRefresh and SetUiListPos so that no new vector
        /// is made per element; its value only holds until the next Set call.
        /// </summary>
        private Vector3 _tempPos = Vector3.zero;
        /// <summary>
        /// Scratch value for the anchored positions written in ShowBtns.
        /// </summary>
        private Vector2 _anchoredPosition = Vector2.zero;
        /// <summary>
        /// Size given to the background of every visible icon in ShowBtns, 57 by 57 units.
        /// </summary>
        private Vector2 _sizeDobi = new Vector2(57, 57);

        #region 初始化


        /// <summary>
        /// 初始化控制台
        /// </summary>
        protected override void OnInitConsoleMain()
        {
            base.OnInitConsoleMain();
            // Every following line relies on mUIData being a YK2d3dVideoConsoleUIData; the as cast
            // gives null otherwise.
            _2d3dUIData = mUIData as YK2d3dVideoConsoleUIData;

            // The positions and background size set in the scene are captured here, before any
            // layout pass, because DoUILayoutBeforeRefresh always offsets from these saved values
            // rather than from the current ones, so repeated layouts do not add up.
            InitUiPos();
            InitUiHeadPos();

            // 锁
            mLockController.BindUI(_2d3dUIData.mLockBtn, _2d3dUIData.mLockIcon);
            // 杜比
            mDobiController.BindUI(_2d3dUIData.mDoBiBtn, _2d3dUIData.mDoBiIcon, _2d3dUIData.mDoBiVipCorner);
            // 退出
            mQuitController.BindUI(_2d3dUIData.mQuitBtn);
            // 播放暂停
            mPlayPauseController.BindUI(_2d3dUIData.mPlayBtn);
            // 切换流
            mStreamController.BindUI(_2d3dUIData.mBitStreamBtn, _2d3dUIData.mBitStreamForcusObject, _2d3dUIData.mBitStreamFocus);
            mStreamController.BindStreamRoot(_2d3dUIData.mBitStreamRoot);
            // 下一个
            mNextBtnController.BindUI(_2d3dUIData.mNextBtn, _2d3dUIData.mNextBtnRawImage, _2d3dUIData.mNextBtnTitle, _2d3dUIData.mNextBtnGameObject,
                _2d3dUIData.mNextFocus, CheckAutoHide, _2d3dUIData.mNextBtnMask, _2d3dUIData.mNextDefaultLogo);
            // The next-episode object is switched off right after binding, so it starts hidden.
            _2d3dUIData.mNextBtnGameObject.SetActiveBetter(false);
            // 分支
            mBranchController.BindUI(_2d3dUIData.mBranchBtn);
            // 插播
            mInterstitialController.BindUI(_2d3dUIData.mInterstitialBtn, _2d3dUIData.mInterstitialIcon);
            // 弹幕
            mBarrageController.BindUI(_2d3dUIData.mBarrageClose, _2d3dUIData.mBarrageOpen, _2d3dUIData.mWindowBg);
            mSendBarrageController.BindUI(_2d3dUIData.mSendBarrageBtn);
            mChatController.BindUI(_2d3dUIData.mSendChatBtn);
            // 进度
            _2d3dUIData.mProgressWidget.InitProgressWidget();
            // The progress widget acts as its own controller: the field simply holds the widget
            // after InitProgressWidget, so it is null until this line has run.
            mProgressWigetController = _2d3dUIData.mProgressWidget;
            // 视野缩放
            _2d3dUIData.mZoom.InitComponent();
            mZoomController.BindUI(_2d3dUIData.mZoom);
            // 音量
            _2d3dUIData.mVolume.InitComponent();
            mVolumeController.BindUI(_2d3dUIData.mVolume);
            // 亮度
            _2d3dUIData.mBrightness.InitComponent();
            mBrightnessController.BindUI(_2d3dUIData.mBrightness);

            mSkipHeaderAndTailerController.BindUI(_2d3dUIData.mSkipHeaderAndTailerClose, _2d3dUIData.mSkipHeaderAndTailerOpen, _2d3dUIData.mSkipBg);

            Debug.LogDebug(LOG_TAG, YKDebugLogPrefix.s_refactorConsoleUI + ", Init 2d3d console");

            // Records the console's local depth, its straight-line distance from the main camera
            // and, in degrees, the angle between the camera-to-console vector and world forward;
            // with the camera at the origin and the console at (0, 0, 2), the angle is 0 and the
            // distance 2.
            mDisToCamera = mTrs.localPosition.z;
            Vector3 v = mTrs.position - ScriptManager.GetInstance().CameraController.CameraView.MainCameraTf.position;
            defalutRot = Vector3.Angle(v, Vector3.forward);
            mTestDisToCamera = v.magnitude;
        }
        /// <summary>
        /// Runs OnInit on the Dolby, play/pause and lock controllers only; no other controller gets
        /// an OnInit call from this class.
        /// </summary>
        public override void CreateConsole()
        {
            mDobiController.OnInit();
            mPlayPauseController.OnInit();
            mLockController.OnInit();

        }
        #endregion

        #region 绑定数据源
        /// <summary>
        /// 绑定数据源
        /// </summary>
        /// <param name="manager"></param>
        public override void BindManager(YKSubVideoPlayBaseManager manager)
        {
            Debug.LogDebug(LOG_TAG, "BindManager");
            base.BindManager(manager);
            // Each controller receives the manager through an as cast, so a manager lacking an
            // interface leaves that controller with a null source; brightness and lock take the
            // manager directly, and volume is bound with null.
            mZoomController.BindSource(manager as IZoomSource);
            mBrightnessController.BindSource(manager);
            mVolumeController.BindSource(null);
            mPlayPauseController.BindSource(manager as IVideoPlayPauseSource);
            mDobiController.BindSource(manager as IVideoDoBiSource);
            mSkipHeaderAndTailerController.BindSource(manager as ISkipHeaderAndTailerSource);
            mLockController.BindSource(manager);
            mProgressWigetController.BindSource(manager as IProgressSource);
            mStreamController.BindSource(manager as IStreamSource);
            mBarrageController.BindSource(manager as IVideoBarrageSource);
            mSendBarrageController.BindSource(manager as ISendBarrageSource);
            mChatController.BindSource(manager as ISendChatSource);
            // Kept so DoUILayoutBeforeRefresh can ask whether the barrage switch row is shown; it
            // stays null when the manager is not an IVideoBarrageSource.
            mBarrageSource = manager as IVideoBarrageSource;

            mNextBtnController.BindSource(manager as IVideoNextSource);
            mBranchController.BindSource(manager as IVideoBranchSource);
            mInterstitialController.BindSource(manager as IVideoInterstitialSource);
            mQuitController.BindSource(manager as IQuitSource);
            // RefreshPosition, from the base console, runs only after every controller has its
            // source.
            RefreshPosition();
        }

        public override void UnBindManager()
        {
            // Only the base unbinding runs; no controller is given a new source here.
            base.UnBindManager();
        }






        #endregion

        #region 刷新显示状态控制
        /// <summary>
        /// 刷新控制器状态
        /// </summary>
        protected override void RefreshController()
        {
            Debug.LogDebug(LOG_TAG, "RefreshController");
            // Guards against refreshing before BindManager: with no console source it logs an
            // error and returns before the base refresh or any controller refresh.
            if (mConsoleSource == null)
            {
                Debug.LogError(LOG_TAG, "before RefreshController must BindManager");
                return;
            }
            base.RefreshController();
            // Controllers refresh one after another in a fixed order, all after the base class.
            mZoomController.Refresh();
            mBrightnessController.Refresh();
            mVolumeController.Refresh();
            mPlayPauseController.Refresh();
            mDobiController.Refresh();
            mLockController.Refresh();
            mProgressWigetController.Refresh();
            mStreamController.Refresh();

            mBarrageController.Refresh();
            mSkipHeaderAndTailerController.Refresh();
            mSendBarrageController.Refresh();
            mChatController.Refresh();
            mNextBtnController.Refresh();
            mBranchController.Refresh();
            mInterstitialController.Refresh();
            mQuitController.Refresh();
        }

        /// <summary>
        /// 条过关
        /// </summary>
        public override void ShutDown()
        {
            // The base console shuts down first, then each controller in turn.
            Debug.LogDebug(LOG_TAG, "ShutDown");

            //主控制条过关
            base.ShutDown();

            //视野缩放
            mZoomController.ShutDown();
            //屏幕亮度
            mBrightnessController.ShutDown();
            //屏幕声量
            mVolumeController.ShutDown();
            //播放暂停
            mPlayPauseController.ShutDown();
            //杜比
            mDobiController.ShutDown();
            //屏幕锁
            mLockController.ShutDown();
            //进度条
            mProgressWigetController.ShutDown();
            //流的切换
            mStreamController.ShutDown();
            //弹幕
            mBarrageController.ShutDown();
            // The skip intro/outro controller shuts down between the barrage and send-barrage
            // controllers, the same place it has in RefreshController.
            mSkipHeaderAndTailerController.ShutDown();
            //弹幕按钮
            mSendBarrageController.ShutDown();
            //和主播聊天
            mChatController.ShutDown();
            //分支
            mBranchController.ShutDown();
            //插播
            mInterstitialController.ShutDown();
            //退出
            mQuitController.ShutDown();
        }

        #endregion

        #region 刷新界面状态

        /// <summary>
        /// This and the following single-controller refresh methods update one control without the
        /// full RefreshController pass.
        /// </summary>
        public override void RefreshPlayStatus()
        {
            if (mPlayPauseController != null)
            {
                mPlayPauseController.Refresh();
            }
        }

        /// <summary>
        /// 刷新杜比状态
        /// </summary>
        public void RefreshDobiStatus()
        {
            if (mDobiController != null)
                mDobiController.Refresh();
        }

        /// <summary>
        /// 刷新镜头
        /// </summary>
        public void UpdateZoomSize()
        {
            if (mZoomController != null)
            {
                mZoomController.Refresh();
            }
        }

        /// <summary>
        /// 刷新码流
        /// </summary>
        public void UpdateStreamList()
        {
            if (mStreamController != null)
            {
                mStreamController.Refresh();
            }
        }

        #endregion

        #region 进度条
        /// <summary>
        /// Forwarded to the progress widget, which is null until OnInitConsoleMain has run;
        /// OnVideoPlay also calls this.
        /// </summary>
        public override void OnVideoProgressChanged()
        {
            if (mProgressWigetController != null)
            {
                mProgressWigetController.OnVideoProgressChanged();
            }
        }

        protected override void OnVideoPlayProgressTypeChanged(object param)
        {
            // The check on _2d3dUIData skips the redraw when the console was never initialised.
            if (_2d3dUIData != null)
            {
                _2d3dUIData.mProgressWidget.RefreshVideoProgressType();
            }
        }
        #endregion

        #region 片头片尾 相关逻辑
        /// <summary>
        /// Redraws the intro/outro marks on the progress bar; OnVideoPlay does the same.
        /// </summary>
        protected override void OnVideoHeaderAndTailerRefresh(object param)
        {
            if (_2d3dUIData != null)
            {
                _2d3dUIData.mProgressWidget.RefreshHeaderAndTailerMark();
            }
        }
        #endregion

        #region 视频播放状态

        protected override void OnVideoDoExceptionUI(object param)
        {
            Debug.LogDebug(LOG_TAG, "OnVideoDoExceptionUI");
            // After the base handling, progress input and the play, send-barrage, stream and chat
            // buttons are disabled, with the disabled icon shown for play, send-barrage and chat.
            base.OnVideoDoExceptionUI(param);
            mProgressWigetController.EnableInput = false;
            mPlayPauseController.EnableButton(false);
            mPlayPauseController.UpdateIconDisable();
            mSendBarrageController.EnableButton(false);
            mSendBarrageController.UpdateIconDisable();
            mStreamController.EnableButton(false);
            mChatController.EnableButton(false);
            mChatController.UpdateIconDisable();
        }

        /// <summary>
        /// 进入视频
        /// </summary>
        protected override void OnVideoEnter(bool isSameToPreVideo)
        {
            Debug.LogDebug(LOG_TAG, "OnVideoEnter");
            // Re-enables the play button and progress input that OnVideoDoExceptionUI switched
            // off.
            mPlayPauseController.EnableButton(true);
            mProgressWigetController.EnableInput = true;
        }

        /// <summary>
        /// Brings the progress display up to date and redraws the intro/outro marks on each play
        /// event.
        /// </summary>
        protected override void OnVideoPlay(object param)
        {
            //改变进度
            OnVideoProgressChanged();

            if (_2d3dUIData != null)
            {
                _2d3dUIData.mProgressWidget.RefreshHeaderAndTailerMark();
            }
        }

        #endregion

        protected override bool EnableRelativeToCamera
        {
            // True only when the lock controller's GetLockStatus is true; false if the lock
            // controller is null.
            get { return mLockController == null ? false : mLockController.GetLockStatus; }
        }

        #region 显示UI控制


        /// <summary>
        /// 显示 控制台
        /// </summary>
        public override void ShowConsole()
        {
            // Position is refreshed before the base show; the GameObject is then activated through
            // the layer-changing helper and the stream focus object is hidden.
            RefreshPosition();

            base.ShowConsole();
            YKViewHelper.SetActiveUseChangeLayer(mGameObject, true);
            _2d3dUIData.mBitStreamForcusObject.SetActive(false);

            if (mConsoleSource != null)
            {
                // The stream button is enabled only when the console source allows setting
                // controls; with no source it keeps its previous state.
                _2d3dUIData.mBitStreamBtn.EnableBtn(mConsoleSource.IfEnableSettingControl());
            }
        }

        /// <summary>
        /// 隐藏 控制台
        /// </summary>
        public override void HideConsole()
        {

            base.HideConsole();
            // Deactivates the console GameObject through the same layer-changing helper that
            // ShowConsole uses.
            YKViewHelper.SetActiveUseChangeLayer(mGameObject, false);
        }


        /// <summary>
        /// UI开启前的界面布局宽高调整
        /// </summary>
        protected override void DoUILayoutBeforeRefresh()
        {
            // False when the skip controller is missing; otherwise its switch decides whether the
            // skip row is shown.
            bool ifShowSkip = mSkipHeaderAndTailerController != null && mSkipHeaderAndTailerController.IfShowSkipHeaderAndTrailSwitch();
            // The switch is read from mBarrageSource, which is null before BindManager or when the
            // manager has no barrage source.
            bool ifShowBarrage = mBarrageSource != null && mBarrageSource.IfShowBarrageSwitch();

            // offset collects -45 for each hidden row: 0 with both rows shown, -45 with one
            // hidden, -90 with both hidden.
            float offset = 0;
            if (ifShowBarrage)
            {
                //显示弹幕
                SetBarrageUiListActive(true);
            }
            else
            {
                //不显示
                SetBarrageUiListActive(false);
                offset -= 45;
            }

            // HearTrailUi
            SetUiListPos(_2d3dUIData.HeadTrailUiTransList.Transforms, _uiHeadPos, offset);

            // The skip row was positioned above using only the barrage part of offset; the
            // NoBarrageTop rows below it take both parts.
            if (ifShowSkip)
            {
                SeUiListActive(_2d3dUIData.HeadTrailUiList.objects, true);
            }
            else
            {
                SeUiListActive(_2d3dUIData.HeadTrailUiList.objects, false);
                offset -= 45;
            }

            // With the barrage row hidden and the skip row shown, both lists get -45; with both
            // hidden, the skip-row items get -45 and these items -90.
            SetUiListPos(_2d3dUIData.NoBarrageTopUiTransList.Transforms, _uiPos, offset);

            // The background height shrinks by the same total: a saved size of (600, 300) with
            // both rows hidden becomes (600, 210).
            _tempPos.Set(_bgSize.x, _bgSize.y + offset, _bgSize.z);
            _2d3dUIData.Bg.sizeDelta = _tempPos;

            //设置项碰撞 重设
            Vector3 center = new Vector3(0, (_tempPos.y + 10f) * 0.5f, 0.01f);
            // The setting focus collider is rebuilt to match: its height is the background height
            // plus 10, with its centre at half that, so a height of 210 gives size (300, 220,
            // 0.01) centred at y 110.
            Vector3 size = new Vector3(300, _tempPos.y + 10f, 0.01f);

            _2d3dUIData.mSettingFocus.SetBoxCollider(center, size);

            // Button layout and the setting arrow run last, after the rows have moved, since the
            // arrow copies the world position of SettingArrowPosFlag.
            ShowBtns();
            SetSettingArrowIconPos();
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// Fetched from YkDataManager on first read and then cached; because the null check runs on
        /// each access, a lookup that returned null is tried again next time.
        /// </summary>
        private YKVideoPlayPageData PageData
        {
            get
            {
                if (_pageData == null)
                {
                    _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }

                return _pageData;
            }
        }



        /// <summary>
        /// 初始化试听组件位置信息
        /// </summary>
        private void InitUiPos()
        {
            // Saves each NoBarrageTop transform's local position, index for index, plus the
            // background's sizeDelta; SetUiListPos later reads them by the same index, so the
            // transform list must not change length afterwards.
            Transform[] trans = _2d3dUIData.NoBarrageTopUiTransList.Transforms;
            _uiPos = new Vector3[trans.Length];
            for (int i = 0, length = trans.Length; i < length; i++)
            {
                _uiPos[i] = trans[i].localPosition;
            }

            _bgSize = _2d3dUIData.Bg.sizeDelta;
        }

        private void InitUiHeadPos()
        {
            // Same capture for the skip-row transforms into _uiHeadPos.
            Transform[] trans = _2d3dUIData.HeadTrailUiTransList.Transforms;
            _uiHeadPos = new Vector3[trans.Length];
            for (int i = 0, length = trans.Length; i < length; i++)
            {
                _uiHeadPos[i] = trans[i].localPosition;
            }
        }

        /// <summary>
        /// 设置设置按钮位置
        /// </summary>
        protected void SetSettingArrowIconPos()
        {
            // Copies the flag's world position onto the arrow, so the arrow follows wherever the
            // layout moved the flag.
            _2d3dUIData.SettingArrowPos.position = _2d3dUIData.SettingArrowPosFlag.position;
        }

        /// <summary>
        /// 改变显示状态
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isShow"></param>
        private void IsShowUIBtn(int index, bool isShow)
        {
            // Toggles the icon, its background and its tip at the same index, so index must be
            // valid in all three arrays.
            _2d3dUIData.Icons[index].gameObject.SetActiveBetter(isShow);
            _2d3dUIData.IconBgs[index].gameObject.SetActiveBetter(isShow);
            _2d3dUIData.Tips[index].gameObject.SetActiveBetter(isShow);
        }

        protected void ShowBtns()
        {
            bool showIcon = false;
            // Only slots 1, 2, 3, 6 and 7 are switched here; any other icon keeps its current
            // active state and is still counted and laid out below.
            int index = 1;

            // 杜比
            mDobiController.Interactable = mDobiController.IfSupportDolbySwitch();

            // 暂停播放
            mPlayPauseController.Interactable = mPlayPauseController.IfSupportPlaySwitch();

            //分支按钮
            showIcon = mBranchController.IfShowBranchSwitchButton();
            index = 1;
            IsShowUIBtn(index, showIcon);

            //插播按钮
            showIcon = mInterstitialController.IfShowInterstitialSwitchButton();
            index = 2;
            IsShowUIBtn(index, showIcon);

            //下一个
            showIcon = mNextBtnController.IfShowNextSwitchButton();
            index = 3;
            // The next-episode slot toggles only its icon and background; its tip keeps its
            // current state.
            _2d3dUIData.Icons[index].gameObject.SetActiveBetter(showIcon);
            _2d3dUIData.IconBgs[index].gameObject.SetActiveBetter(showIcon);

            //发弹幕
            showIcon = mSendBarrageController.IfShowSendBarrageButton();
            index = 6;
            IsShowUIBtn(index, showIcon);
            //发送主播消息
            showIcon = mChatController.IfShowSendBarrageButton();
            index = 7;
            IsShowUIBtn(index, showIcon);

            // Counts the active icons after the toggles above, for example 4 when slots 0, 1, 3
            // and 6 are active.
            int showCount = 0;
            foreach (var item in _2d3dUIData.Icons)
            {
                if (item.gameObject.activeSelf)
                {
                    showCount++;
                }
            }

            //显示的按钮数量
            Vector2 bgSize = _sizeDobi;
            int gapCount = 56;
            // CalcPos is called with the visible count and gapCount 56, and the loop hands the
            // results out in reverse: with slots 0, 1, 3 and 6 active, slot 0 takes flags[3], slot
            // 1 flags[2], slot 3 flags[1] and slot 6 flags[0].
            float[] flags = ViewUtil.CalcPos(showCount, gapCount);
            for (int i = 0, j = 0; i < _2d3dUIData.Icons.Length; i++)
            {
                // Hidden slots are skipped without advancing j, so j counts only the visible icons
                // placed so far.
                if (j >= showCount || !_2d3dUIData.Icons[i].gameObject.activeSelf)
                    continue;
                // Icon, background and tip share the new x while each keeps its own y; backgrounds
                // are also resized to _sizeDobi.
                _anchoredPosition.Set(flags[showCount - j - 1], _2d3dUIData.Icons[i].anchoredPosition.y);
                _2d3dUIData.Icons[i].anchoredPosition = _anchoredPosition;
                _2d3dUIData.IconBgs[i].anchoredPosition = _anchoredPosition;
                _2d3dUIData.IconBgs[i].sizeDelta = bgSize;

                _anchoredPosition.Set(flags[showCount - j - 1], _2d3dUIData.Tips[i].anchoredPosition.y);
                _2d3dUIData.Tips[i].anchoredPosition = _anchoredPosition;

                j++;
            }

            int lineCount = showCount - 1;
            float[] lineFlags = ViewUtil.CalcPos(lineCount, gapCount);

            for (int m = 0, n = _2d3dUIData.Lines.Length; m < n; m++)
            {
                if (m < lineCount)
                {
                    _2d3dUIData.Lines[m].gameObject.SetActiveBetter(true);
                    _anchoredPosition.Set(lineFlags[m], _2d3dUIData.Lines[m].anchoredPosition.y);
                    _2d3dUIData.Lines[m].anchoredPosition = _anchoredPosition;
                }
                else
                {
                    _2d3dUIData.Lines[m].gameObject.SetActiveBetter(false);
                }
            }
        }


        /// <summary>
        /// 设置弹幕Ui组件是否活跃
        /// </summary>
        /// <param name="value"></param>
        private void SetBarrageUiListActive(bool value)
        {
            // Activates or deactivates every object in the barrage row list.
            GameObject[] objects = _2d3dUIData.BarrageUiList.objects;
            for (int i = 0, length = objects.Length; i < length; i++)
            {
                objects[i].SetActiveBetter(value);
            }

        }

        /// <summary>
        /// 设置试听位置信息
        /// </summary>
        /// <param name="trans"></param>
        private void SetUiListPos(Transform[] trans, Vector3[] defaultVc3, float add)
        {
            // Each transform is set to its saved position with add applied to y only; defaultVc3
            // must have at least as many entries as trans.
            for (int i = 0, length = trans.Length; i < length; i++)
            {
                _tempPos.Set(defaultVc3[i].x, defaultVc3[i].y + add, defaultVc3[i].z);
                trans[i].localPosition = _tempPos;
            }
        }

        /// <summary>
        /// 显示隐藏game object
        /// </summary>
        private void SeUiListActive(GameObject[] gos, bool value)
        {
            // Sets the active state of every object in gos.
            for (int i = 0, length = gos.Length; i < length; i++)
            {
                gos[i].SetActiveBetter(value);
            }
        }

        #endregion

        #region 注册监听事件

        protected override void RegisterEvent()
        {
            // Only the base registrations apply; this console adds no listeners of its own.
            base.RegisterEvent();

        }

        protected override void UnRegisterEvent()
        {
            base.UnRegisterEvent();

        }
        #endregion

        public override VideoConsoleType GetConsoleType()
        {
            // Identifies this console as the 2D/3D type.
            return VideoConsoleType._2d3dConsole;
        }
    }
}
