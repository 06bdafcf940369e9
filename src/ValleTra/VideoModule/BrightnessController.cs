/*
 * Links the brightness slider to an IVideoBrightnessSource. Refresh maps the source's brightness
 * into slider progress. Each slider callback moves the bar and passes the same progress value to
 * the source's SetBrightness. Clicks and the end of a drag also log and record a statistic, while
 * intermediate drag steps do not.
 */
using ValleTra.YKUI;
using UnityEngine;

namespace ValleTra.VideoModule
{
    //亮度控制器
    public class BrightnessController : IFunctionController
    {
        IVideoBrightnessSource mSource;
        YKControl_SliderBar mSlider;

        public void BindSource(IFunctionSource source)
        {
            mSource = source as IVideoBrightnessSource;
        }

        public void ShutDown()
        {
            // The as-cast turns null into a null mSource, so Refresh and slider updates stop
            // touching the source.
            this.BindSource(null);
        }

        public void BindUI(YK_BaseConsoleWidget sliderBar)
        {
            mSlider = sliderBar as YKControl_SliderBar;
            // The handlers fill the first, fifth and sixth callback positions: click change, drag
            // and drag end. The other positions are passed null.
            mSlider.SetCallback(OnBrightnessSliderChangeClicked, null, null,null, OnBrightnessSliderDrag, OnBrightnessSliderDragOver);
        }

        public void Refresh()
        {
            if (mSource != null)
            {
                // Maps brightness from 0.2–1.0 onto 0–1. For example, 0.2 gives 0, 0.6 gives 0.5
                // and 1.0 gives 1.
                float progress = (mSource.GetBrightness() - 0.2f) / 0.8f;
                UpdateBrightnessSlider(mSlider, progress);
            }
        }

        void UpdateBrightnessSlider(YKControl_SliderBar bar, float progress)
        {
            bar.UpdateProgress(progress);
            if (mSource != null)
            {
                mSource.SetBrightness(progress);
            }
        }

        void OnBrightnessSliderChangeClicked(YKControl_SliderBar bar, float progress)
        {
            UpdateBrightnessSlider(bar, progress);
            //点击亮度按钮
            DordatorLog.LogDebug("UNITY",string.Format("{0},Click Brightness button value={1}", YKDebugLogPrefix.s_refactorConsoleUI, progress));

            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleSettingControl(YKVideoPlayStatistic.ConsoleWidgetType.brightness);
        }

        void OnBrightnessSliderDrag(YKControl_SliderBar bar, float progress)
        {
            UpdateBrightnessSlider(bar, progress);
        }

        void OnBrightnessSliderDragOver(YKControl_SliderBar bar, float progress)
        {
            OnBrightnessSliderChangeClicked(bar, progress);
        }
    }
}
