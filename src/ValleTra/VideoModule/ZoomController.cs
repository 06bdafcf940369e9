/*
 * Maps a slider and up/down swipe-pad messages onto an IZoomSource's zoom factor in the 0..1
 * range. Slider clicks and drags pass their progress to the source, and each swipe steps the
 * current factor by m_screenSwipeStep. Every value is clamped before OnZoomChanged. After a swipe,
 * Refresh reads the factor back from the source to move the slider, so the slider follows the
 * source.
 */
namespace ValleTra.VideoModule
{
    using UnityEngine;

    public class ZoomController : IFunctionController
    {
        private IZoomSource mSource;
        private YKControl_SliderBar mSliderBar;
        /// <summary>
        /// Zoom change per swipe. Example: a factor of 0.9 swiped up gives 1.05, which is clamped
        /// to 1; a factor of 0.1 swiped down is clamped to 0.
        /// </summary>
        private float m_screenSwipeStep = 0.15f;

        public void BindSource(IFunctionSource source)
        {
            this.mSource = source as IZoomSource;
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.UpDownSwipePad, new MessageService.MessageReceiver(this.OnScreenSwipe));
        }

        public void ShutDown()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.UpDownSwipePad, new MessageService.MessageReceiver(this.OnScreenSwipe));
            this.mSource = null;
        }

        public void BindUI(YK_BaseConsoleWidget sliderBar)
        {
            this.mSliderBar = sliderBar as YKControl_SliderBar;
            this.mSliderBar.SetCallback(new YKControl_SliderBar.SliderBarDelegate(this.OnZoomSliderChangeClicked), null, null, null, new YKControl_SliderBar.SliderBarDelegate(this.OnZoomSliderChangeOnDrag), new YKControl_SliderBar.SliderBarDelegate(this.OnZoomSliderChangeOnDragOver), null);
            // The slider stays at its reset position until Refresh reads a source.
            this.mSliderBar.ResetSliderBar();
        }

        private void OnScreenSwipe(object isUp)
        {
            if (this.mSource != null)
            {
                // The payload must be a boxed bool, with true meaning up; the unboxing cast throws
                // otherwise.
                bool swipeUp = (bool) isUp;
                float zoomFactor = this.mSource.GetZoomFactor();
                if (swipeUp)
                {
                    this.UpdateZoom(this.mSliderBar, zoomFactor + this.m_screenSwipeStep);
                    YKUI.YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKUI.YKVideoPlayStatistic.ConsoleWidgetType.zoomIn);
                }
                else
                {
                    this.UpdateZoom(this.mSliderBar, zoomFactor - this.m_screenSwipeStep);
                    YKUI.YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKUI.YKVideoPlayStatistic.ConsoleWidgetType.zoomOut);
                }
                this.Refresh();
            }
        }

        public void Refresh()
        {
            if (this.mSource != null)
            {
                float zoomFactor = this.mSource.GetZoomFactor();
                this.mSliderBar.UpdateProgress(zoomFactor);
            }
        }

        private void UpdateZoom(YKControl_SliderBar bar, float progress)
        {
            // The slider is not moved here; Refresh syncs it from the source afterwards.
            progress = Mathf.Clamp(progress, 0f, 1f);
            if (this.mSource != null)
            {
                this.mSource.OnZoomChanged(progress);
            }
        }

        private void OnZoomSliderChangeOnDragOver(YKControl_SliderBar bar, float progress)
        {
            // The end of a drag counts as a click, so the statistic is recorded once per drag.
            this.OnZoomSliderChangeClicked(bar, progress);
        }

        private void OnZoomSliderChangeOnDrag(YKControl_SliderBar bar, float progress)
        {
            this.UpdateZoom(bar, progress);
        }

        private void OnZoomSliderChangeClicked(YKControl_SliderBar bar, float progress)
        {
            this.UpdateZoom(bar, progress);
            DordatorLog.LogDebug("UNITY", $"{YKDebugLogPrefix.s_refactorConsoleUI},Click Zoom button value={progress}");
            YKUI.YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleSettingControl(YKUI.YKVideoPlayStatistic.ConsoleWidgetType.zoomBar);
        }
    }
}
