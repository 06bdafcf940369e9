/*
 * Contract for the interactive-video center. MakeInitInteractVideo injects the token, version and
 * main tvId and reports progress through an InitStep callback. The player forwards its lifecycle
 * events (started, prepared, seek, complete, pause, error) through the On* methods. The getters
 * expose the current protocol blocks, file data and video ids. SetVideoInterface hands the center
 * an IVGVideoInterface, through which it can pause, seek and switch videos.
 */
using IVG.Protocol;
using LibDordatorPlayerTypes;
using static IVG.QYIVGInitModule;
using static IVG.QYIVGUIMessageDefine;
using System;

namespace IVG
{
    public interface IVGInteractCenterInterface
    {

        //通过artApply注入IVG传递的关键数据
        void MakeInitInteractVideo(uint token, string version, string mainTvId, Action<InitStep, object> callBack);
        //画布SDK只考虑核心tvId，因为selectnext会塞入tvid和数据链接，此时要依据剧情图设置成下一个要播放的视频的vid
        void SetNextVideo(long tvId);   //视频连续播放时，vvauto需要不一样
        void SetVVAuto(bool auto);      //强制播放状态  

        void OnPlayNext(long albumId, long tvId, string url);
        void OnVideoProgressMoreFrequent(long tvId, long videoProgress);
        /// <summary>
        /// startposition is a long but duration is an int, so durations beyond int range cannot be
        /// passed here.
        /// </summary>
        void OnStarted(long albumid, long tvid, string url, long startposition, int duration);

        void OnRestartPlayCurrentTvId(long tvid);
        void DoReStartVideoSDKPrepareMovie();

        //当在互动视频中收到此通知时，查询包含seek后的位置，判断是否已经到达指定的targetlink，到达则外部新播放视频，跨越一个切图周期
        void OnSeekEnded(long tvId, long seekPos);
        //判断设置的targetlink是否大于进度点到达当时时间点，否则自动新播放视频
        void OnSeekStarted(long tvId, long seekPos);

        void OnPrepared(long albumId, long tvId, string url);
        void OnError(long albumId, long tvId, string url);
        void OnIVGStopQuitPlay(long albumId, long tvId, string url);

        void OnComplete(long tvId);
        void OnPaused();
        void OnResume();
        bool NeedResponseCompleteToNextIVG { get; }
        bool IsCurVideoPlayOver();     //判断是否需要在OnResponseCompleteToNextIVG()调用下一个IVG   
        /// <summary>
        /// Takes an int start position, unlike the long positions used by the seek and progress
        /// callbacks.
        /// </summary>
        void CheckHistoryTipsIVG(int startPos);
        /// <summary>
        /// Returns whether the requested progress may be applied. newProgress is passed by ref, so
        /// the implementation can overwrite the caller's variable, and step defaults to false when
        /// omitted.
        /// </summary>
        bool CanSetTargetProgress(long inputProgress, ref long newProgress, bool step = false);
        void SetVideoInterface(IVGVideoInterface videoInterface);
        string GetInteractMainVideoIdOrEnterVideoId { get; }   //引导视频的videoId
        string GetInteractGuideVideoId { get; }     //绘制时间进度条时用到的videoId
        string GetInteractEndVideoId { get; }    //本档当本次互动结束后连播的视频vid
        IXVAFENInteractMode GetMode { get; }
        IXVAFENInteractSubType GetSubInteractType { get; }
        IVGStatisticInterface GetIVGStatisticInterface { get; }
        IVGBlackCatResourceInterface GetBlackCatResourceInterface { get; }
        bool GetValidInteractVideo { get; }
        string GetProtocolVersion { get; }
        string GetFileName { get; }
        string GetMainVideoId { get; }
        string GetAlbumVideoId { get; }
        string GetFileVersion { get; }
        string GetCurPlayVideoId { get; }
        IXVAFENIndexPlayBlock GetPlayBlock { get; }
        IXVAFENIndexInteractBlock GetInteractBlock { get; }
        IXVAFENProtocolInteractFileData GetCurInteractFileData { get; }
        IXVAFENProtocolIndexFileData GetCurIndexFileData { get; }
        string GetXValuesString();
        IXVAFENProtocolCatBaseFileData GetCurCatBaseFileData { get; }
        IXVAFENProtocolAnswerSheetFileData GetCurAnswerFileData { get; }
        /// <summary>
        /// StoryGraphNodeUIMsg resolves through the using static of QYIVGUIMessageDefine, so it is
        /// a type nested there.
        /// </summary>
        void OnIVGInteractiveBackToPast(StoryGraphNodeUIMsg node);
        /// <summary>
        /// Declared here directly, because this interface does not extend IVGModuleInterface; an
        /// instance is not usable as one unless it also implements it.
        /// </summary>
        void ShutDown();
    }
}
