/*
 * Drives the console "next" button and its hover preview card, which shows the next video's title
 * and thumbnail. The one-argument BindUI wires the button callbacks and registers for
 * OnGetNextVideoSquareDone. The long overload also binds the preview widgets, and hover, move-out
 * and message handling all need those. The button and the preview both send
 * OnTryManualPlayNextVideoSquare: the button after a one-second tween with ConsoleNext, the
 * preview at once with ConsoleFocusNext. The preview stays visible while either the button or the
 * preview focus widget has focus, and CheckAutoHide runs once both have lost it.
 */
using Newtonsoft.Json.Serialization;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

namespace ValleTra.VideoModule
{
    public class NextBtnController : IFunctionController
    {
        private IVideoNextSource mSource;
        private YK_BtnConsoleWidget mBtn;
        private RawImage _nextIcon;
        private Text _nextTitleText;
        private GameObject _nextForcusGameObject;
        public YK_FocusWidget _nextFocus;
        public VRStandardAssets.Menu.MenuButton _nextFocusYKMenuButton;
        public Action CheckAutoHide;
        public GameObject NextForcusMask;
        public GameObject _nextGameObject;
        /// <summary>
        /// Thumbnail tint used with the default logo when no picture loads.
        /// </summary>
        private Color _deaultColor = new Color(0.169f, 0.161f, 0.22f, 0.925f);
        public Image _defaultLogo;
        
        public void BindSource(IFunctionSource source)
        {
            mSource = source as IVideoNextSource;
        }

        public bool IfShowNextSwitchButton()
        {
            if (mSource == null)
            {
                return false;
            }
            return mSource.IfShowNextSwitchButton();
        }

        public void ShutDown()
        {
            mSource = null;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
            this.mBtn.onBtnHover = OnBtnHover;
            mBtn.onBtnMoveOut = OnBtnMoveOut;
            _nextGameObject = uiWidget.gameObject;
            // The handler fills the preview card once the source has data for the next video.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnGetNextVideoSquareDone", OnGetNextVideoSquareDone);
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget, RawImage nextIcon, Text nextTitleText, GameObject nextForcusGameObject,YK_FocusWidget nextFocus, Action checkAutoHide, GameObject nextForcusMask,Image logo)
        {
            BindUI(uiWidget);
            this._nextIcon = nextIcon;
            this._nextTitleText = nextTitleText;
            this._nextForcusGameObject = nextForcusGameObject;
            this._nextFocus = nextFocus;
            this._defaultLogo = logo;
            
            // The focus widget must carry a MenuButton, whose selection plays the next video the
            // same way the button does.
            _nextFocusYKMenuButton = _nextFocus.GetComponent<VRStandardAssets.Menu.MenuButton>();
            CheckAutoHide = checkAutoHide;
            _nextFocus.InitWidget(0, 0, false);
            _nextFocus.SetCallBack(OnSettingSubPanelHoverOn, OnSettingSubPanelHoverOut);
            _nextFocusYKMenuButton.SetOnSelected(null, OnClickSettingSubPanel);
            // The preview and its mask start hidden and appear only on hover.
            _nextForcusGameObject.SetActiveBetter(false);
            NextForcusMask = nextForcusMask;
            NextForcusMask.SetActiveBetter(false);
        }

        public void EnableButton(bool enable)
        {
            this.mBtn.EnableBtn(enable);
        }

        public void Refresh()
        {
            if (mSource == null)
            {
                return;
            }
            
            bool hasNext = mSource.IfEnableNextControl();
            EnableButton(hasNext);
            // With a next video, the icon is white at 0.6 alpha. Without one, UpdateIconDisable
            // sets it to 0.15.
            if (hasNext)
            {
                Color col = new Color(1,1,1, 0.6f);
                mBtn.m_icon.color = col;
            }
            else
            {
                UpdateIconDisable();
            }
        }
        
        private void UpdateIconDisable()
        {
            Color col = new Color(1,1,1,0.15f);
            mBtn.m_icon.color = col;
        }

        private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            // The message waits for a one-second tween on the button's object. mSource is checked
            // inside the callback, so a ShutDown during the wait stops the message.
            TweenTime.Begin(_nextGameObject, 1, () =>
            {
                if (mSource != null)
                {
                    VRServiceManager.GetMessageService().SendMessage("OnTryManualPlayNextVideoSquare", AutoPlayType.ConsoleNext);
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.next);
                }
            });
        }

        private void OnBtnHover(YK_BtnConsoleWidget widget, object param)
        {
            _nextForcusGameObject.SetActiveBetter(true);
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().OverConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.selection_focus);
        }

        private void OnBtnMoveOut(YK_BtnConsoleWidget widget, object param)
        {
            // Leaving the button hides the preview only if the preview widget lacks focus, so
            // moving from the button onto the preview keeps it open.
            if (!_nextFocus.Focus)
            {
                _nextForcusGameObject.SetActiveBetter(false);
                CheckAutoHide();
            }
        }

        /// <summary>
        /// The mask appears only while the preview itself is hovered; the preview stays up either
        /// way.
        /// </summary>
        protected virtual void OnSettingSubPanelHoverOn(object obj)
        {
            NextForcusMask.SetActiveBetter(true);
            _nextForcusGameObject.SetActiveBetter(true);
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().OverConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.selection_focus);
        }
        protected virtual void OnSettingSubPanelHoverOut(object obj)
        {
            NextForcusMask.SetActiveBetter(false);
            // This mirrors OnBtnMoveOut: the preview hides and auto-hide is checked only if the
            // button does not hold focus either.
            if (!mBtn.Focus)
            {
                _nextForcusGameObject.SetActiveBetter(false);
                CheckAutoHide();
            }
        }
        
        /// <summary>
        /// A preview click plays at once, with ConsoleFocusNext and the next_focus statistic so it
        /// can be told apart from a button click.
        /// </summary>
        private void OnClickSettingSubPanel(object obj)
        {
            if (mSource != null)
            {
                VRServiceManager.GetMessageService().SendMessage("OnTryManualPlayNextVideoSquare", AutoPlayType.ConsoleFocusNext);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.next_focus);
            }
        }
        
        protected void OnGetNextVideoSquareDone(object obj)
        {
            // The message can still arrive after ShutDown, so mSource is checked first.
            if (mSource == null)
            {
                return;
            }
            PsNextSquare nextPlay = mSource.NextPlaySquareData();
            // With no next square the card keeps its previous content.
            if (nextPlay == null)
            {
                return;
            }

            // The title is set right away. The thumbnail then loads through SetTexturePic, which
            // calls either SetDefaultTexture or SetTextureSuccess.
            this._nextTitleText.text = nextPlay._square.Name();

            // 设置缩小图
            ViewUtil.SetTexturePic(_nextIcon, nextPlay._square, ImageUtils.ImageType.SmallLandscape, SetDefaultTexture, SetTextureSuccess);
        }

        /// <summary>
        /// Fallback look: dark tint with the default logo. SetTextureSuccess undoes both with a
        /// white tint and a hidden logo.
        /// </summary>
        private void SetDefaultTexture()
        {
            _nextIcon.color = _deaultColor;
            _defaultLogo.enabled = true;
        }

        private void SetTextureSuccess()
        {
            _nextIcon.color = Color.white;
            _defaultLogo.enabled = false;
        }
    }


}
