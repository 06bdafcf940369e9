/*
 * Plain data holders for one video stream and one audio stream taken from the player SDK.
 * ConvertFromSDK copies the SDK fields, casting numeric codes to the app's enums and deriving the
 * VIP flag and SDK name. UpdateShowNameAndAppCtrl then fills the display name and app control
 * type, which ConvertFromSDK clears by default and does not set. CopyFromSrc duplicates every
 * field between two existing objects. The static copy and convert helpers return without changes
 * if either argument is null.
 */
using System.Text;
using brariVio.Tools;
namespace brariVio
{
    public class VideoStreamData
    {
        public int mDefinition = 0; //清晰度大小
        public string mSDKName = string.Empty;
        public VideoStream.CtrlType mStreamCtrlType = VideoStream.CtrlType.NONE;
        public VideoStream.AppCtrlType mAppStreamCtrlType = VideoStream.AppCtrlType.None;
        public VideoStream.CodecType mCodecType = VideoStream.CodecType.H264;
        public bool mIsVip = false; //是否是vip的码率 magicstream中使用的只有见过ctrltype=2的时候
        public string mShowName = string.Empty;
        public LibDordatorPlayerTypes.VideoHdrType mHdrType = LibDordatorPlayerTypes.VideoHdrType.VideoHdrType_UNKNOWN;
        public int mStreamLogo = -1; //-1为没有logo

        public VideoStreamData() { }

        /// <summary>
        /// Copies all nine fields into an existing target instead of creating a new object, so
        /// references to des stay valid.
        /// </summary>
        public static void CopyFromSrc(VideoStreamData src, VideoStreamData des) {
            if (src == null || des == null)
                return;
            des.mDefinition = src.mDefinition;
            des.mSDKName = src.mSDKName;
            des.mStreamCtrlType = src.mStreamCtrlType;
            des.mAppStreamCtrlType = src.mAppStreamCtrlType;
            des.mCodecType = src.mCodecType;
            des.mIsVip = src.mIsVip;
            des.mShowName = src.mShowName;
            des.mHdrType = src.mHdrType;
            des.mStreamLogo = src.mStreamLogo;
        }

        /// <summary>
        /// mSDKName is not cleared here, so it survives a reset until ConvertFromSDK or CopyFromSrc
        /// overwrites it.
        /// </summary>
        public void ResetData()
        {
            mDefinition = 0;
            mStreamCtrlType = VideoStream.CtrlType.NONE;
            mCodecType = VideoStream.CodecType.H264;
            mAppStreamCtrlType = VideoStream.AppCtrlType.None;
            mIsVip = false;
            mShowName = string.Empty;
            mHdrType = LibDordatorPlayerTypes.VideoHdrType.VideoHdrType_UNKNOWN;
            mStreamLogo = -1;
        }

        /// <summary>
        /// The app control type depends on mIsVip, so this must run after mIsVip is set, for
        /// example after ConvertFromSDK. The name is built from the current codec and definition
        /// together with the content flags.
        /// </summary>
        public void UpdateShowNameAndAppCtrl(bool isPanorama, bool is3DVideo, bool isLive, bool isSport) {
            mShowName = VideoPlayTools.GetVideoStreamName(mCodecType, mDefinition, isPanorama, is3DVideo, isLive);
            mAppStreamCtrlType = VideoPlayTools.GetVideoStreamAppCtrlType(isSport, mIsVip);
        }
        /// <summary>
        /// 从底层的码率信息设置VideoStream
        /// </summary>
        /// <param name="src"> 底层的码率信息</param>
        /// <param name="des"> VideoStream</param>
        /// <param name="resetData"> 是否重置数据</param>
        public static void ConvertFromSDK(LibDordatorPlayerTypes.IVideoStream src, VideoStreamData des, bool resetData = true)
        {
            if (src == null || des == null)
                return;

            // With resetData false, fields not assigned below, namely mShowName and
            // mAppStreamCtrlType, keep their previous values.
            if (resetData)
            {
                des.ResetData();
            }
            des.mDefinition = src.definition;
            // The SDK's numeric codes are cast straight to enums; an unknown code becomes an
            // unnamed enum value rather than an error.
            des.mStreamCtrlType = (VideoStream.CtrlType)src.ctrlType;
            des.mHdrType = (LibDordatorPlayerTypes.VideoHdrType)src.hdrType;
            des.mCodecType = (VideoStream.CodecType)src.codecType;
            // The VIP flag is derived only from the converted control type, so a stream counts as
            // VIP exactly when its control type is VIP.
            des.mIsVip = (des.mStreamCtrlType == VideoStream.CtrlType.VIP);
            // The SDK name comes from the raw definition value, not from the converted enums.
            des.mSDKName = VideoPlayTools.GetSDKDefinitionName(src.definition);
            des.mStreamLogo = src.streamLogo;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Formats every field on one line with fixed key names, in the order listed after the
            // format string.
            sb.AppendFormat("VideoStream:definition={0},name={1},showName={2},ctrltype={3},codectype={4},isVip={5},appctrl={6},streamLogo={7},hdr={8}",
                mDefinition,mSDKName,mShowName,mStreamCtrlType,mCodecType,mIsVip,mAppStreamCtrlType,mStreamLogo,mHdrType);
            return sb.ToString();
        }
    }

    public class AudioStreamData
    {
        public string mLanguageId = string.Empty;
        public string mName = string.Empty;
        /// <summary>
        /// No initialiser, so it holds the enum's zero value until ResetData or a conversion sets
        /// it.
        /// </summary>
        public VideoStream.AudioType mAudioType;
        public VideoStream.AudioChannelType mChannelType = VideoStream.AudioChannelType.AudioChannelType_Stereo;
        public AudioStreamData() { }

        public void ResetData()
        {
            mLanguageId = string.Empty;
            mName = string.Empty;
            mAudioType = VideoStream.AudioType.Common;
            mChannelType = VideoStream.AudioChannelType.AudioChannelType_Stereo;
        }

        public static void CopyFromSrc(AudioStreamData src, AudioStreamData des)
        {
            if (src == null || des == null)
                return;
            des.mLanguageId = src.mLanguageId;
            des.mName = src.mName;
            des.mAudioType = src.mAudioType;
            des.mChannelType = src.mChannelType;
        }

        public static void ConvertFromSDK(LibDordatorPlayerTypes.IAudioStream src, AudioStreamData des)
        {
            if (src == null || des == null)
                return;

            // Always resets first, so nothing from a previously held stream remains in the target.
            des.ResetData();
            des.mAudioType = (VideoStream.AudioType)src.audioType;
            des.mChannelType = (VideoStream.AudioChannelType)src.channelType;
            des.mLanguageId = src.languageId;

            // A default track with no name gets the fixed label in the code. A non-default track
            // with an empty or null name keeps that value as is.
            if (src.isDefault && string.IsNullOrEmpty(src.name))
                des.mName = "原声";
            else
                des.mName = src.name;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Same single-line key=value format as the video stream, covering all four audio
            // fields.
            sb.AppendFormat("AudioStream:name={0},audiotype={1},channeltype={2},languageId={3}",
                mName, mAudioType,mChannelType, mLanguageId);
            return sb.ToString();
        }
    }
}
