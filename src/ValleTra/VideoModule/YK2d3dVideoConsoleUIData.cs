/*
 * Holds the scene references for the 2D/3D console, assigned in the Unity inspector and read by
 * YK2d3dVideoConsole when it binds its controllers and lays out rows and icons. Icons, IconBgs and
 * Tips are parallel arrays addressed by the same slot index, and the row lists and Bg feed the
 * position capture done when the console initialises. ResetUI extends the base reset to every
 * button widget under this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Derives from YKBaseConsoleUIData, so it also carries the setting button, focus and
    /// navigation roots.
    /// </summary>
    public class YK2d3dVideoConsoleUIData : YKBaseConsoleUIData
    {

        #region 播放暂停 + 锁 + 杜比 + 分支 + 插播 + 开始弹幕 + 开始主播消息 + 关闭弹幕 + 关闭片头大尾 按钮
        [Header("## 功能按钮 ##")]
        public YK_BtnConsoleWidget mPlayBtn;
        public Image mPlayIcon;
        public YK_BtnConsoleWidget mLockBtn;
        public Image mLockIcon;
        public YK_BtnConsoleWidget mDoBiBtn;
        public Image mDoBiIcon;
        public Image mDoBiVipCorner;
        public YK_BtnConsoleWidget mBranchBtn;
        public Image mBranchBtnIcon;
        public YK_BtnConsoleWidget mInterstitialBtn;
        public Image mInterstitialIcon;
        public YK_BtnConsoleWidget mSendBarrageBtn;
        public YK_BtnConsoleWidget mSendChatBtn;
        public YK_BtnConsoleWidget mBarrageClose;
        public YK_BtnConsoleWidget mBarrageOpen;
        public YK_BtnConsoleWidget mSkipHeaderAndTailerClose;
        public YK_BtnConsoleWidget mSkipHeaderAndTailerOpen;
        public Image mWindowBg;
        public Image mSkipBg;
        #endregion

        #region 下一个
        [Header("## 下一个 ##")]
        public YK_BtnConsoleWidget mNextBtn;
        public RawImage mNextBtnRawImage;
        public Text mNextBtnTitle;
        public GameObject mNextBtnGameObject;
        public GameObject mNextBtnMask;
        public YK_FocusWidget mNextFocus;
        public Image mNextDefaultLogo;
        #endregion

        #region 码流
        [Header("## 码流节点相关 ##")]
        public YK_BtnConsoleWidget mBitStreamBtn;
        public GameObject mBitStreamForcusObject;
        public YK_FocusWidget mBitStreamFocus;
        public GameObject mBitStreamRoot;
        #endregion

        #region 推出
        [Header("## 退出按钮 ##")]
        public YK_BtnConsoleWidget mQuitBtn;
        #endregion

        #region 进度条

        [Header("## 进度条 ##")]
        public YK_ProgressWidget mProgressWidget;

        #endregion

        #region 视野控制 亮度控制 声光控制
        [Header("## 功能控制条，亮度，声音，屏幕缩放")]
        public YKControl_SliderBar mBrightness;
        public YKControl_SliderBar mVolume;
        public YKControl_SliderBar mZoom;
        #endregion

        #region 位置纠正
        /// <summary>
        /// 顶部可调节位置UI组件集合
        /// </summary>
        public UIGameObjectList BarrageUiList;

        /// <summary>
        /// Objects of the skip intro/outro row, switched on or off together when that row's
        /// visibility changes.
        /// </summary>
        public UIGameObjectList HeadTrailUiList;

        /// <summary>
        /// Transforms of the skip row, moved by the barrage offset only; their starting positions
        /// are recorded at console initialisation.
        /// </summary>
        public UITransformList HeadTrailUiTransList;

        /// <summary>
        /// Transforms below the switch rows, moved by the combined offset of both rows.
        /// </summary>
        public UITransformList NoBarrageTopUiTransList;

        /// <summary>
        /// Background whose height the console reduces by 45 for each hidden row.
        /// </summary>
        public RectTransform Bg;
        #endregion

        #region 杜比
        [Header("## 设置是否有杜比音效时 按钮位置")]
        public RectTransform[] Icons;

        /// <summary>
        /// Backgrounds indexed like Icons; ShowBtns resizes each visible one to 57 by 57.
        /// </summary>
        public RectTransform[] IconBgs;

        /// <summary>
        /// Tips share the slot index with Icons and take the same x when laid out.
        /// </summary>
        public RectTransform[] Tips;

        /// <summary>
        /// Divider lines; ShowBtns shows one fewer than the number of visible icons.
        /// </summary>
        public RectTransform[] Lines;

        /// <summary>
        /// Marker whose world position SettingArrowPos copies after layout.
        /// </summary>
        public RectTransform SettingArrowPosFlag;

        public RectTransform SettingArrowPos;
        #endregion

        public override void ResetUI()
        {
            base.ResetUI();

            // Button widgets on this GameObject and on its child objects are reset.
            YK_BtnConsoleWidget[] btnWidgets = GetComponentsInChildren<YK_BtnConsoleWidget>(true);
            // Passing true to GetComponentsInChildren includes inactive children, so hidden
            // buttons are reset as well.
            for (int i = 0; i < btnWidgets.Length; i++)
            {
                ResetBaseConsoleWidget(btnWidgets[i]);
            }
        }
    }
}
