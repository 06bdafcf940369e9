/*
 * Wires the console's quit button. Refresh shows the button only when a bound IQuitSource allows
 * it, and a click records a statistic and switches to the previous page.
 */
using ValleTra.YKUI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the console's quit button: a click leaves the play page for the previous page.
    /// </summary>
    public class QuitController : IFunctionController
    {
        private IQuitSource mSource;
        private YK_BtnConsoleWidget mBtn;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as IQuitSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
        }

        public void ShutDown()
        {
            BindSource(null);
        }

        public void Refresh()
        {
            // Hidden when no source is bound, including after ShutDown.
            mBtn.gameObject.SetActive(mSource != null && mSource.IfShowQuitBtn());
        }

        private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            // The statistic is recorded before the page switch, which may tear down this console.
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.quitBtn);
            YKPageManager.GetInstance().SwitchToPreviousPage();
        }
    }
}
