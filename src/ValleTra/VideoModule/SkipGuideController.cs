/*
 * Ties one console button to a skip-guide source. Refresh enables the button only while a source
 * is bound and allows the skip, and a click checks the same again before asking the source to skip
 * the guide. ShutDown unbinds the source, so later checks answer false.
 */
namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the skip-guide button of an interactive video: a click skips the guide.
    /// </summary>
    public class SkipGuideController : IFunctionController
    {
        private IVideoSkipGuideSource mSource;
        private YK_BtnConsoleWidget mBtn;

        public void BindSource(IFunctionSource source)
        {
            // A source of another type leaves mSource null, which the checks below read as neither
            // shown nor enabled.
            mSource = source as IVideoSkipGuideSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnBtnClick;
        }

        public bool IfShowSkipGuideSwitchButton()
        {
            return mSource != null && mSource.IfShowSkipGuideSwitchButton();
        }

        public void ShutDown()
        {
            BindSource(null);
        }

        public void Refresh()
        {
            EnableButton(mSource != null && mSource.IfEnableSkipGuideControl());
        }

        public void EnableButton(bool enable)
        {
            this.mBtn.EnableBtn(enable);
        }

        private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            if (mSource != null && mSource.IfEnableSkipGuideControl())
            {
                mSource.SkipGuideVideo();
            }
        }
    }
}
