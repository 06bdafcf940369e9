/*
 * Drives an on/off switch for skipping openings and endings through two buttons and an optional
 * background. Refresh shows the open button while skipping is on and the close button while it is
 * off. When no source is bound or the source does not offer the switch, it shows neither button
 * nor the background. A click on either button flips the stored setting and refreshes at once. The
 * three-argument BindUI must run before Refresh, which reads both button fields.
 */
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the skip-opening-and-ending switch: the open button shows while skipping is
    /// on, the close button while it is off, and a click on either turns it over.
    /// </summary>
    public class SkipHeaderAndTailerController : IFunctionController
    {
        private ISkipHeaderAndTailerSource mSource;
        private YK_BtnConsoleWidget mCloseBtn;
        private YK_BtnConsoleWidget mOpenBtn;
        private Image mBg;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as ISkipHeaderAndTailerSource;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            YK_BtnConsoleWidget btn = uiWidget as YK_BtnConsoleWidget;
            btn.InitWidget(0, 0, true);
            btn.onBtnClick = OnBtnClick;
        }

        public void BindUI(YK_BtnConsoleWidget close, YK_BtnConsoleWidget open, Image bg)
        {
            mCloseBtn = close;
            mOpenBtn = open;
            mBg = bg;
            BindUI(close);
            BindUI(open);
        }

        public bool IfShowSkipHeaderAndTrailSwitch()
        {
            return mSource != null && mSource.IfShowSkipHeaderAndTailerSwitch();
        }

        public void ShutDown()
        {
            BindSource(null);
        }

        public void Refresh()
        {
            bool show = IfShowSkipHeaderAndTrailSwitch();
            // Because of the short-circuit on show, the source is read only when it is bound; for
            // example, show true and enabled false leaves only the close button active.
            bool enabled = show && mSource.GetSkipHeaderAndTailerEnabled();
            mOpenBtn.gameObject.SetActive(show && enabled);
            mCloseBtn.gameObject.SetActive(show && !enabled);
            if (mBg != null)
            {
                mBg.gameObject.SetActive(show);
            }
        }

        private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            if (mSource == null)
            {
                return;
            }
            mSource.SaveLocalSkipHeaderAndTailerEnabled(!mSource.GetSkipHeaderAndTailerEnabled());
            Refresh();
        }
    }
}
