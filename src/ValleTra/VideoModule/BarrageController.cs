/*
 * Switches local barrage display on and off with a pair of console buttons. Which button is
 * visible mirrors the source's stored state. BindUI wires both buttons and a shared hover
 * background. Refresh reads the local status. A click writes the opposite status back and then
 * refreshes. Both buttons stay hidden while no source is bound or the source reports barrage
 * disabled globally.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    public class BarrageController : IFunctionController
    {
        IVideoBarrageSource mSource;
        YK_BtnConsoleWidget mBtnClosed;
        YK_BtnConsoleWidget mBtnOpened;

        Image mBarrageBg;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as IVideoBarrageSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            
        }

        /// <summary>
        /// This overload is the one that wires the widgets; the single-widget overload from the
        /// interface leaves everything unbound.
        /// </summary>
        public void BindUI(YK_BtnConsoleWidget btnOpen, YK_BtnConsoleWidget btnClose, Image bg)
        {
            mBtnOpened = btnOpen;
            mBtnOpened.InitWidget();
            mBtnClosed = btnClose;
            mBtnClosed.InitWidget();

            mBarrageBg = bg;

            mBtnClosed.SetMenuButtonUGUIWithCollider();
            mBtnClosed.onBtnClick = OnClickBarrageButton;
            mBtnClosed.onBtnHover = OnHoverBarrageButton;
            mBtnClosed.onBtnMoveOut = OnHoverBarrageButtonOut;

            mBtnOpened.SetMenuButtonUGUIWithCollider();
            mBtnOpened.onBtnClick = OnClickBarrageButton;
            mBtnOpened.onBtnHover = OnHoverBarrageButton;
            mBtnOpened.onBtnMoveOut = OnHoverBarrageButtonOut;
        }

        public void Refresh()
        {
            if (mSource == null) return;
            bool enbarrage = mSource.GetLocalBarrageStatus();
            UpdateLocalBarrageButton(enbarrage);
        }

        void EnableLocalBarrage(bool isOn)
        {
            if (mSource == null)
                return;
            mSource.SetLocalBarrageStatus(isOn);
            // Re-reading after the write makes the buttons show the value the source stored, not
            // just the value requested.
            Refresh();
        }

        void UpdateLocalBarrageButton(bool isOn)
        {
            bool bGlobalOn = mSource == null ? false : mSource.IsGlobalEnableBarrage();
            // mBtnOpened is shown while local barrage is off and mBtnClosed while it is on. For
            // example, isOn true with global off hides both.
            mBtnOpened.gameObject.SetActive(!isOn && bGlobalOn);
            mBtnClosed.gameObject.SetActive(isOn && bGlobalOn);
        }

        void OnHoverBarrageButton(YK_BtnConsoleWidget widget, object param)
        {
            // Both buttons share this background, so hovering either one shows it and leaving
            // either one hides it.
            if (mBarrageBg != null)
                mBarrageBg.enabled = true;
        }

        void OnHoverBarrageButtonOut(YK_BtnConsoleWidget widget, object param)
        {
            if (mBarrageBg != null)
                mBarrageBg.enabled = false;
        }

        void OnClickBarrageButton(YK_BtnConsoleWidget widget, object param)
        {
            // The widget's identity picks the action: the button shown while barrage is on turns
            // it off, and any other widget turns it on.
            if (widget == mBtnClosed)
            {
                EnableLocalBarrage(false);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleSettingControl(YKVideoPlayStatistic.ConsoleWidgetType.barrage_switch_off);
            }
            else{
                EnableLocalBarrage(true);
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleSettingControl(YKVideoPlayStatistic.ConsoleWidgetType.barrage_switch_on);
            }
        }

        public void ShutDown()
        {
            mSource = null;
        }
    }
}
