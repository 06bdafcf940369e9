/*
 * Runs the in-video screen dialog: an error dialog with up to two callback buttons, a live-error
 * variant, a full-screen purchase guide in VIP, pay, sport and interactive forms, and a purchase
 * strip along the top of the screen. InitScreenDialog must run first. It caches the Canvas and
 * GameObject, and it wires every ButtonAuth click to OnAuthButtonClicked and the two dialog
 * buttons to OnCommonButtonClicked. BindScreenExecuter then supplies the controller. That
 * controller provides the CommonBuyDialogStatus and receives auth clicks, and binding also
 * subscribes to screen-size messages. Show methods read that status, switch the matching roots,
 * and fill the buttons from an underscore-separated status string through SetButtonStatus. They
 * then start DoLayOut, which enables the canvas only after a few frames of layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValleTra.YKUI;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Unity panel implementing both dialog interfaces; the GameObject and its Canvas are toggled
    /// separately, so the panel can be active but not drawn while buttons are laid out.
    /// </summary>
    public class YKVideoScreenDialogPanel : MonoBehaviour, IVideoScreenDialog, IVideoUIPanelBase
    {
        /// <summary>
        /// Anchored positions of the error dialog buttons: the left and right slots when both
        /// callbacks are given, the center slot when only the first one is.
        /// </summary>
        private Vector2 m_firstButtonLeftPosition = new Vector2(-230, -72);
        private Vector2 m_secondButtonRightPosition = new Vector2(230, -72);
        private Vector2 m_btnCenterPosition = new Vector2(0, -72);

        /// <summary>
        /// Cached in InitScreenDialog; ResetScreenDialog, HideScreenBuy and DoLayOut dereference
        /// it, so none of them may run before InitScreenDialog.
        /// </summary>
        private Canvas m_Canvas;
        private GameObject m_GameObject;
        /// <summary>
        /// Null until BindScreenExecuter; while null, the purchase guide and scroll bar cannot be
        /// shown and button clicks are dropped.
        /// </summary>
        private IVideoAuthControllerInterface mExecuter;
        /// <summary>
        /// Which layer currently owns the dialog; GetScreenDialogShowingStatus reports any value
        /// other than None as showing.
        /// </summary>
        public enum Status
        {
            None,
            Error,
            Purchase
        }

        /// <summary>
        /// Returned as-is by GetPayScrollShowingStatus.
        /// </summary>
        private bool mShowingPayScroll;
        private Status mStatus = Status.None;

        /// <summary>
        /// Gradient end colors for the first scroll bar button: the sport pair when the status is a
        /// sport one, the VR pair otherwise.
        /// </summary>
        public Color mSportGradientC1;
        public Color mSportGradientC2;
        public Color mVRGradientC1;
        public Color mVRGradientC2;
        /// <summary>
        /// Gray background and text colors, plus the gradient text color, that DoSetButton passes
        /// to EnableGradient to mark one purchase button as primary and one as secondary.
        /// </summary>
        public Color mGrayColor;
        public Color mGrayBbTextColor;
        public Color mGradientBgTextColor;

        /// <summary>
        /// One clickable purchase button. The instance itself is registered as the click parameter,
        /// so OnAuthButtonClicked can read the button type, execute type and data stored here by
        /// SetButtonStatus.
        /// </summary>
        [Serializable]
        public class ButtonAuth
        {
            public GameObject mButton;
            public RectTransform mRectTransform;
            public MenuItemPopout mPopUpEffect;
            public Text mButtonText;
            /// <summary>
            /// Parsed from the server status string: 0 hides the button, 1 shows it with its
            /// collider on, and any other number shows it but leaves it unclickable.
            /// </summary>
            public int mStatus;
            private BoxCollider mCollider;
            private LayoutTextBackground mLayoutBackGround;
            private UIGradientAdvantance mUIColor;
            private Image mImage;
            public AuthenButtonsType mButtonType;
            public AuthenExecuteType mButtonAuthExe;
            public CommonBuyDialogStatus mButtonData;

            /// <summary>
            /// Replaces the first two color keys of the button's gradient, so the gradient needs at
            /// least two keys. It only rewrites the keys when a color differs, and it switches the
            /// component off and on so the new gradient is applied.
            /// </summary>
            public void SetToSportColor(bool sport, Color c1, Color c2)
            {
                if (mUIColor == null) mUIColor = mButton.GetComponent<UIGradientAdvantance>();
                if (mUIColor != null)
                {
                    Gradient mG = mUIColor._gradient;
                    var colorKeys = mG.colorKeys;
                    var alphaKeys = mG.alphaKeys;
                    if (colorKeys[0].color != c1 || colorKeys[1].color != c2)
                    {
                        colorKeys[0].color = c1;
                        colorKeys[1].color = c2;
                        mG.SetKeys(colorKeys, alphaKeys);
                        mUIColor._gradient = mG;

                        mUIColor.enabled = false;
                        mUIColor.enabled = true;
                    }
                }
            }
        

            /// <summary>
            /// int.TryParse leaves mStatus at 0 when parsing fails, so an unreadable entry hides
            /// the button; for example "2" gives a visible button with its collider disabled.
            /// </summary>
            public void SetStatus(String str)
            {
                int.TryParse(str, out mStatus);
                mButton.SetActive(mStatus != 0);
                if (mCollider == null) mCollider = mButton.GetComponent<BoxCollider>();
                mCollider.enabled = mStatus == 1;
            }

            /// <summary>
            /// Reapplies the same popout settings AddPopUpEffect uses, then ResetIsPrevSetted;
            /// DoLayOut calls this only after the buttons have been resized and moved.
            /// </summary>
            public void ResetEffect()
            {
                // 特效，靠单个按钮的实例组件对象来驱动
                if (mPopUpEffect == null) mPopUpEffect = mButton.GetComponent<MenuItemPopout>();
                if (mPopUpEffect != null)
                {
                    mPopUpEffect.Scale = 0.05f;
                    mPopUpEffect.ScaleSpeed = 1.0f;
                    mPopUpEffect.ResizeCollider = false;
                    mPopUpEffect.ChangePosition = false;
                    mPopUpEffect.PopoutDistence = Vector3.zero;

                    mPopUpEffect.ResetIsPrevSetted();
                }
            }

            /// <summary>
            /// With the gradient enabled, the image is set to white so only the gradient colors
            /// show, and the text takes gradientText; disabled, the image takes defaultColor and
            /// the text grayText. Nothing changes when the button has no UIGradientAdvantance.
            /// </summary>
            public void EnableGradient(bool enable, Color defaultColor, Color grayText, Color gradientText)
            {
                if (mUIColor == null) mUIColor = mButton.GetComponent<UIGradientAdvantance>();
                if (mImage == null) mImage = mButton.GetComponent<Image>();
                if (mUIColor != null)
                {
                    mUIColor.enabled = enable;
                    if(enable)
                    {
                        //直接颜色是纯白，保留渐变才符合设计
                        mImage.color = Color.white;
                        mButtonText.color = gradientText;
                    }
                    else
                    {
                        mImage.color = defaultColor;
                        mButtonText.color = grayText;
                    }
                }
            }

            /// <summary>
            /// Restores unit scale and zero local z, which the popout effect may have changed, then
            /// refreshes the text background layout if the button has one.
            /// </summary>
            public void RefreshLayOut()
            {
                if (mRectTransform == null) mRectTransform = mButton.GetComponent<RectTransform>();
                mRectTransform.localScale = Vector3.one;
                Vector3 _pos = mRectTransform.localPosition;
                _pos.z = 0f;
                mRectTransform.localPosition = _pos;


                if (mLayoutBackGround == null) mLayoutBackGround = mButton.GetComponent<LayoutTextBackground>();
                if (mLayoutBackGround != null) mLayoutBackGround.Refresh();
            }

            /// <summary>
            /// Used only in the click log line.
            /// </summary>
            public string GetDebugInfo()
            {
                return $"ButtonAuth() Text={mButtonText.text},ExeType={mButtonAuthExe.ToString()}";
            }

        }
        /// <summary>
        /// Error dialog: a tips text and two optional buttons whose callbacks are supplied per
        /// call.
        /// </summary>
        [Header("屏幕对话框")] public GameObject mDialogRoot;
        public GameObject mDialogFirstButton;
        public Text mDialogFirstText;
        public GameObject mDialogSecondButton;
        public Text mDialogSecondText;

        /// <summary>
        /// Live-error block shown inside the error dialog by DoShowLiveErrorTips.
        /// </summary>
        public GameObject mliveTipsRoot;
        public Text mliveTitle;
        public Text mliveTime;
        public Text mliveName;

        /// <summary>
        /// Hidden once at init and not used again here.
        /// </summary>
        public GameObject mTempCenterButton;
        public Text mDialogTips;
        /// <summary>
        /// Set by DoShowScreenErrorTips, invoked by OnCommonButtonClicked, and cleared whenever the
        /// error dialog is hidden.
        /// </summary>
        Action mFirstButtonCallBack;
        Action mSecondButtonCallBack;

        [Header("VR会员引导")] public GameObject mVipRoot;
        public Text mVipContentTips;
        /// <summary>
        /// Three slots by default; SetButtonStatus ignores a status whose entry count differs from
        /// the list's count, and DoSetButton's gradient swap only applies to lists of exactly
        /// three.
        /// </summary>
        [SerializeField] public List<ButtonAuth> mVipButtons = new List<ButtonAuth>()
        {
            new ButtonAuth(),new ButtonAuth(),new ButtonAuth()
        };

        public HorizontalLayoutGroup mVipLayoutGroup;

        [Header("VR会员购买引导")] public GameObject mPayRoot;
        public Text mPayContentTips;
        [SerializeField] public List<ButtonAuth> mPayButtons = new List<ButtonAuth>()
        {
            new ButtonAuth(),new ButtonAuth(),new ButtonAuth()
        };

        public HorizontalLayoutGroup mPayLayoutGroup;

        /// <summary>
        /// Top purchase strip with two buttons, placed by DORDATORVideoScreenChanged.
        /// </summary>
        [Header("顶部-试看-购买按钮")] public GameObject mScrollPayRoot;
        public Text mScrollPayTips;
        [SerializeField] public List<ButtonAuth> mScrollBarButtons = new List<ButtonAuth>()
        {
            new ButtonAuth(),new ButtonAuth()
        };

        public HorizontalLayoutGroup mScrollBarLayOutGroup;

        [Header("体育购买引导层")] public GameObject mSportPayRoot;
        public GameObject mSportVipRoot;
        /// <summary>
        /// Moved to the origin for the sport VIP guide and to y 151 for the sport pay guide.
        /// </summary>
        public Transform mChangePositionRoot;
        public Text mSportContentTips;
        [SerializeField] public List<ButtonAuth> mSportButtons = new List<ButtonAuth>()
        {
            new ButtonAuth(),new ButtonAuth(),new ButtonAuth()
        };

        public HorizontalLayoutGroup mSportLayoutGroup;

        /// <summary>
        /// Poster shown on the non-sport pay guide; the logo is visible only while the default tint
        /// is in use.
        /// </summary>
        public RawImage mPayPoster;
        public Image logo;

        [Header("互动视频购买引导层")]
        public GameObject mInteractiveVipRoot;
        public Text mInteractiveVipContentTips;
        [SerializeField] public List<ButtonAuth> mInteractiveVipButtons = new List<ButtonAuth>()
        {
            new ButtonAuth(),new ButtonAuth(),new ButtonAuth()
        };

        /// <summary>
        /// Last parent set through OnSetToParentUI, compared so the panel is only reparented on
        /// change.
        /// </summary>
        private Transform mParent;

        /// <summary>
        /// Makes button binding in InitScreenDialog run once, so repeated init does not register
        /// click handlers twice.
        /// </summary>
        bool mHasInit;

        /// <summary>
        /// Reparents with worldPositionStays true, so the panel keeps its world placement under the
        /// new parent.
        /// </summary>
        public void OnSetToParentUI(Transform trs, bool isOriginRoot)
        {
            if (mParent == null || mParent != trs)
            {
                mParent = trs;
                transform.SetParent(mParent, true);
            }
        }

        public bool GetScreenDialogShowingStatus()
        {
            return mStatus != Status.None;
        }

        public bool GetPayScrollShowingStatus()
        {
            return mShowingPayScroll;
        }

        /// <summary>
        /// Does nothing before InitScreenDialog has cached m_GameObject.
        /// </summary>
        public void ShowVideoUIRoot(bool show)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, $"ShowVideoUIRoot show={show}");
            if (m_GameObject != null && m_GameObject.activeSelf != show)
            {
                m_GameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Resets the UI before switching executers. It unregisters before registering, so repeated
        /// binds leave one screen-change subscription; ShutDown removes it.
        /// </summary>
        public void BindScreenExecuter(IVideoAuthControllerInterface executer)
        {
            mExecuter = executer;
            Reset(); //执行就恢复默认
            
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, DORDATORVideoScreenChanged);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, DORDATORVideoScreenChanged);
        }

        public void InitScreenDialog(IVideoAuthControllerInterface executer)
        {
            // These two are refreshed on every call, even when the one-time binding below is
            // skipped.
            m_Canvas = gameObject.GetComponent<Canvas>();
            m_GameObject = gameObject;
            if (mHasInit) return;
            mHasInit = true;

            BindAuthButtons(mVipButtons);
            BindAuthButtons(mScrollBarButtons);
            BindAuthButtons(mPayButtons);
            BindAuthButtons(mSportButtons);
            BindAuthButtons(mInteractiveVipButtons);
            
            // The button GameObject itself is the click parameter, so OnCommonButtonClicked can
            // tell the two buttons apart by reference.
            VideoPageUtil.YK_SetMenuButtonUGUI(mDialogFirstButton, mDialogFirstButton,
               OnCommonButtonClicked, null, null, true);
            AddPopUpEffect(mDialogFirstButton);

            VideoPageUtil.YK_SetMenuButtonUGUI(mDialogSecondButton, mDialogSecondButton,
                OnCommonButtonClicked, null, null, true);
            AddPopUpEffect(mDialogSecondButton);

            if (mTempCenterButton != null)
            {
                mTempCenterButton.SetActive(false);
            }
            // Must stay after the caching above because ResetScreenDialog uses m_Canvas and
            // m_GameObject.
            ResetScreenDialog();
        }

        /// <summary>
        /// Reused buffer for the world-space top point of the 2D screen.
        /// </summary>
        private Vector3 _screenSize = Vector3.zero;

        /// <summary>
        /// Places the scroll bar at the top point of the 2D video screen. The point is converted
        /// into the parent's local space and its z is forced to 1800, so only x and y follow the
        /// screen; the localPosition write overrides the earlier world position write.
        /// </summary>
        private void DORDATORVideoScreenChanged(object msg)
        {
            YKVideoPlayPageData pageData =
                YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            Video2DScreenSizeData screenData = pageData.GetVideo2DScreenScreenWidthAndHeightAndPosition;
            var trans = mScrollPayRoot.transform;
            _screenSize.Set(screenData.top.x, screenData.top.y, screenData.top.z);
            trans.position = _screenSize;
            Vector3 _p = trans.parent.InverseTransformPoint(_screenSize);
            _p.z = 1800;
            trans.localPosition = _p;
        }


        /// <summary>
        /// Gets or adds the popout component and sets it to a small scale pop with no collider
        /// resize and no position change.
        /// </summary>
        private void AddPopUpEffect(GameObject target)
        {
            if (target != null)
            {
                var popupEffect = YK_VideoMoudleTools.GetNullAddComponent<MenuItemPopout>(target);
                popupEffect.Scale = 0.05f;
                popupEffect.ScaleSpeed = 1.0f;
                popupEffect.ResizeCollider = false;
                popupEffect.ChangePosition = false;
                popupEffect.PopoutDistence = Vector3.zero;
                popupEffect.ResetIsPrevSetted();
            }
        }
        public void Reset()
        {
            ResetScreenDialog();
        }

        /// <summary>
        /// Requests the poster with no source, passing the default and success callbacks, then
        /// hides all three layers. The explicit hide and canvas disable at the end also cover the
        /// case where no executer is bound, since DoShowPurchaseGuide returns early then.
        /// </summary>
        private void ResetScreenDialog()
        {
            ViewUtil.SetTexture(mPayPoster, null, ImageUtils.ImageType.Portrait, SetDefaultTexture, SetTextureSuccess);
            mStatus = Status.None;
            JustHidePayScroll();
            JustHidePurchaseGuide();
            JustHideScreenErrorTips();
            YKViewHelper.SetActiveUseChangeLayer(m_GameObject, false);
            m_Canvas.enabled = false;
        }
        
        /// <summary>
        /// Dark tint used when the poster falls back to its default texture.
        /// </summary>
        private Color _deaultColor = new Color(0.169f, 0.161f, 0.22f, 0.925f);
        private void SetDefaultTexture()
        {
            mPayPoster.color = _deaultColor;
            logo.enabled = true;
        }

        private void SetTextureSuccess()
        {
            mPayPoster.color = Color.white;
            logo.enabled = false;
        }


        /// <summary>
        /// Any request without an executer, or with isShow false, just hides the bar. Otherwise
        /// JustHidePurchaseGuide runs HideScreenBuy, which deactivates the panel and disables the
        /// canvas. The panel is then reactivated here, and the canvas comes back at the end of
        /// DoLayOut.
        /// </summary>
        public void DoShowScrollPayBar(bool isShow)
        {
            if (mExecuter == null || !isShow)
            {
                mScrollPayRoot.SetActive(false);
                return;
            }

            CommonBuyDialogStatus buyDialogStatus = mExecuter.GetCommonBuyDialogStatus();
            JustHidePurchaseGuide();

            if (buyDialogStatus != null && buyDialogStatus is FixedBarBuyDialogStatus)
            {
                mScrollPayRoot.SetActive(true);
                YKViewHelper.SetActiveUseChangeLayer(m_GameObject, true);
                DoSetButton(AuthenButtonsType.ScrollBar, buyDialogStatus);
                // The preview bar impression is only reported when the panel is really active.
                if (m_GameObject.activeSelf)
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowPreviewBarBlock();
                }
            }
            else
            {
                mScrollPayRoot.SetActive(false);
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI,
                    "DoShowScrollPayBar() buyDialogStatus==null||(buyDialogStatus is not FixedBarBuyDialogStatus)");
            }
        }

        /// <summary>
        /// Hide helpers that route through the show methods with show set to false, so each layer's
        /// own bookkeeping runs (status, callbacks, canvas).
        /// </summary>
        private void JustHideScreenErrorTips()
        {
            DoShowScreenErrorTips(false, string.Empty, string.Empty, string.Empty);
        }

        private void JustHidePurchaseGuide()
        {
            DoShowPurchaseGuide(false, 0);
        }

        private void JustHidePayScroll()
        {
            DoShowScrollPayBar(false);
        }

        /// <summary>
        /// Opens the error dialog with empty text and no actions, so both dialog buttons are
        /// hidden. The live block must be activated after that call, because DoShowScreenErrorTips
        /// always deactivates it.
        /// </summary>
        public void DoShowLiveErrorTips(bool show, string title, string liveName, string liveTime)
        {
            DoShowScreenErrorTips(true, string.Empty, string.Empty, string.Empty);
            if (!mliveTipsRoot.activeSelf)
            {
                mliveTipsRoot.SetActive(true);
            }
            
            mliveTitle.text = title;
            mliveName.text = liveName;
            mliveTime.text = liveTime;
        }

        /// <summary>
        /// Shows or hides the error dialog. Showing makes the panel and canvas visible and sets the
        /// status to Error, then fills the text and shows each button only if its action is
        /// non-null. Hiding clears the callbacks.
        /// </summary>
        public void DoShowScreenErrorTips(bool show, string content = "", string firstBtnText = "",
            string secondBtnText = "", Action firstAction = null, Action secondAction = null)
        {
            DordatorLog.LogDebug("UNITY",
                $"{YKDebugLogPrefix.s_refactorScreenDialogUI}content={content}, " + $"firstBtnText={firstBtnText}," +
                $"secondBtnText={secondBtnText}");
            bool hasFirstAction = false, hasSecondAction = false;
            
            if (mliveTipsRoot.activeSelf)
            {
                mliveTipsRoot.SetActive(false);
            }
            // Showing activates the panel and canvas directly, without the DoLayOut delay the
            // purchase layers use.
            if (show)
            {
                YKViewHelper.SetActiveUseChangeLayer(m_GameObject, true);
                m_Canvas.enabled = true;

                if (mStatus == Status.Purchase)
                {
                    JustHidePurchaseGuide();
                }

                mStatus = Status.Error;
            }
            else if (mStatus == Status.Error)
            {
                mStatus = Status.None;
            }

            if (mDialogRoot.activeSelf != show)
            {
                mDialogRoot.SetActive(show);
            }

            if (show)
            {
                hasFirstAction = firstAction != null;
                mDialogTips.text = content;
                mDialogFirstButton.SetActive(firstAction != null);
                mDialogFirstText.text = firstBtnText;
                mDialogSecondButton.SetActive(secondAction != null);
                mDialogSecondText.text = secondBtnText;
                hasSecondAction = secondAction != null;

                //记录下回调，做个容错处理
                mFirstButtonCallBack = firstAction;
                mSecondButtonCallBack = secondAction;

                //当两个button都有的时候，退回预设布局
                if (hasFirstAction && hasSecondAction)
                {
                    //统一负责UI展示，初始化游戏对象的布局
                    RectTransform btFirst = mDialogFirstButton.GetComponent<RectTransform>();
                    btFirst.localScale = Vector3.one;
                    btFirst.anchoredPosition3D = m_firstButtonLeftPosition;
                    MenuItemPopout btFirstPop = mDialogFirstButton.GetComponent<MenuItemPopout>();
                    if (btFirstPop != null) btFirstPop.ResetIsPrevSetted();

                    RectTransform btSecond = mDialogSecondButton.GetComponent<RectTransform>();
                    btSecond.anchoredPosition3D = m_secondButtonRightPosition;
                    btSecond.localScale = Vector3.one;
                    btFirstPop = mDialogSecondButton.GetComponent<MenuItemPopout>();
                    if (btFirstPop != null) btFirstPop.ResetIsPrevSetted();
                }
                //当只传一个带Action按钮的按钮的时候
                else if (hasFirstAction)
                {
                    //统一负责UI展示，初始化游戏对象的布局
                    RectTransform btFirst = mDialogFirstButton.GetComponent<RectTransform>();
                    btFirst.localScale = Vector3.one;
                    btFirst.anchoredPosition3D = m_btnCenterPosition;
                    MenuItemPopout btFirstPop = mDialogFirstButton.GetComponent<MenuItemPopout>();
                    if (btFirstPop != null) btFirstPop.ResetIsPrevSetted();
                }
            }
            else
            {
                // Dropping the callbacks on hide means a late click on a hidden button does
                // nothing.
                mFirstButtonCallBack = null;
                mSecondButtonCallBack = null;
            }
        }

        /// <summary>
        /// Does nothing at all, not even hiding, when no executer is bound. With a full-screen
        /// status it picks one root from the VIP type, the interactive mode and the sport flag,
        /// then fills that root's buttons. A bar status is handed to the scroll bar, and any other
        /// status hides the guide.
        /// </summary>
        public void DoShowPurchaseGuide(bool isShow, long qpId)
        {
            bool needShow = isShow;
            if (mExecuter == null)
            {
                return;
            }

            if (needShow) //这里处理所有的购买引导信息
            {
                CommonBuyDialogStatus buyDialogStatus = mExecuter.GetCommonBuyDialogStatus();
                if (buyDialogStatus != null && buyDialogStatus is FixedScreenBuyDialogStatus)
                {
                    YKViewHelper.SetActiveUseChangeLayer(m_GameObject, true);
                    m_Canvas.enabled = true;

                    // For VIP, interactive mode wins over the sport flag: interactive shows only
                    // its own root, plain VIP shows the VIP root, and sport shows the sport pay
                    // root with the VIP sub-root and the content reset to the origin.
                    if (buyDialogStatus.mVideoAuthVipType == AuthVideoVipType.Vip)
                    {
                        if (buyDialogStatus.mInteractiveMode != IVG.Protocol.IXVAFENInteractMode.None)
                        {
                            SetGameActive(mVipRoot, false);
                            SetGameActive(mPayRoot, false);
                            SetGameActive(mSportPayRoot, false);
                            mSportVipRoot.SetActiveBetter(false);
                            mInteractiveVipRoot.SetActiveBetter(true);
                        }
                        else if (buyDialogStatus.mIsSport == false)
                        {
                            SetGameActive(mVipRoot, true);
                            SetGameActive(mPayRoot, false);
                            SetGameActive(mSportPayRoot, false);
                            mInteractiveVipRoot.SetActiveBetter(false);
                        }
                        else
                        {
                            SetGameActive(mVipRoot, false);
                            SetGameActive(mPayRoot, false);
                            SetGameActive(mSportPayRoot, true);
                            mSportVipRoot.SetActiveBetter(true);
                            mInteractiveVipRoot.SetActiveBetter(false);
                            mChangePositionRoot.localPosition = Vector3.zero;
                        }

                        DoSetButton(AuthenButtonsType.Vip, buyDialogStatus);
                    }
                    else if (buyDialogStatus.mVideoAuthVipType == AuthVideoVipType.Buy ||
                             buyDialogStatus.mVideoAuthVipType == AuthVideoVipType.Coupon)
                    {
                        if (!buyDialogStatus.mIsSport)
                        {
                            SetGameActive(mPayRoot, true);
                            SetGameActive(mVipRoot, false);
                            SetGameActive(mSportPayRoot, false);
                            mInteractiveVipRoot.SetActiveBetter(false);
                            UpdatePoster();
                        }
                        else
                        {
                            SetGameActive(mPayRoot, false);
                            SetGameActive(mVipRoot, false);
                            SetGameActive(mSportPayRoot, true);
                            mInteractiveVipRoot.SetActiveBetter(false);
                            mSportVipRoot.SetActiveBetter(false);

                            mChangePositionRoot.localPosition = new Vector3(0, 151, 0);
                        }

                        DoSetButton(AuthenButtonsType.Pay, buyDialogStatus);
                    }

                    // Any other VIP type still enables the panel and canvas and is counted, but
                    // leaves the roots and buttons as they were.
                    if (m_GameObject.activeSelf)
                    {
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowPurchaseScreenBlock();
                    }
                }
                //理论上不会得到该信息
                else if (buyDialogStatus != null && buyDialogStatus is FixedBarBuyDialogStatus)
                {
                    m_Canvas.enabled = false;
                    DoShowScrollPayBar(true);
                }
                else
                {
                    needShow = false;
                    HideScreenBuy();
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI,
                        "DoShowPurchaseGuide() buyDialogStatus is null");
                }
            }
            else
            {
                HideScreenBuy();
            }
        }


      

        /// <summary>
        /// Hides every full-screen purchase root, then the panel and its canvas.
        /// </summary>
        private void HideScreenBuy()
        {
            SetGameActive(mVipRoot, false);
            SetGameActive(mPayRoot, false);
            SetGameActive(mSportPayRoot, false);
            mInteractiveVipRoot.SetActiveBetter(false);
            YKViewHelper.SetActiveUseChangeLayer(m_GameObject, false);
            m_Canvas.enabled = false;
        }

        /// <summary>
        /// Null-tolerant, and only calls SetActive when the state actually changes.
        /// </summary>
        private void SetGameActive(GameObject obj, bool show)
        {
            if (obj != null && obj.activeSelf != show)
            {
                obj.SetActive(show);
            }
        }



        /// <summary>
        /// Tints a purchase button image with the normal or focused color from YKCommonUISetting; a
        /// missing image is skipped.
        /// </summary>
        private void SwitchToNormal(Image image, bool buyButton)
        {
            if (image)
            {
                image.color = YKCommonUISetting.GetPurchaseButtonColor(buyButton, YKCommonUISetting.Status.Normal);
            }
        }

        private void SwitchToFocused(Image image, bool buyButton)
        {
            if (image != null)
            {
                image.color = YKCommonUISetting.GetPurchaseButtonColor(buyButton, YKCommonUISetting.Status.Focused);
            }
        }

        /// <summary>
        /// Loads the current video's square image as a portrait into the pay poster; the callbacks
        /// switch between the tinted default with logo and the plain poster.
        /// </summary>
        private void UpdatePoster()
        {
            YKVideoPlayPageData pageData =
                YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (pageData.GetCurrentVideoSquareInterface != null)
            {
                ViewUtil.SetTexture(mPayPoster, pageData.GetCurrentVideoSquareInterface, ImageUtils.ImageType.Portrait,
                    SetDefaultTexture, SetTextureSuccess);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI,
                    "UpdatePoster() pageData.GetCurrentVideoSquareInterface=null");
            }
            
        }


        /// <summary>
        /// Dispatches the error dialog buttons by reference to the stored callbacks. Clicks are
        /// dropped when no executer is bound, even though the callbacks themselves do not use it.
        /// </summary>
        private void OnCommonButtonClicked(System.Object param)
        {
            GameObject buttonObject = param as GameObject;
            if (buttonObject == null) return;
            if (mExecuter == null) return;
            
            DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorScreenDialogUI, $"{YKDebugLogPrefix.s_refactorScreenDialogUI}, OnCommonButtonClicked buttonName={buttonObject.name}");
            if (buttonObject == mDialogFirstButton)
            {
                if (mFirstButtonCallBack != null)
                {
                    mFirstButtonCallBack.Invoke();
                }
            }
            else if (buttonObject == mDialogSecondButton)
            {
                if( mSecondButtonCallBack != null)
                {
                    mSecondButtonCallBack.Invoke();
                }
            }
        }

        /// <summary>
        /// Forwards the button type, execute type and status data that SetButtonStatus stored on
        /// the clicked ButtonAuth to the executer.
        /// </summary>
        private void OnAuthButtonClicked(System.Object param)
        {
            if (param == null) return;
            ButtonAuth btAuth = param as ButtonAuth;
            if (btAuth != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorScreenDialogUI, $"OnAuthButtonClicked() info={btAuth.GetDebugInfo()}");
                if (mExecuter != null)
                {
                    mExecuter.ExecVideoAuthProgress(btAuth.mButtonType, btAuth.mButtonAuthExe, btAuth.mButtonData);
                }
            }
        }

        private void BindAuthButtons(List<ButtonAuth> buttons)
        {
            if (buttons == null) return;
            for (int i = 0; i < buttons.Count; i++)
            {
                BindAuthButtonEvent(buttons[i]);
            }
        }

        /// <summary>
        /// Null entries in the serialized lists are skipped; the ButtonAuth instance is passed as
        /// the click parameter.
        /// </summary>
        private void BindAuthButtonEvent(ButtonAuth ba)
        {
            if (ba == null) return;
            VideoPageUtil.YK_SetMenuButtonUGUI(ba.mButton, ba, OnAuthButtonClicked, null, null, true);
            AddPopUpEffect(ba.mButton);
        }

        #region DealButtonChange

        private void DoSetButton(AuthenButtonsType bt, CommonBuyDialogStatus status)
        {
            // Status strings are split on '_' with empty entries dropped. For example "1_2" gives
            // the two scroll bar buttons a clickable first and a visible but unclickable second,
            // while "1__2" also yields only two entries.
            if (bt == AuthenButtonsType.ScrollBar && status is FixedBarBuyDialogStatus)
            {
                FixedBarBuyDialogStatus _statusData = status as FixedBarBuyDialogStatus;
                string[] _strs = _statusData.mBtnStatus.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                SetButtonStatus(mScrollBarButtons, _strs, _statusData._button, _statusData._buttonText,
                    AuthenButtonsType.ScrollBar, _statusData);

              


                if (_statusData.mIsSport)
                {
                    // Only the first scroll bar button is recolored.
                    mScrollBarButtons[0].SetToSportColor(true, mSportGradientC1, mSportGradientC2);
                }
                else
                {
                    mScrollBarButtons[0].SetToSportColor(false, mVRGradientC1, mVRGradientC2);
                }
                mScrollPayTips.text = _statusData.mMainTips;
            }
            else if (status is FixedScreenBuyDialogStatus)
            {
                FixedScreenBuyDialogStatus _statusData = status as FixedScreenBuyDialogStatus;
                string[] _strs = _statusData.mBtnStatus.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                // List choice order: the sport flag first, then interactive mode, then VIP versus
                // pay by the VIP type.
                List<ButtonAuth> _obs = null;
                if (_statusData.mIsSport)
                {
                    _obs = mSportButtons;
                }
                else if (_statusData.mInteractiveMode != IVG.Protocol.IXVAFENInteractMode.None)
                {
                    _obs = mInteractiveVipButtons;
                }
                else
                {
                    _obs = _statusData.mVideoAuthVipType == AuthVideoVipType.Vip ? mVipButtons : mPayButtons;
                }

                // Full-screen lists are always tagged Pay here, so OnAuthButtonClicked reports Pay
                // for them.
                SetButtonStatus(_obs, _strs, _statusData._button, _statusData._buttonText,
                    AuthenButtonsType.Pay, _statusData);
                // The first and third buttons swap the highlight. When the first is hidden or
                // unclickable (status 0 or 2), the third gets the gradient; for example "1_1_1"
                // highlights the first and grays the third.
                if (_obs != null && _obs.Count == 3)
                {
                    if (_obs[0].mStatus == 0 || _obs[0].mStatus == 2)
                    {
                        _obs[0].EnableGradient(false, mGrayColor, mGrayBbTextColor, mGradientBgTextColor);
                        _obs[2].EnableGradient(true, mGrayColor, mGrayBbTextColor, mGradientBgTextColor);
                    }
                    else
                    {
                        _obs[0].EnableGradient(true, mGrayColor, mGrayBbTextColor, mGradientBgTextColor);
                        _obs[2].EnableGradient(false, mGrayColor, mGrayBbTextColor, mGradientBgTextColor);
                    }
                }



                // The main tips go to the visible root's text; the plain case writes both the VIP
                // and pay texts because only one of those roots is shown.
                if (status.mIsSport)
                {
                    mSportContentTips.text = _statusData.mMainTips;
                }
                else if (status.mInteractiveMode != IVG.Protocol.IXVAFENInteractMode.None)
                {
                    mInteractiveVipContentTips.text = _statusData.mMainTips;
                }
                else
                {
                    mVipContentTips.text = _statusData.mMainTips;
                    mPayContentTips.text = _statusData.mMainTips;
                }
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorScreenDialogUI, "DoButtonChange() Fatal Error");
            }

            // Stopping running coroutines first keeps an older DoLayOut from interleaving with
            // this one on the shared mTmpbuttons field.
            StopAllCoroutines();
            StartCoroutine(DoLayOut(bt));
        }

        /// <summary>
        /// List chosen by DoLayOut, kept in a field across its yields.
        /// </summary>
        private List<ButtonAuth> mTmpbuttons;

        /// <summary>
        /// Spreads layout over frames. The scroll bar's layout is rebuilt first, then each button
        /// is reset to unit scale and zero z. The scroll layout group is toggled to force a
        /// recalculation, popout effects are reset, and only then is the canvas enabled so
        /// half-laid-out buttons are never drawn.
        /// </summary>
        private IEnumerator DoLayOut(AuthenButtonsType bt)
        {
            mTmpbuttons = null;
            HorizontalLayoutGroup layoutGroup = null;
            if (bt == AuthenButtonsType.Vip)
            {
                mTmpbuttons = mVipButtons;
                layoutGroup = mVipLayoutGroup;
            }
            else if (bt == AuthenButtonsType.Pay)
            {
                mTmpbuttons = mPayButtons;
                layoutGroup = mPayLayoutGroup;
            }
            else if (bt == AuthenButtonsType.ScrollBar)
            {
                mTmpbuttons = mScrollBarButtons;
                LayoutRebuilder.ForceRebuildLayoutImmediate(mScrollPayRoot.GetComponent<RectTransform>());
                // Each yield return 0 waits one frame so the layout system can apply the previous
                // step.
                yield return 0;
            }

            RefreshBoxCollider(mTmpbuttons);
            yield return 0;
            if (bt == AuthenButtonsType.ScrollBar)
            {
                if (mScrollBarLayOutGroup != null)
                {
                    mScrollBarLayOutGroup.enabled = false;
                    mScrollBarLayOutGroup.enabled = true;
                }
            }

            yield return 0;
            ResetButtonEffect(mTmpbuttons);
            m_Canvas.enabled = true;
        }

        /// <summary>
        /// Calls ResetEffect on every button in the list; DoLayOut runs this last, after the
        /// buttons have been laid out.
        /// </summary>
        private void ResetButtonEffect(List<ButtonAuth> buttons)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].ResetEffect();
            }
        }

        /// <summary>
        /// Reports the impression for whichever purchase layer the current status describes,
        /// without touching the UI.
        /// </summary>
        public void DoStatisticShow()
        {
            if (mExecuter == null) return;

            CommonBuyDialogStatus buyDialogStatus = mExecuter.GetCommonBuyDialogStatus();
            if (buyDialogStatus != null)
            {
                if (buyDialogStatus is FixedBarBuyDialogStatus)
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowPreviewBarBlock();
                }
                else if (buyDialogStatus is FixedScreenBuyDialogStatus)
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowPurchaseScreenBlock();
                }
            }
        }


        /// <summary>
        /// Despite its name, this calls RefreshLayOut on every button, resetting scale and z and
        /// refreshing text backgrounds.
        /// </summary>
        private void RefreshBoxCollider(List<ButtonAuth> buttons)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].RefreshLayOut();
            }
        }

        //区域1：按钮统一处理完成后统一进行内部状态的更新
        private void SetButtonStatus(List<ButtonAuth> buttons, String[] status, Int32[] auth, String[] texts,
            AuthenButtonsType bType, CommonBuyDialogStatus data)
        {
            // All four collections must be non-null and of equal length, or nothing is changed.
            // With three buttons, status "1_1_0", three auth codes and three texts, each button
            // gets its text and execute type, and the third is hidden.
            if (buttons == null || auth == null || texts == null || status == null) return;
            if (buttons.Count != auth.Length || auth.Length != texts.Length || texts.Length != status.Length) return;

            for (int i = 0; i < status.Length; i++)
            {
                ButtonAuth _btn = buttons[i];
                _btn.SetStatus(status[i]);
                _btn.mButtonText.text = texts[i];
                // The server's integer codes are cast directly to AuthenExecuteType and stored for
                // OnAuthButtonClicked along with the type and data.
                _btn.mButtonAuthExe = (AuthenExecuteType)auth[i];
                _btn.mButtonType = bType;
                _btn.mButtonData = data;
            }
        }

        #endregion

        /// <summary>
        /// Resets the UI and removes the screen-change subscription added in BindScreenExecuter.
        /// </summary>
        public void ShutDown()
        {
            Reset();
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged,
                DORDATORVideoScreenChanged);
        }
    }
}
