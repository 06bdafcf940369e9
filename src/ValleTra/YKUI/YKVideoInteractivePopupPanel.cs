/*
 * Shows an interactive popup for a video block with a title that expands on hover, a preview video
 * in a raw image, a close button, a VIP corner and a countdown bar. Show accepts only
 * ExploreNormalData. It binds the close button to the first button's action and the background
 * button to the player control, then starts the countdown. Either press calls the executer and
 * then cancels the countdown; when the countdown runs out, OnCountDownCtrlOver handles the buttons
 * and control. The preview plays through UnityVideoPlayerMachine and appears only once its
 * prepared callback routes the output into this panel's render texture.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using galriLia;

using System;
using DG.Tweening;
using System.Collections.Generic;
using IVG;
using IVG.Protocol;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Hide clears the block data and the countdown, but the render texture, the fold positions and
    /// the hover handlers persist for the next Show.
    /// </summary>
    public class YKVideoInteractivePopupPanel : MonoBehaviour, IYkVideoInteractiveCtrl
    {
        #region 交互数据

        IXVAFENProtocolInteractCtrlCountDown _ctrl;
        /// <summary>
        /// Player control of the block. It drives the background button action, its statistics and
        /// the VIP corner, and stays null when Show has no executer.
        /// </summary>
        IXVAFENProtocolInteractCtrlPlayer _playerCtrl;
        List<IXVAFENInteractButton> _buttons;
        IVGInteractExecuter _executer;

        private float _maxValue;
        private float _currentValue;
        private Vector3 _timeCountScale = Vector3.one;
        ExploreNormalData _exploreNormalData;
        IXVAFENIndexInteractBlock _curblock;

        OverFlowText _overFlowText;
        RectTransform _progressRectTransform;

        /// <summary>
        /// When folded, the title shrinks by 14 in height and the progress root drops by 60.
        /// </summary>
        float _foldRectOffset = 14;
        float _foldOffset = 60;
        //收起状态下进度条位置
        Vector2 _foldPosition;
        Vector2 _foldTxtRect;

        //展开状态下进度条位置位置
        Vector2 _noFoldPosition;
        Vector2 _noFoldTxtRect;
        bool _isPlay = false;

        private RenderTexture _renderTexture;
        /// <summary>
        /// Created on first use at the raw image's size, truncated to whole pixels, with no depth
        /// buffer and 4x antialiasing. The same texture is reused for every later preview, and
        /// Clear does not release it.
        /// </summary>
        private RenderTexture RT
        {
            get
            {
                if (_renderTexture == null)
                {
                    _renderTexture = new RenderTexture((int)rmg_picRawImage.rectTransform.sizeDelta.x, (int)rmg_picRawImage.rectTransform.sizeDelta.y, 0);
                    _renderTexture.name = "interactive";
                    _renderTexture.antiAliasing = 4;
                    _renderTexture.anisoLevel = 1;
                    _renderTexture.useMipMap = false;
                }
                return _renderTexture;
            }
        }

        #endregion

        #region GameObjectData
        [HideInInspector]
        public GameObject m_empty_logo;
        [HideInInspector]
        public GameObject m_progress;
        [HideInInspector]
        public GameObject m_vip;
        [HideInInspector]
        public GameObject rmg_pic;
        [HideInInspector]
        public RawImage rmg_picRawImage;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;
        [HideInInspector]
        public GameObject txt_vip;
        [HideInInspector]
        public Text txt_vipText;
        [HideInInspector]
        public GameObject ykbtn_close;
        [HideInInspector]
        public YKButton ykbtn_closeYKButton;
        [HideInInspector]
        public GameObject ykbtn_bg;
        [HideInInspector]
        public YKButton ykbtn_bgYKButton;
        [HideInInspector]
        public GameObject m_progress_root;
        public object context;

        #endregion

        protected virtual void Start()
        {
            // The title Text must be an OverFlowText, because its IsFold flag decides whether
            // hovering expands the title.
            _overFlowText = txt_titleText as OverFlowText;
            _progressRectTransform = m_progress_root.transform as RectTransform;


            // The layout as placed is the unfolded state, and the folded state is derived from it:
            // a progress root at (0, -100) folds to (0, -160), and a 400 x 80 title folds to 400 x
            // 66.
            _noFoldPosition = _progressRectTransform.anchoredPosition;
            _noFoldTxtRect = _overFlowText.rectTransform.sizeDelta;

            _foldPosition = new Vector2(_progressRectTransform.anchoredPosition.x, _progressRectTransform.anchoredPosition.y - _foldOffset);
            _foldTxtRect = new Vector2(_overFlowText.rectTransform.sizeDelta.x, _overFlowText.rectTransform.sizeDelta.y - _foldRectOffset);

            // The panel starts folded and stays hidden until Show; the hover handlers are
            // registered once here.
            _overFlowText.rectTransform.sizeDelta = _foldTxtRect;
            _progressRectTransform.anchoredPosition = _foldPosition;

            gameObject.SetActiveBetter(false);
            ykbtn_bgYKButton.SetOnOver(null, OnOver);
            ykbtn_bgYKButton.SetOnOut(null, OnOut);
        }

        public void Hide()
        {
            // Clearing first drops the block data and zeroes the countdown, so a hidden panel
            // never reaches expiry.
            Clear();
            gameObject.SetActiveBetter(false);
        }

        public void Clear()
        {
            _ctrl = null;
            _playerCtrl = null;
            _buttons = null;
            _curblock = null;
            _executer = null;
            _maxValue = 0;
            _currentValue = 0;
            _timeCountScale = Vector3.one;
            _isPlay = false;
            rmg_picRawImage.SetEnable(false);
        }

        public void Show(InterBaseData data)
        {
            // Other data types are ignored, and the panel is not activated.
            _exploreNormalData = data as ExploreNormalData;
            if (_exploreNormalData == null)
            {
                return;
            }

            gameObject.SetActiveBetter(true);
            // The preview stays hidden until _OnPrepared shows it.
            rmg_picRawImage.SetEnable(false);
            _executer = _exploreNormalData.Executer;
            _buttons = _exploreNormalData.Buttons;
            _curblock = data.CurInteractBlock;

            // Without an executer, no player control is found and SetCountDownData finds no
            // countdown.
            if (_executer != null)
            {
                _playerCtrl = _executer.FindPlayerCtrl(_exploreNormalData.Ctrls);
            }

            SetCloseButtonData(_buttons);
            SetCountDownData(_exploreNormalData.Ctrls);
            SetTitleData(_exploreNormalData.Title);
            // Without a player control the vip corner is hidden.
            SetVipConner(_playerCtrl != null && _playerCtrl.mMarkType == "vip");

            // The statistic interface is fetched once here and captured by the background button
            // handler.
            var page = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            var statistInterface = page.GetStatisticInterface;
            // The handler reads _playerCtrl and _executer when pressed, so it uses what the latest
            // Show stored. It reports the click, runs the player control with autoselect false and
            // then stops the countdown.
            ykbtn_bgYKButton.SetOnSelected(null, (o) =>
            {
                if (statistInterface != null)
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_full_ply", _playerCtrl.mBlock, _playerCtrl.mRseat, statistInterface.getAid(), statistInterface.getCtrlPlayerQpid(_playerCtrl), statistInterface.getSqpid(), statistInterface.getIamvid(), statistInterface.getHd_type());
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, "YKVideoInteractivePopupPanel OnSelected");
                _executer.ExecuteCtrl(_playerCtrl, false);
                StopCountDownNoAction();
            });

            // An empty Pic starts no preview and leaves the raw image hidden.
            SetTexture(_exploreNormalData.Pic);
            //显示埋点
            if (statistInterface != null)
            {
                string a;
                string rseattype;
                string plogSpecialParam;
                statistInterface.getPageBlockSeat(_curblock, out a, out rseattype, out plogSpecialParam);
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithIVG(rseattype, statistInterface.getAid(), statistInterface.getCtrlPlayerQpid(_playerCtrl), statistInterface.getSqpid(), statistInterface.getIamvid(), statistInterface.getHd_type());
            }
        }

        public IXVAFENIndexInteractBlock GetCurInteractBlock()
        {
            return _curblock;
        }

        /// <summary>
        /// Expands the title and raises the progress root to the unfolded layout only when the text
        /// reports itself folded; OnOut always returns to the folded layout.
        /// </summary>
        private void OnOver(object o)
        {
            if (_overFlowText.IsFold)
            {
                _overFlowText.rectTransform.sizeDelta = _noFoldTxtRect;
                _progressRectTransform.anchoredPosition = _noFoldPosition;
            }
        }
        private void OnOut(object o)
        {
            _overFlowText.rectTransform.sizeDelta = _foldTxtRect;
            _progressRectTransform.anchoredPosition = _foldPosition;
        }

        /// <summary>
        /// Asks the shared player machine to play the URL with this panel's callbacks; nothing is
        /// shown until the prepared callback fires.
        /// </summary>
        private void SetTexture(string url)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, string.Format("YKVideoInteractivePopupPanel SetTexture time={1} url={0}", url, Time.realtimeSinceStartup));
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            var tex = galriLia.UnityVideoPlayerMachine.Ins;
            tex.TryPlayURL(url, _OnPrepared, _OnError, _OnStarted, _OnSeekCompleted, null, false, true);
        }

        private void _OnStarted()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, "OnVideoStarted time=" + Time.realtimeSinceStartup);
        }
        private void _OnPrepared()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, "OnPrepareFinished time=" + Time.realtimeSinceStartup);

            // Enables the image, points the player at the render texture, then shows that texture,
            // which RT creates on first use.
            this.rmg_picRawImage.SetEnable(true);
            galriLia.UnityVideoPlayerMachine.Ins.SetRenderTextureToPlayer(this.RT);
            this.rmg_picRawImage.texture = this.RT;
        }

        private void _OnSeekCompleted()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, string.Format("OnVideoSeekCompleted time={0}", Time.realtimeSinceStartup));
        }

        private void _OnError()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, string.Format("OnVideoError time={0}", Time.realtimeSinceStartup));
        }

        private void SetTitleData(string title)
        {
            ViewUtil.SetLableText(txt_titleText, title);
        }

        private void SetVipConner(bool isVip)
        {
            m_vip.SetActiveBetter(isVip);
        }

        /// <summary>
        /// With no buttons the close button is hidden; otherwise it runs only the first button's
        /// action.
        /// </summary>
        private void SetCloseButtonData(List<IXVAFENInteractButton> buttons)
        {
            if (buttons == null || buttons.Count <= 0)
            {
                ykbtn_close.SetActive(false);
                return;
            }
            ykbtn_close.SetActive(true);

            var button = buttons[0];
            ykbtn_closeYKButton.GetComponent<YKButton>().SetOnSelected(null, (o) =>
            {
                _executer.ExecuteAction(button, false);
                StopCountDownNoAction();
            });
        }

        private void SetCountDownData(List<IXVAFENProtocolBaseInteractCtrl> ctrls)
        {
            StopCountDownNoAction();
            // A missing executer counts as no countdown.
            _ctrl = _executer != null ? _executer.FindCountDownCtrl(ctrls) : null;
            // No content is hidden when there is no countdown; _currentValue stays 0 and the
            // progress bar keeps its last scale.
            if (_ctrl != null)
            {
                _maxValue = _ctrl.mCountDownTime;
                _currentValue = _maxValue;

                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, "SetCountDownData _ctrl _maxValue=" + _ctrl.mCountDownTime);
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgUI, "SetCountDownData _ctrl is null");
            }
        }

        /// <summary>
        /// Puts the remaining fraction on the bar's x scale: 3 seconds left of 12 gives 0.25.
        /// </summary>
        private void SetCountDownData()
        {
            float scale = _currentValue / _maxValue;

            _timeCountScale.Set(scale, 1, 1);
            m_progress.transform.localScale = _timeCountScale;
        }

        // 中断倒计时不触发ExecuteCtrl
        private void StopCountDownNoAction()
        {
            _currentValue = 0;
        }

        /// <summary>
        /// On the frame the countdown reaches zero, it clamps to 0, sends the expiry statistic and
        /// lets the executer resolve the buttons and control, with no default-button choice. The
        /// bar is then drawn at scale 0.
        /// </summary>
        private void Update()
        {
            if (_currentValue > 0)
            {
                _currentValue -= Time.deltaTime;
                if (_currentValue <= 0)
                {
                    _currentValue = 0;
                    var page = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    var statistInterface = page.GetStatisticInterface;
                    if (statistInterface != null)
                    {
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR("hd_full_ply", _ctrl.mBlock, _ctrl.mRseat, statistInterface.getAid(), statistInterface.getSqpid(), statistInterface.getIamvid(), statistInterface.getHd_type());
                    }
                    _executer.OnCountDownCtrlOver(_buttons, _ctrl);

                }
                SetCountDownData();
            }
            // 测试使用
            if (Input.GetKeyDown(KeyCode.G))
            {
                SetTexture("https://media.example/clips/sample_converted.mp4");
            }
        }



        public bool IsShow()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Fixed indices into GameObjectData: 0 empty logo, 1 progress, 2 VIP corner, 3 preview
        /// image, 4 title, 5 VIP text, 6 close button, 7 background button, 8 progress root. The
        /// prefab order must match.
        /// </summary>
        public void Awake()
        {
            var gameObjectData = this.gameObject.GetComponent<GameObjectData>();

            this.m_empty_logo = gameObjectData.GameObjects[0].gameObject;
            this.m_progress = gameObjectData.GameObjects[1].gameObject;

            this.m_vip = gameObjectData.GameObjects[2].gameObject;

            this.rmg_pic = gameObjectData.GameObjects[3].gameObject;
            this.rmg_picRawImage = this.rmg_pic.GetComponent<UnityEngine.UI.RawImage>();

            this.txt_title = gameObjectData.GameObjects[4].gameObject;
            this.txt_titleText = this.txt_title.GetComponent<UnityEngine.UI.Text>();

            this.txt_vip = gameObjectData.GameObjects[5].gameObject;
            this.txt_vipText = this.txt_vip.GetComponent<UnityEngine.UI.Text>();

            this.ykbtn_close = gameObjectData.GameObjects[6].gameObject;
            this.ykbtn_closeYKButton = this.ykbtn_close.GetComponent<YKButton>();

            this.ykbtn_bg = gameObjectData.GameObjects[7].gameObject;
            this.ykbtn_bgYKButton = this.ykbtn_bg.GetComponent<YKButton>();

            this.m_progress_root = gameObjectData.GameObjects[8].gameObject;
        }
    }
}
