/*
 * Drives one console button that returns playback to the default video through an
 * IVideoBackDefaultSource. BindSource and BindUI must both run before Refresh or EnableButton,
 * since those use the source and the button. Refresh asks the source whether the control is
 * allowed and then enables or dims the button. A click records a statistic and asks the source to
 * switch back.
 */
using ValleTra.YKUI;
using UnityEngine;

namespace ValleTra.VideoModule
{
    public class BackDefaultController : IFunctionController
    {
        IVideoBackDefaultSource mSource;
        YK_BtnConsoleWidget mBtn;

        bool _interactable = true;
        public bool Interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                // Every assignment, even of the same value, re-reads the source and redraws the
                // button.
                Refresh();
            }
        }

        public void OnInit()
        {
        }

        public void BindSource(IFunctionSource source)
        {
            // A source of another type gives null here, which turns the query, the click and
            // Refresh into no-ops.
            mSource = source as IVideoBackDefaultSource;
        }

        //是否显示原画切换按钮
        public bool IfShowBackDefaultSwitchButton()
        {
            if (mSource == null)
                return false;
            return mSource.IfShowBackDefaultSwitchButton();
        }

        public void BindUI(YK_BaseConsoleWidget ui)
        {
            mBtn = ui as YK_BtnConsoleWidget;
            mBtn.InitWidget();
            mBtn.onBtnClick = OnBtnClick;
        }

        public void ShutDown()
        {
            mSource = null;
        }

        public void EnableButton(bool enable)
        {
            mBtn.EnableBtn(enable);
            
            //图片颜色变暗
            Color imgColor = new Color(1, 1, 1, enable ? 0.6f : 0.2f);
            mBtn.GetComponent<UnityEngine.UI.Image>().color = imgColor;
        }

        void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
        {
            if (mSource == null)
                return;

            // The current video id is read before BackDefaultVideo runs, so the statistic names
            // the video being left.
            string qpid = mSource.CurVideoQpId().ToString();
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(YKVideoPlayStatistic.ConsoleWidgetType.catMainVideo, qpid, "play_control");
            mSource.BackDefaultVideo();
        }

        public void Refresh()
        {
            if (mSource == null)
                return;

            DordatorLog.LogInfo("[dev] BackDefaultController mSource.IfEnableBackDefaultControl():" + mSource.IfEnableBackDefaultControl());
            EnableButton(mSource.IfEnableBackDefaultControl());
        }
    }
}
