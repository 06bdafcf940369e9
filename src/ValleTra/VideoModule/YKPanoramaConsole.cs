/*
 * Drives the control console shown over panoramic video. It owns one controller object per
 * control, ties each controller to a widget from YKPanoramaConsoleUIData in OnInitConsoleMain and
 * to the playback manager in BindManager, and then fans refresh, disable and shut-down calls out
 * to them. OnInitConsoleMain must run before BindManager, because BindManager uses
 * mProgressWigetController, which only init assigns. On each layout pass, DoUILayoutBeforeRefresh
 * moves the barrage and head/tail setting rows relative to the positions captured at init and
 * resizes the settings background. ShowBtns then decides which buttons are visible and spreads
 * them evenly along the row, with a separator line between each pair.
 */
namespace ValleTra.VideoModule
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class YKPanoramaConsole : YKBaseVideoConsole, IStreamInterface
    {
        /// <summary>
        /// Tag used by the RefreshController log calls, including the error logged when no manager
        /// is bound.
        /// </summary>
        public const string LOG_TAG = "360console";
        private YKPanoramaConsoleUIData panoramaUIData;
        /// <summary>
        /// Holds the same manager cast that mBarrageController receives, so the layout pass can ask
        /// it directly whether the barrage row should be shown.
        /// </summary>
        private IVideoBarrageSource mBarrageSource;
        /// <summary>
        /// Refers to the widget inside panoramaUIData rather than to a separately created
        /// controller, so it stays null until OnInitConsoleMain runs; BindManager,
        /// RefreshController and ShutDown all dereference it.
        /// </summary>
        private YK_ProgressWidget mProgressWigetController;
        private ValleTra.YKUI.YKVideoPlayPageData _pageData;
        /// <summary>
        /// Local positions of the NoBarrageTopUiTransList entries, captured once at init. Layout
        /// always offsets from these values, so repeated passes do not add up their shifts.
        /// </summary>
        private Vector3[] _uiPos;
        /// <summary>
        /// Local positions of the HeadTrailUiTransList entries, captured once at init and used as
        /// the base for the head/tail row offset.
        /// </summary>
        private Vector3[] _uiHeadPos;

        /// <summary>
        /// Every controller is constructed with the console, so these fields are non-null from the
        /// start; each controller only becomes useful after BindUI and BindSource.
        /// </summary>
        private BrightnessController mBrightnessController = new BrightnessController();
        private VolumeController mVolumeController = new VolumeController();
        private PlayPauseController mPlayPauseController = new PlayPauseController();
        private DoBiController mDobiController = new DoBiController();
        private SendChatController mChatController = new SendChatController();
        private NextBtnController mNextBtnController = new NextBtnController();
        private StreamController mStreamController = new StreamController();
        private BarrageController mBarrageController = new BarrageController();
        private SkipHeaderAndTailerController mSkipHeaderAndTailerController = new SkipHeaderAndTailerController();
        /// <summary>
        /// Button order in this list matters, because ShowBtns addresses the buttons by fixed
        /// index; InitBtnList fills it.
        /// </summary>
        private List<YK_BtnConsoleWidget> mBtnList = new List<YK_BtnConsoleWidget>();
        private SendBarrageController mSendBarrageController = new SendBarrageController();
        private BranchController mBranchController = new BranchController();
        private InterstitialController mInterstitialController = new InterstitialController();
        private SkipGuideController mSkipGuideController = new SkipGuideController();
        private PlayAgainController mPlayAgainController = new PlayAgainController();
        private BackDefaultController mBackDefaultController = new BackDefaultController();
        private PlayGuideController mPlayGuideController = new PlayGuideController();
        private LockController mLockController = new LockController();
        private QuitController mQuitController = new QuitController();
        /// <summary>
        /// Size of the settings background captured at init. Each layout pass sets the background
        /// height to this height plus the negative row offset.
        /// </summary>
        private Vector3 _bgSize = Vector3.zero;

        /// <summary>
        /// Scratch vector shared by the layout helpers; each use sets all three components before
        /// the vector is assigned.
        /// </summary>
        private Vector3 _tempPos = Vector3.zero;
        private Vector2 _anchoredPosition = Vector2.zero;
        /// <summary>
        /// Size given to the background of every visible button in ShowBtns, whichever button it
        /// is.
        /// </summary>
        private Vector2 _sizeDobi = new Vector2(57f, 57f);

        public override VideoConsoleType GetConsoleType()
        {
            return VideoConsoleType.PanoramaConsole;
        }

        /// <summary>
        /// Only the Dobi, play/pause and lock controllers get OnInit; the other controllers are
        /// only bound.
        /// </summary>
        public override void CreateConsole()
        {
            this.mDobiController.OnInit();
            this.mPlayPauseController.OnInit();
            this.mLockController.OnInit();
        }

        /// <summary>
        /// Re-enables play/pause each time a video is entered, whether or not it is the same as the
        /// previous one. This undoes the disable in OnVideoDoExceptionUI.
        /// </summary>
        protected override void OnVideoEnter(bool isSameToPreVideo)
        {
            this.mPlayPauseController.EnableButton(true);
        }

        public override void RefreshPlayStatus()
        {
            if (this.mPlayPauseController != null)
            {
                this.mPlayPauseController.Refresh();
            }
        }

        public void UpdateStreamList()
        {
            if (this.mStreamController != null)
            {
                this.mStreamController.Refresh();
            }
        }

        /// <summary>
        /// The cast gives null if mUIData is of another type, and every later line dereferences
        /// panoramaUIData, so the UI data must be a YKPanoramaConsoleUIData.
        /// </summary>
        protected override void OnInitConsoleMain()
        {
            base.OnInitConsoleMain();

            this.panoramaUIData = this.mUIData as YKPanoramaConsoleUIData;

            // These snapshots must be taken before any layout pass, because
            // DoUILayoutBeforeRefresh always computes positions and background size from them.
            this.InitBtnList();
            this.InitUiPos();
            this.InitUiHeadPos();

            this.mQuitController.BindUI(this.panoramaUIData.mQuitBtn);
            this.mPlayPauseController.BindUI(this.panoramaUIData.mPlayBtn);
            this.mSendBarrageController.BindUI(this.panoramaUIData.mSendBarrageBtn);
            this.mChatController.BindUI(this.panoramaUIData.mSendChatBtn);
            this.mLockController.BindUI(this.panoramaUIData.mLockBtn, this.panoramaUIData.mLockIcon);
            this.mDobiController.BindUI(this.panoramaUIData.mDoBiBtn, this.panoramaUIData.mDoBiIcon, this.panoramaUIData.mDoBiVipCorner);
            // CheckAutoHide is handed to the next-button controller as a callback.
            this.mNextBtnController.BindUI(this.panoramaUIData.mNextBtn, this.panoramaUIData.mNextBtnRawImage, this.panoramaUIData.mNextBtnTitle, this.panoramaUIData.mNextBtnGameObject, this.panoramaUIData.mNextFocus, new System.Action(this.CheckAutoHide), this.panoramaUIData.mNextBtnMask, this.panoramaUIData.mDefaultLogo);
            // The next-button object starts hidden. ShowBtns toggles mNextBtn, which is a separate
            // field from this object.
            this.panoramaUIData.mNextBtnGameObject.SetActiveBetter(false);
            this.mBranchController.BindUI(this.panoramaUIData.mBranchBtn);
            this.mInterstitialController.BindUI(this.panoramaUIData.mInterstitialBtn, this.panoramaUIData.mInterstitialIcon);
            this.mSkipGuideController.BindUI(this.panoramaUIData.mSkipGuideBtn);
            this.mPlayAgainController.BindUI(this.panoramaUIData.mAgainBtn);
            this.mBackDefaultController.BindUI(this.panoramaUIData.mBackDefaultBtn);
            this.mPlayGuideController.BindUI(this.panoramaUIData.mPlayGuideBtn);

            // The widget is initialised before it is stored, so the later BindSource and Refresh
            // calls work on a prepared widget.
            this.panoramaUIData.mProgressWidget.InitProgressWidget();
            this.mProgressWigetController = this.panoramaUIData.mProgressWidget;

            this.panoramaUIData.mBrightness.InitComponent();
            this.mBrightnessController.BindUI(this.panoramaUIData.mBrightness);
            this.panoramaUIData.mVolume.InitComponent();
            this.mVolumeController.BindUI(this.panoramaUIData.mVolume);
            this.mBarrageController.BindUI(this.panoramaUIData.mBarrageClose, this.panoramaUIData.mBarrageOpen, this.panoramaUIData.mWindowBg);
            this.mSkipHeaderAndTailerController.BindUI(this.panoramaUIData.mSkipHeaderAndTailerClose, this.panoramaUIData.mSkipHeaderAndTailerOpen, this.panoramaUIData.mSkipBg);
            this.mStreamController.BindUI(this.panoramaUIData.mBitStreamBtn, this.panoramaUIData.mBitStreamForcusObject, this.panoramaUIData.mBitStreamFocus);
            this.mStreamController.BindStreamRoot(this.panoramaUIData.mBitStreamRoot);

            DordatorLog.LogDebug("UNITY", string.Format("{0}, Init Panorama console", YKDebugLogPrefix.s_refactorConsoleUI));

            // The console's starting local z is kept as its distance to the camera.
            this.mDisToCamera = this.mTrs.localPosition.z;
        }

        /// <summary>
        /// Each controller receives the manager cast with as, so a controller whose interface the
        /// manager does not implement gets null. The volume controller is always given null, and
        /// brightness and lock receive the manager uncast.
        /// </summary>
        public override void BindManager(YKSubVideoPlayBaseManager manager)
        {
            base.BindManager(manager);

            this.mBrightnessController.BindSource(manager);
            this.mVolumeController.BindSource(null);
            this.mPlayPauseController.BindSource(manager as IVideoPlayPauseSource);
            this.mDobiController.BindSource(manager as IVideoDoBiSource);
            this.mProgressWigetController.BindSource(manager as IProgressSource);
            this.mStreamController.BindSource(manager as IStreamSource);
            this.mBarrageController.BindSource(manager as IVideoBarrageSource);
            this.mStreamController.BindSource(manager as IStreamSource);
            this.mSkipHeaderAndTailerController.BindSource(manager as ISkipHeaderAndTailerSource);
            this.mBarrageSource = manager as IVideoBarrageSource;

            this.mSendBarrageController.BindSource(manager as ISendBarrageSource);
            this.mChatController.BindSource(manager as ISendChatSource);
            this.mNextBtnController.BindSource(manager as IVideoNextSource);
            this.mBranchController.BindSource(manager as IVideoBranchSource);
            this.mInterstitialController.BindSource(manager as IVideoBranchSource);
            this.mSkipGuideController.BindSource(manager as IVideoSkipGuideSource);
            this.mPlayAgainController.BindSource(manager as IVideoPlayAgainSource);
            this.mBackDefaultController.BindSource(manager as IVideoBackDefaultSource);
            this.mPlayGuideController.BindSource(manager as IVideoPlayGuideSource);
            this.mQuitController.BindSource(manager as IQuitSource);
            this.mLockController.BindSource(manager);
        }

        protected override void RegisterEvent()
        {
            base.RegisterEvent();
        }

        protected override void UnRegisterEvent()
        {
            base.UnRegisterEvent();
        }

        /// <summary>
        /// The null check covers events that arrive before OnInitConsoleMain has set
        /// panoramaUIData.
        /// </summary>
        protected override void OnVideoPlayProgressTypeChanged(object param)
        {
            if (this.panoramaUIData != null)
            {
                this.panoramaUIData.mProgressWidget.RefreshVideoProgressType();
            }
        }

        /// <summary>
        /// Playback start refreshes the progress display first and then the head/tail marks on the
        /// progress bar.
        /// </summary>
        protected override void OnVideoPlay(object param)
        {
            this.OnVideoProgressChanged();

            if (this.panoramaUIData != null)
            {
                this.panoramaUIData.mProgressWidget.RefreshHeaderAndTailerMark();
            }
        }

        /// <summary>
        /// Fetched lazily from the data manager and cached. If the page data is missing or of
        /// another type, the cast leaves the field null and the next read fetches again.
        /// </summary>
        private ValleTra.YKUI.YKVideoPlayPageData PageData
        {
            get
            {
                if (this._pageData == null)
                {
                    this._pageData = ValleTra.YKUI.YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage) as ValleTra.YKUI.YKVideoPlayPageData;
                }
                return this._pageData;
            }
        }

        /// <summary>
        /// After the base exception handling, this blocks progress input and disables the
        /// playback-related buttons. Controls not listed here, such as quit, lock, Dobi and next,
        /// keep their current state.
        /// </summary>
        protected override void OnVideoDoExceptionUI(object param)
        {
            base.OnVideoDoExceptionUI(param);

            this.mProgressWigetController.EnableInput = false;
            this.mPlayPauseController.EnableButton(false);
            this.mPlayPauseController.UpdateIconDisable();
            this.mSendBarrageController.EnableButton(false);
            this.mSendBarrageController.UpdateIconDisable();
            this.mStreamController.EnableButton(false);
            this.mChatController.EnableButton(false);
            this.mChatController.UpdateIconDisable();
            this.mSkipGuideController.EnableButton(false);
            this.mPlayAgainController.EnableButton(false);
            this.mBackDefaultController.EnableButton(false);
            this.mPlayGuideController.EnableButton(false);
        }

        public override void OnVideoProgressChanged()
        {
            if (this.mProgressWigetController != null)
            {
                this.mProgressWigetController.OnVideoProgressChanged();
            }
        }

        protected override void OnVideoHeaderAndTailerRefresh(object param)
        {
            if (this.panoramaUIData != null)//可能最开始设置没有走到这
            {
                this.panoramaUIData.mProgressWidget.RefreshHeaderAndTailerMark();
            }
        }

        #region 位置控制

        /// <summary>
        /// Always true here, so RefreshPosition always takes the camera-following branch.
        /// </summary>
        protected override bool EnableRelativeToCamera { get { return true; } }

        /// <summary>
        /// Turns the console so that it follows the camera's yaw; the identity rotation is used
        /// only when camera following is off.
        /// </summary>
        public override void RefreshPosition()
        {
            if (!this.EnableRelativeToCamera)
            {
                this.mTrs.rotation = Quaternion.identity;
            }
            else
            {
                YKRelactiveToCameraTools.SetRotationYFollowCamera(this.mTrs);
            }
        }

        #endregion 位置控制

        #region Show/Hide Console

        /// <summary>
        /// ★此方法慎用,不要外面调用
        /// </summary>
        public override void ShowConsole()
        {
            // The position is refreshed before the base show runs, so the console is already
            // facing the camera when it appears.
            this.RefreshPosition();

            base.ShowConsole();

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "ShowConsole");

            YKViewHelper.SetActiveUseChangeLayer(this.mGameObject, true);
            // The bit-stream focus object is hidden every time the console is shown.
            this.panoramaUIData.mBitStreamForcusObject.SetActive(false);
            //关闭总控制器，不能控制码流数量的显示
            if (this.mConsoleSource != null)
            {
                // The bit-stream button's enabled state comes from the bound source; if no source
                // is bound, the button keeps its previous state.
                this.panoramaUIData.mBitStreamBtn.EnableBtn(this.mConsoleSource.IfEnableSettingControl());
            }
        }

        /// <summary>
        /// ★此方法慎用,不要外面调用
        /// </summary>
        public override void HideConsole()
        {
            base.HideConsole();

            YKViewHelper.SetActiveUseChangeLayer(this.mGameObject, false);
        }

        #endregion Show/Hide Console

        #region UnBind/Bind

        public override void UnBindManager()
        {
            base.UnBindManager();
        }

        /// <summary>
        /// Base shutdown runs first, then each listed controller in turn. The progress widget must
        /// have been assigned by OnInitConsoleMain for this to complete.
        /// </summary>
        public override void ShutDown()
        {
            base.ShutDown();

            this.mBrightnessController.ShutDown();
            this.mVolumeController.ShutDown();
            this.mPlayPauseController.ShutDown();
            this.mDobiController.ShutDown();
            this.mProgressWigetController.ShutDown();
            this.mStreamController.ShutDown();
            this.mBarrageController.ShutDown();
            this.mSkipHeaderAndTailerController.ShutDown();
            this.mSendBarrageController.ShutDown();
            this.mChatController.ShutDown();
            this.mBranchController.ShutDown();
            this.mInterstitialController.ShutDown();
            this.mSkipGuideController.ShutDown();
            this.mPlayAgainController.ShutDown();
            this.mBackDefaultController.ShutDown();
            this.mPlayGuideController.ShutDown();
            this.mQuitController.ShutDown();
            this.mLockController.ShutDown();
        }

        #endregion UnBind/Bind

        #region UI刷新

        /// <summary>
        /// Without a bound manager the method logs an error and returns before the base refresh, so
        /// no controller is refreshed.
        /// </summary>
        protected override void RefreshController()
        {
            DordatorLog.LogDebug(LOG_TAG, "RefreshController");
            if (this.mConsoleSource == null)
            {
                DordatorLog.LogError(LOG_TAG, "before RefreshController must BindManager");
                return;
            }

            base.RefreshController();
            this.mBrightnessController.Refresh();
            this.mVolumeController.Refresh();
            this.mDobiController.Refresh();
            this.mPlayPauseController.Refresh();
            this.mProgressWigetController.Refresh();
            this.mStreamController.Refresh();
            this.mBarrageController.Refresh();
            this.mSkipHeaderAndTailerController.Refresh();
            this.mSendBarrageController.Refresh();
            this.mChatController.Refresh();
            this.mNextBtnController.Refresh();
            this.mBranchController.Refresh();
            this.mInterstitialController.Refresh();
            this.mSkipGuideController.Refresh();
            this.mPlayAgainController.Refresh();
            this.mBackDefaultController.Refresh();
            this.mPlayGuideController.Refresh();
            this.mQuitController.Refresh();
            this.mLockController.Refresh();
        }

        /// <summary>
        /// Worked example: posY starts at 0. If the barrage switch is hidden, posY becomes -45, and
        /// the head/tail row is placed 45 lower than its captured position. If the head/tail switch
        /// is also hidden, posY becomes -90, the top row is placed 90 lower and the background
        /// height shrinks by 90. If both are shown, everything stays at its captured values.
        /// </summary>
        protected override void DoUILayoutBeforeRefresh()
        {
            base.DoUILayoutBeforeRefresh();
            bool ifShowHeaderAndTail = this.mSkipHeaderAndTailerController != null && this.mSkipHeaderAndTailerController.IfShowSkipHeaderAndTrailSwitch();
            // This tests mBarrageSource for null before reading it. That source is only set in
            // BindManager, so until BindManager has run the barrage row is treated as hidden.
            bool ifShowBarrage = this.mBarrageSource != null && this.mBarrageSource.IfShowBarrageSwitch();
            float posY = 0;
            if (ifShowBarrage)
            {
                this.SetBarrageUiListActive(true);
            }
            else
            {
                this.SetBarrageUiListActive(false);
                posY -= 45;
            }
            // The head/tail row is offset only by the barrage adjustment made so far, while the
            // top row further down also takes the head/tail adjustment.
            this.SetUiListPos(this.panoramaUIData.HeadTrailUiTransList.Transforms, this._uiHeadPos, posY);
            if (ifShowHeaderAndTail)
            {
                this.SeUiListActive(this.panoramaUIData.HeadTrailUiList.objects, true);
            }
            else
            {
                this.SeUiListActive(this.panoramaUIData.HeadTrailUiList.objects, false);
                posY -= 45;
            }
            this.SetUiListPos(this.panoramaUIData.NoBarrageTopUiTransList.Transforms, this._uiPos, posY);

            this._tempPos.Set(this._bgSize.x, this._bgSize.y + posY, this._bgSize.z);
            // Assigning the Vector3 to sizeDelta keeps only x and y.
            this.panoramaUIData.Bg.sizeDelta = this._tempPos;

            // The collider spans the background height plus 10. For example, a height of 200 gives
            // a box 210 tall centred at y 105, and the width is fixed at 300.
            var center = new Vector3(0, (this._tempPos.y + 10) * 0.5f, 0.01f);
            var size   = new Vector3(300, this._tempPos.y + 10, 0.01f);
            this.panoramaUIData.mSettingFocus.SetBoxCollider(center, size);

            // ShowBtns runs after the rows and background are settled, and then the settings arrow
            // is moved to the flag's world position.
            ShowBtns();
            SetSettingArrowIconPos();
        }

        protected void SetSettingArrowIconPos()
        {
            this.panoramaUIData.SettingArrowPos.position = this.panoramaUIData.SettingArrowPosFlag.position;
        }

        /// <summary>
        /// The insertion order fixes the indexes that ShowBtns uses: 0 play, 1 branch, 2
        /// interstitial, 3 skip guide, 4 play guide, 5 again, 6 back default, 7 next, 8 bit stream,
        /// 9 Dobi, 10 send barrage, 11 chat, 12 lock, 13 setting. The list is cleared first so that
        /// a repeated init does not add duplicates.
        /// </summary>
        private void InitBtnList()
        {
            this.mBtnList.Clear();
            this.mBtnList.Add(this.panoramaUIData.mPlayBtn);
            this.mBtnList.Add(this.panoramaUIData.mBranchBtn);
            this.mBtnList.Add(this.panoramaUIData.mInterstitialBtn);
            this.mBtnList.Add(this.panoramaUIData.mSkipGuideBtn);
            this.mBtnList.Add(this.panoramaUIData.mPlayGuideBtn);
            this.mBtnList.Add(this.panoramaUIData.mAgainBtn);
            this.mBtnList.Add(this.panoramaUIData.mBackDefaultBtn);
            this.mBtnList.Add(this.panoramaUIData.mNextBtn);
            this.mBtnList.Add(this.panoramaUIData.mBitStreamBtn);
            this.mBtnList.Add(this.panoramaUIData.mDoBiBtn);
            this.mBtnList.Add(this.panoramaUIData.mSendBarrageBtn);
            this.mBtnList.Add(this.panoramaUIData.mSendChatBtn);
            this.mBtnList.Add(this.panoramaUIData.mLockBtn);
            this.mBtnList.Add(this.panoramaUIData.mSettingBtn);
        }

        /// <summary>
        /// Also captures the background size, which layout later shrinks from.
        /// </summary>
        private void InitUiPos()
        {
            var trans = this.panoramaUIData.NoBarrageTopUiTransList.Transforms;
            this._uiPos = new Vector3[trans.Length];
            for (int i = 0, imax = trans.Length; i < imax; i++)
            {
                this._uiPos[i] = trans[i].localPosition;
            }
            this._bgSize = this.panoramaUIData.Bg.sizeDelta;
        }

        private void InitUiHeadPos()
        {
            var trans = this.panoramaUIData.HeadTrailUiTransList.Transforms;
            this._uiHeadPos = new Vector3[trans.Length];
            for (int i = 0, imax = trans.Length; i < imax; i++)
            {
                this._uiHeadPos[i] = trans[i].localPosition;
            }
        }

        private void SetBarrageUiListActive(bool value)
        {
            var gameObjects = this.panoramaUIData.BarrageUiList.objects;
            for (int i = 0, imax = gameObjects.Length; i < imax; i++)
            {
                gameObjects[i].SetActiveBetter(value);
            }
        }

        /// <summary>
        /// True places each top-row entry 45 below its captured position; false restores the
        /// captured position.
        /// </summary>
        private void SetNoBarrageTopUiListMove(bool value)
        {
            var trans = this.panoramaUIData.NoBarrageTopUiTransList.Transforms;
            for (int i = 0, imax = trans.Length; i < imax; i++)
            {
                if (value)
                {
                    this._tempPos.Set(this._uiPos[i].x, this._uiPos[i].y - 45, this._uiPos[i].z);
                }
                else
                {
                    this._tempPos = this._uiPos[i];
                }
                trans[i].localPosition = this._tempPos;
            }
        }

        /// <summary>
        /// Each transform is paired with the captured position at the same index, so defaultVc3
        /// must be at least as long as trans. The add value shifts only y.
        /// </summary>
        private void SetUiListPos(Transform[] trans, Vector3[] defaultVc3, float add)
        {
            for (int i = 0, imax = trans.Length; i < imax; i++)
            {
                this._tempPos.Set(defaultVc3[i].x, defaultVc3[i].y + add, defaultVc3[i].z);
                trans[i].localPosition = this._tempPos;
            }
        }

        private void SeUiListActive(GameObject[] gos, bool value)
        {
            for (int i = 0, imax = gos.Length; i < imax; i++)
            {
                gos[i].SetActiveBetter(value);
            }
        }

        /// <summary>
        /// Shows or hides the button together with its tip and its background.
        /// </summary>
        private void IsShowUIBtn(int index, bool isShow)
        {
            this.mBtnList[index].mTipsObject.SetActiveBetter(isShow);
            this.mBtnList[index].m_buttonBg.gameObject.SetActiveBetter(isShow);
            this.mBtnList[index].gameObject.SetActiveBetter(isShow);
        }

        /// <summary>
        /// ShowBtns does not change visibility for indexes 0, 8, 9 and 13. Those buttons keep their
        /// current active state and are counted in the layout if they are active.
        /// </summary>
        protected void ShowBtns()
        {
            bool ifShow = false; int index = 1;
            // Dobi and play/pause stay visible and only become non-interactable when their switch
            // is not supported.
            this.mDobiController.Interactable = this.mDobiController.IfSupportDolbySwitch();
            this.mPlayPauseController.Interactable = this.mPlayPauseController.IfSupportPlaySwitch();

            ifShow = this.mBranchController.IfShowBranchSwitchButton();
            index = 1; IsShowUIBtn(index, ifShow);

            ifShow = this.mInterstitialController.IfShowInterstitialSwitchButton();
            index = 2; IsShowUIBtn(index, ifShow);

            ifShow = this.mSkipGuideController.IfShowSkipGuideSwitchButton();
            index = 3; IsShowUIBtn(index, ifShow);

            ifShow = this.mPlayGuideController.IfShowPlayGuideSwitchButton();
            index = 4; IsShowUIBtn(index, ifShow);

            ifShow = this.mPlayAgainController.IfShowPlayAgainSwitchButton();
            index = 5; IsShowUIBtn(index, ifShow);

            ifShow = this.mBackDefaultController.IfShowBackDefaultSwitchButton();
            index = 6; IsShowUIBtn(index, ifShow);

            ifShow = this.mNextBtnController.IfShowNextSwitchButton();
            index = 7;
            // For the next button only the background and the button are toggled; its tip object
            // is left as it is.
            this.mBtnList[index].m_buttonBg.gameObject.SetActiveBetter(ifShow);
            this.mBtnList[index].gameObject.SetActiveBetter(ifShow);

            ifShow = this.mSendBarrageController.IfShowSendBarrageButton();
            index = 10; IsShowUIBtn(index, ifShow);

            ifShow = this.mChatController.IfShowSendBarrageButton();
            index = 11; IsShowUIBtn(index, ifShow);

            ifShow = this.mLockController.IfShowNextSwitchButton();
            index = 12; IsShowUIBtn(index, ifShow);

            // Counts the active buttons; this count decides how many slot positions CalcPos
            // produces.
            int len = 0;
            foreach (var item in this.mBtnList)
            {
                if (item.gameObject.activeSelf)
                {
                    len++;
                }
            }
            var sizeDobi = this._sizeDobi;
            int step     = 56;
            var posArr   = ValleTra.YKUI.ViewUtil.CalcPos(len, step);
            int idx      = 0;
            // Visible buttons take slots in reverse order. With len = 3, the first visible button
            // in list order gets posArr[2], the second gets posArr[1] and the third gets
            // posArr[0].
            for (int i = 0; i < this.mBtnList.Count; i++)
            {
                int lenIndex = len - idx - 1;
                if (idx >= len || (!this.mBtnList[i].gameObject.activeSelf)) continue;
                // Only x is changed; each button, its background and its tip keep their own y. The
                // button and its background share the same anchored position.
                this._anchoredPosition.Set(posArr[lenIndex], this.mBtnList[i].GetComponent<RectTransform>().anchoredPosition.y);
                this.mBtnList[i].GetComponent<RectTransform>().anchoredPosition = this._anchoredPosition;
                this.mBtnList[i].m_buttonBg.GetComponent<RectTransform>().anchoredPosition = this._anchoredPosition;
                this.mBtnList[i].m_buttonBg.GetComponent<RectTransform>().sizeDelta = sizeDobi;

                this._anchoredPosition.Set(posArr[lenIndex], this.mBtnList[i].mTipsObject.GetComponent<RectTransform>().anchoredPosition.y);
                this.mBtnList[i].mTipsObject.GetComponent<RectTransform>().anchoredPosition = this._anchoredPosition;
                idx++;
            }

            // A line goes between each pair of adjacent buttons, so there is one fewer line than
            // buttons. With len = 1, lineCount is 0 and every line is hidden.
            var lineCount = len - 1;
            // Lines are not reversed: line i is placed at arr[i].
            var arr    = ValleTra.YKUI.ViewUtil.CalcPos(lineCount, step);
            var lineGo = this.panoramaUIData.Lines;
            for (int i = 0, imax = lineGo.Length; i < imax; i++)
            {
                // Line objects beyond lineCount are hidden. If Lines has fewer entries than lineCount, the
                // extra separators are simply not drawn.
                if (i < lineCount)
                {
                    this.panoramaUIData.Lines[i].gameObject.SetActiveBetter(true);
                    this._anchoredPosition.Set(arr[i], this.panoramaUIData.Lines[i].anchoredPosition.y);
                    this.panoramaUIData.Lines[i].anchoredPosition = this._anchoredPosition;
                }
                else
                {
                    this.panoramaUIData.Lines[i].gameObject.SetActiveBetter(false);
                }
            }
        }

        #endregion UI刷新

        #region 码流相关

        /// <summary>
        /// Re-reads the Dobi state into its button, for example after the stream changes.
        /// </summary>
        public void RefreshDobiStatus()
        {
            if (this.mDobiController != null)
            {
                this.mDobiController.Refresh();
            }
        }

        #endregion 码流相关
    }
}
