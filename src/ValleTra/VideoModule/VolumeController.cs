/*
 * Links a console slider to the system volume. Clicking or dragging writes the progress to the
 * system info service, while volume messages and Refresh only move the slider, so outside volume
 * changes are shown without being written back. The controller uses no source, so BindSource and
 * ShutDown are empty.
 */
namespace ValleTra.VideoModule
{
    using UnityEngine;

    public class VolumeController : IFunctionController
    {
        private YKControl_SliderBar mSliderBar;

        public void BindUI(YK_BaseConsoleWidget volumeSlider)
        {
            this.mSliderBar = volumeSlider as YKControl_SliderBar;
            this.mSliderBar.m_swipeDelta = 0.07f;
            this.mSliderBar.SetCallback(new YKControl_SliderBar.SliderBarDelegate(this.OnVolumeSliderChangeClicked), null, null, null, new YKControl_SliderBar.SliderBarDelegate(this.OnVolumeSliderOnDrag), new YKControl_SliderBar.SliderBarDelegate(this.OnVolumeSliderOnDragOver), null);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("SystemInfoService_MessageKeyVolume", new MessageService.MessageReceiver(this.OnVolumeChange));
        }

        private void OnVolumeChange(object progress)
        {
            // The message payload must be a boxed float; the unboxing cast throws otherwise.
            this.mSliderBar.UpdateProgress((float) progress);
        }

        public void BindSource(IFunctionSource source)
        {
        }

        public void ShutDown()
        {
        }

        public void Refresh()
        {
            float volume = VRServiceManager.GetSystemInfoService().GetVolume();
            this.UpdateVolumeSliderNoSetVolume(this.mSliderBar, volume);
        }

        public void OnVolumeSliderChangeClicked(YKControl_SliderBar bar, float progress)
        {
            this.UpdateVolumeSlider(bar, progress);
            DordatorLog.LogDebug("UNITY", $"{YKDebugLogPrefix.s_refactorConsoleUI},Click Volume button value={progress}");
            YKUI.YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleSettingControl(YKUI.YKVideoPlayStatistic.ConsoleWidgetType.volume);
        }

        public void OnVolumeSliderOnDrag(YKControl_SliderBar bar, float progress)
        {
            // Intermediate drags only set the volume; the statistic is sent on click and on drag
            // end.
            this.UpdateVolumeSlider(bar, progress);
        }

        public void OnVolumeSliderOnDragOver(YKControl_SliderBar bar, float progress)
        {
            // The end of a drag is handled like a click, so each drag records the statistic once.
            this.OnVolumeSliderChangeClicked(bar, progress);
        }

        private void UpdateVolumeSliderNoSetVolume(YKControl_SliderBar bar, float progress)
        {
            bar.UpdateProgress(progress);
        }

        private void UpdateVolumeSlider(YKControl_SliderBar bar, float progress)
        {
            bar.UpdateProgress(progress);
            VRServiceManager.GetSystemInfoService().SetVolume(progress);
        }
    }
}
