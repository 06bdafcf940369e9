/*
 * Holds the scene references for the panorama console, set through Unity's inspector fields under
 * the grouping headers. YKPanoramaConsole binds its controllers to these widgets and uses the list
 * and transform fields for row layout and button spacing. ResetUI extends the base reset by
 * resetting each console button widget found under this object.
 */
namespace ValleTra.VideoModule
{
    using UnityEngine;
    using UnityEngine.UI;

    public class YKPanoramaConsoleUIData : YKBaseConsoleUIData
    {
        [HeaderAttribute("## 功能按钮 ##")]
        public YK_BtnConsoleWidget mPlayBtn;
        public Image mPlayIcon;
        public YK_BtnConsoleWidget mDoBiBtn;
        public Image mDoBiIcon;
        public Image mDoBiVipCorner;
        public YK_BtnConsoleWidget mLockBtn;
        public Image mLockIcon;
        public YK_BtnConsoleWidget mSendBarrageBtn;
        public YK_BtnConsoleWidget mSendChatBtn;
        public YK_BtnConsoleWidget mNextBtn;
        public RawImage mNextBtnRawImage;
        public Text mNextBtnTitle;
        public GameObject mNextBtnGameObject;
        public GameObject mNextBtnMask;
        public YK_FocusWidget mNextFocus;
        public Image mDefaultLogo;

        [HeaderAttribute("## 互动视频按钮 ##")]
        public YK_BtnConsoleWidget mBranchBtn;
        public Image mBranchBtnIcon;
        public YK_BtnConsoleWidget mInterstitialBtn;
        public Image mInterstitialIcon;

        [HeaderAttribute("## 黑猫4个按钮 ##")]
        public YK_BtnConsoleWidget mSkipGuideBtn;
        public Image mSkipGuideIcon;
        public YK_BtnConsoleWidget mAgainBtn;
        public Image mAgainIcon;
        public YK_BtnConsoleWidget mBackDefaultBtn;
        public Image mBackDefaultIcon;
        public YK_BtnConsoleWidget mPlayGuideBtn;
        public Image mPlayGuideIcon;

        [HeaderAttribute("## 退出按钮 ##")]
        public YK_BtnConsoleWidget mQuitBtn;

        [HeaderAttribute("## 码流节点相关 ##")]
        public YK_BtnConsoleWidget mBitStreamBtn;
        public GameObject mBitStreamForcusObject;
        public YK_FocusWidget mBitStreamFocus;

        /// <summary>
        /// Passed to the stream controller as the root of the stream list.
        /// </summary>
        public GameObject mBitStreamRoot;

        [HeaderAttribute("## 进度条 ##")]
        public YK_ProgressWidget mProgressWidget;
        public YK_BtnConsoleWidget mBarrageClose;
        public YK_BtnConsoleWidget mBarrageOpen;
        public YK_BtnConsoleWidget mSkipHeaderAndTailerClose;
        public YK_BtnConsoleWidget mSkipHeaderAndTailerOpen;
        public Image mWindowBg;
        public Image mSkipBg;
        [HeaderAttribute("## 功能控制条，亮度，声音，屏幕缩放")]
        public YKControl_SliderBar mBrightness;
        public YKControl_SliderBar mVolume;
        /// <summary>
        /// BarrageUiList and HeadTrailUiList are switched on or off as whole rows by the layout
        /// pass. The two transform lists are shifted, and their start positions are captured at
        /// init, so their lengths should not change afterwards.
        /// </summary>
        public UIGameObjectList BarrageUiList;
        public UIGameObjectList HeadTrailUiList;
        public UITransformList HeadTrailUiTransList;
        public UITransformList NoBarrageTopUiTransList;
        /// <summary>
        /// Its height is reduced by 45 for each hidden setting row, starting from the size captured
        /// at init.
        /// </summary>
        public RectTransform Bg;
        public Transform mDetailRelativeRoot;
        public Transform mRecommnedRelativeRoot;

        [HeaderAttribute("## 设置按钮位置")]
        public RectTransform[] Icons;
        public RectTransform[] IconBgs;
        public RectTransform[] Tips;
        /// <summary>
        /// Separators between visible buttons. Only the first visible-count-minus-one entries are
        /// shown, and the rest are hidden.
        /// </summary>
        public RectTransform[] Lines;
        /// <summary>
        /// After every layout pass the arrow is moved to this flag's world position.
        /// </summary>
        public RectTransform SettingArrowPosFlag;
        public RectTransform SettingArrowPos;

        public override void ResetUI()
        {
            base.ResetUI();

            // YK_BtnConsoleWidget components on this GameObject and on its child objects are reset.
            var btns = this.GetComponentsInChildren<YK_BtnConsoleWidget>(true);
            // The true argument also finds inactive objects, so buttons that ShowBtns has hidden
            // are reset as well.
            foreach (var btn in btns)
            {
                this.ResetBaseConsoleWidget(btn);
            }
        }
    }
}
