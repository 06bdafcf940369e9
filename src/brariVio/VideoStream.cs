/*
 * Plain description of one video stream: its definition code, SDK and display names, VIP flag,
 * codec, audio type and app-level access requirement, with ToString giving a short summary.
 */
using System.Text;

namespace brariVio
{
    /// <summary>
    /// 视频流信息类
    /// </summary>
    public class VideoStream
    {
        public enum CodecType
        {
            H264 = 0,
            H265 = 1
        }

        public enum AudioType
        {
            Common = 0,
            Dolby = 1,
        }

        /// <summary>
        /// NONE is -1, so an unset CtrlType field defaults to VIP (0), not NONE.
        /// </summary>
        public enum CtrlType
        {
            NONE = -1,
            VIP = 0,
            LOGIN = 1,
        }

        /// <summary>
        /// Here None is 0, so an unset field is None.
        /// </summary>
        public enum AppCtrlType
        {
            None = 0,
            VRVip = 1,    //需要VRVip
            SportVip = 2    //需要体育Vip
        }

        public enum AudioChannelType
        {
            AudioChannelType_Unknown = 0,
            AudioChannelType_Stereo = 1,  //立体声
            AudioChannelType_5_1 = 2,   //5.1 声道
            AudioChannelType_7_1 = 3,   //7.1 声道
            AudioChannelType_Atmos = 4,   //Dolby Atmos
        }

        /// <summary>
        /// All bits set, 4294967295, a value none of the definition constants below uses.
        /// </summary>
        public const uint PLAYER_STREAM_INVALID = ~(uint)0;
        /// <summary>
        /// Definition codes are not consecutive (3, 8, 11 and 12 are skipped, among others), so
        /// compare against these constants rather than treating them as a range.
        /// </summary>
        public const uint BitStreamDefinition_UNKNOWN = 0;
        public const uint BitStreamDefinition_STANDARD = 1;
        public const uint BitStreamDefinition_HIGH = 2;
        public const uint BitStreamDefinition_720P = 4;
        public const uint BitStreamDefinition_1080P = 5;
        public const uint BitStreamDefinition_X1080P = 6;
        public const uint BitStreamDefinition_2K = 7;
        public const uint BitStreamDefinition_X2K = 9;
        public const uint BitStreamDefinition_4K = 10;
        public const uint BitStreamDefinition_XX1080P = 13;
        public const uint BitStreamDefinition_XX4K = 14;
        public const uint BitStreamDefinition_1080P50 = 27;
        public const uint BitStreamDefinition_XX1080P48 = 56;
        public const uint BitStreamDefinition_6K = 60;
        public const uint BitStreamDefinition_X6K = 62;
        public const uint BitStreamDefinition_8K = 80;
        public const uint BitStreamDefinition_X8K = 82;
        public string mSdkDefinName;  //原画、蓝光
        public uint mPlayerStreamDefinition;
        public bool mIsVipStream;  //是否VIP限制
        public string mShowName;

        public CodecType codecType;  //编码类型
        public AudioType audioType;  //音频类型
        public AppCtrlType mAppCtrlType;

        /// <summary>
        /// Includes the codec, the audio type and both names, but not the definition code, VIP flag
        /// or control type, e.g. [CodecType=H265,AudioType=Dolby,SDKName=…,DefineName=…].
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("[CodecType={0},AudioType={1},SDKName={2},DefineName={3}]", codecType, audioType, mSdkDefinName, mShowName);
            return sb.ToString();
        }
    }
}
