/*
 * Supplies the ids and the page, block and seat strings used for statistics reporting, and marks
 * stage changes as manual.
 */
using IVG.Protocol;
using System;

namespace IVG
{
    public interface IVGStatisticInterface
    {
        string getAid();
        string getSqpid();
        string getIamvid();
        string getHd_type();
        string getQpid(IXVAFENIndexInteractBlock ib);
        string getBtnQpid(IXVAFENInteractButton btn);
        string getCtrlPlayerQpid(IXVAFENProtocolInteractCtrlPlayer ctrl);
        string getInteractGuideVideoId();
        string getInteractEndVideoId();
        /// <summary>
        /// All three values are out parameters, so every implementation must assign each one before
        /// returning.
        /// </summary>
        void getPageBlockSeat(IXVAFENIndexInteractBlock ib, out string rpage, out string block, out string rseat);
        //打点统一入口定义
        void onExploreAutoBackToMainVideo(Action<bool> callback = null); //互动视频 播放完成自动回到导视视频时的等效手动事件点击 
        void setManualSwitchVideo(bool manual);  //标记阶段变更为手动操作
    }

}
