/*
 * Shows a video page. OnShow and IfWeInVideoPlayPageJustMoveOn both run EnterPlayVideo, which
 * opens the play view with the incoming data and hides side views that do not suit the play type.
 * CanSwitchToPreviousPage records whether leaving came from a joystick cancel. OnClose then
 * reports that as a quit statistic, asks the home box to show and resets the toast flag count.
 */
namespace ValleTra.YKUI
{
    using ValleTra.VideoModule;
    using brariVio;
    using UnityEngine.UI;

    public class YKVideoPlayPage : YKBasePage
    {
        /// <summary>
        /// Holds the flag last passed to CanSwitchToPreviousPage; OnClose reads it to decide
        /// whether to record the quit click.
        /// </summary>
        private bool _joystickCancel = false;
        private YKVideoPlayPageData m_pageData;

        public override void OnBack()
        {                     
            base.OnBack();
        }

        public override void OnShow(ViewData data)
        {
            // YKData is filled here, while m_pageData is looked up again from the same source
            // inside EnterPlayVideo.
            YKData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            EnterPlayVideo(data);
        }
        private void EnterPlayVideo(ViewData data)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("YKVideoPlayPage EnterPlayVideo"));
            // Content that is not a VideoPlayBaseData gives null, and then only an error is logged
            // and no view opens.
            VideoPlayBaseData playData = data.content as VideoPlayBaseData;
            IYKData page = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage);
            m_pageData = page as YKVideoPlayPageData;
            if (playData != null)
            {
                OpenView(YKViewType.YKVideoPlay, data);
                // For any play type other than Vod, the recommend and detail views are closed
                // only if they are currently shown.
                if (playData.GetDordatorPlayType != DordatorPlayType.Vod)
                {
                    IYKView tmpView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoRecommend);
                    if (tmpView != null && tmpView.ViewStatus == ViewStatus.Show)
                    {
                        YKViewManager.GetInstance().CloseView(YKViewType.YKVideoRecommend);
                    }
                    tmpView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoDetail);
                    if (tmpView != null && tmpView.ViewStatus == ViewStatus.Show)
                    {
                        YKViewManager.GetInstance().CloseView(YKViewType.YKVideoDetail);
                    }
                }
                CloseLanlaRioContent(playData.GetDordatorPlayType);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "YKVideoPlayPage EnterPlayVideo Fail PageData is NULL");
            }
        }
        /// <summary>
        /// For any play type but LiveChat, each Lanlario side view is hidden through the local
        /// CloseView helper.
        /// </summary>
        private void CloseLanlaRioContent(DordatorPlayType playType)
        {
            if (playType != DordatorPlayType.LiveChat)
            {
                CloseView(YKViewType.Voice);
                CloseView(YKViewType.LanlarioDetail);
                CloseView(YKViewType.GiftGiving);
                CloseView(YKViewType.LanlarioGiftBg);
                CloseView(YKViewType.LanlarioSendLight);
                CloseView(YKViewType.LanlarioShowRecharge);
            }
        }
        /// <summary>
        /// Hides the view rather than closing it, and only when it exists and is currently shown; a
        /// missing or hidden view is left alone.
        /// </summary>
        private void CloseView(YKViewType viewType)
        {
            IYKView tmpView = YKViewManager.GetInstance().GetYKView(viewType);
            if (tmpView == null)
            {
                return;
            }
            if (tmpView.ViewStatus == ViewStatus.Show)
            {
                YKViewManager.GetInstance().HideView(viewType);
            }
        }
        /// <summary>
        /// YKVideoPlayBoot calls this when the play page is already current, so new data replaces
        /// what is playing without a page switch.
        /// </summary>
        public void IfWeInVideoPlayPageJustMoveOn(ViewData data)
        {
            EnterPlayVideo(data);
        }
        public override void OnClose()
        {
            if (_joystickCancel)
            {
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.quit);
            }            
            base.OnClose();
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowHomeBox, true);
            YKVideoPlayPageData tmpPlayPageDatad = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            // Reset after base.OnClose so the next visit to the page counts from zero again.
            tmpPlayPageDatad.VipDolbyStreamToastFlagCount = 0;
        }
        public override void OnHide()
        {
            base.OnHide();
        }
        public override bool CanSwitchToPreviousPage(bool joystickCancel)
        {
            _joystickCancel = joystickCancel;
            return base.CanSwitchToPreviousPage(joystickCancel);
        }
    }
}
