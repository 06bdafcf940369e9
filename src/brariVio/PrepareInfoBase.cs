/*
 * Common base for the playback request types. It holds the shared VIP and feature flags, a
 * statistic record created per instance, and abstract hooks for the 3D type, play type and log
 * text.
 */
namespace brariVio
{
    public abstract class PrepareInfoBase
    {
        public bool mIsVip;

        public bool mEnableSubtitle;
        public bool mEnableSkipHeaderAndTailer;
        public bool mEnableDolby;

        public abstract Video3DType Get3DType();

        public abstract DordatorPlayType GetPlayType();

        public abstract string GetStringInformation();
        
        public VideoPlaySDKStatistic sdkStatistic = new VideoPlaySDKStatistic();


        /// <summary>
        /// The title embeds the subclass's play type, for example "AppPrepareInfo
        /// PlayType=Vod-&gt;".
        /// </summary>
        public virtual string GetLogTitle() {
            return string.Format("AppPrepareInfo PlayType={0}->", GetPlayType());
        }
    }
}
