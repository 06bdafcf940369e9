/*
 * Enables or dims the console button that opens the interactive story line, based on an
 * IVideoBranchSource. A click records a statistic, then starts a TweenTime on the button's object
 * whose callback asks the source to open the story line. BindUI must run before Refresh or
 * EnableButton, since both use mBtn.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    public class BranchController : IFunctionController
    {
        IVideoBranchSource mSource;

        YK_BtnConsoleWidget mBtn;

        public GameObject _mBtnGameObject;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as IVideoBranchSource;
        }

        public bool IfShowBranchSwitchButton()
        {
            if (mSource == null) return false;
            return mSource.IfShowBranchSwitchButton();
        }


        public void ShutDown()
        {
            mSource = null;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            mBtn = uiWidget as YK_BtnConsoleWidget;
            mBtn.InitWidget();
            mBtn.onBtnClick = OnClickTryOpenBranch;
            _mBtnGameObject = uiWidget.gameObject;
        }

        public void EnableButton(bool enable)
        {
            mBtn.EnableBtn(enable);
        }


        public void Refresh()
        {
            if (mSource == null)
                return;
            // With no source bound, Refresh returns above and leaves the button in its previous
            // state.
            bool enableBranch = mSource.IfEnableBranchControl();

            EnableButton(enableBranch);

            // The icon alpha is 0.6 when branching is allowed and 0.15 when it is not.
            if (enableBranch)
            {
                Color c = new Color(1, 1, 1, 0.6f);
                mBtn.m_icon.color = c;
            }
            else
            {
                UpdateIconDisable();
            }
        }

        private void UpdateIconDisable()
        {
            Color c = new Color(1, 1, 1, 15/100f);
            mBtn.m_icon.color = c;
        }

        private void OnClickTryOpenBranch(YK_BtnConsoleWidget widget, object obj)
        {
            // The statistic is sent at click time with an empty id, before the tween callback
            // runs.
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(YKVideoPlayStatistic.ConsoleWidgetType.hdStoryLine, string.Empty, "play_control");

            TweenTime.Begin(_mBtnGameObject, 1, delegate
            {
                // The source is checked inside the callback because ShutDown can set it to null
                // after the click.
                if (mSource != null)
                {
                    mSource.OpenInteractStoryLine();
                }
            });
        }
    }
}
