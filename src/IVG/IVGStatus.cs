/*
 * Defines how far light control applies, and the IVGVideoInterface through which interactive logic
 * commands the player to pause, seek, preload and switch videos.
 */
namespace IVG
{
    /// <summary>
    /// Members after None take 1, 2 and 3 implicitly, so inserting a member shifts the later
    /// values.
    /// </summary>
    public enum IVGRelaxControlType
    {
        None = 0,
        RelaxControl, //支持轻控制,包括高亮，播放
        RelaxControl_OnlyConsole, //支持轻控制的主集，但是互动视频不执行操控
        NoRelaxControl, //不支持轻控制
    }
    public interface IVGVideoInterface
    {
        void Pause();
        void Resume();
        /// <summary>
        /// checkTarget defaults to true when omitted.
        /// </summary>
        void SeekToTarget(long target, bool checkTarget = true);

        void IVGSetPreLoad(string qpid, int playerDefinition, long startTime);  //android app does't have this ability
        void IVGSetNextLocalPlay(string localMp4File, bool changeFromMain, bool endNow);
        void IVGSetNextVodPlay(long albumId, long tvId, string vid, long startPosition);
        void IVGSwitchVideoNow();
        void IVGSwitchVideoEndTime(long endtime);  //挂起安全对的方式，在endtime附近进行切换
        void IVGDeleteAllPreload();
        long CurPlayTvId();
        long CurPlayAlbumId();  //当前正在播放的专辑序号
        /// <summary>
        /// startTime is an int while the other positions in this interface are long; s2s3s4
        /// defaults to an empty string.
        /// </summary>
        void IVGSwitchNextVideo(long tvId, int startTime, string s2s3s4 = ""); //切换视频
        void SetIVGRelaxControlType(IVGRelaxControlType type);
        void RefreshStatistic(string clipid, string vvauto);
    }
}
