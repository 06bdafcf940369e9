/*
 * Player-side enums for audio, DRM, media layout, preview, stream and subtitle kinds, definitions
 * and HDR. Their numeric values matter more than their order. Several start at -1 or 100 or skip
 * numbers, and that changes what default(T) and int casts give.
 */
namespace LibDordatorPlayerTypes
{
    public enum AudioChannelType
    {
        AudioChannelType_Unknown = 0,
        AudioChannelType_Stereo = 1,
        AudioChannelType_5_1 = 2,
        AudioChannelType_7_1 = 3,
        AudioChannelType_Atmos = 4
    }

    public enum AudioTrackType
    {
        AudioTrack_COMMON = 0,
        AudioTrack_DOLBY = 1
    }

    /// <summary>
    /// Starts at 100, so default(DrmType) is 0, which names no member.
    /// </summary>
    public enum DrmType
    {
        DrmType_NONE = 100,
        DrmType_INTERTRUST = 101,
        DrmType_CHINA = 102
    }

    public enum MediaType
    {
        MediaType_UNKNOWN = 0,
        MediaType_NORMAL = 1,
        MediaType_PANORAMIC = 2,
        MediaType_3D_PANORAMIC_LR = 3,
        MediaType_3D_PANORAMIC_TB = 4,
        MediaType_3D_LR = 5,
        MediaType_3D_TB = 6,
        MediaType_URLDIRECTPLAY = 7
    }

    public enum PreviewType
    {
        PreviewType_UNKNOWN = 0,
        PreviewType_CAN_NOT_PLAY = 1,
        PreviewType_MINUITE = 2,
        PreviewType_EPISODE = 3,
        PreviewType_CAN_PLAY = 4
    }

    /// <summary>
    /// NONE is -1, so default(StreamCtrlType) is VIP (0), not NONE.
    /// </summary>
    public enum StreamCtrlType
    {
        StreamCtrlType_NONE = -1,
        StreamCtrlType_VIP = 0,
        StreamCtrlType_LOGIN = 1
    }

    /// <summary>
    /// UNKNOWN is -1, so default(StreamLogoType) is NONE (0).
    /// </summary>
    public enum StreamLogoType
    {
        UNKNOWN_STREAM_LOGO_TYPE = -1,
        STREAM_LOGO_TYPE_NONE = 0,
        STREAM_LOGO_TYPE_IQIYI_COMMON = 1,
        STREAM_LOGO_TYPE_IQIYI_PRODUCED = 2,
        STREAM_LOGO_TYPE_IQIYI_EXCLUSIVE = 3,
        STREAM_LOGO_TYPE_IQIYI_SHORT_VIDEO = 4,
        STREAM_LOGO_TYPE_IQIYI_TW = 5,
        STREAM_LOGO_TYPE_CHIJING = 6,
        STREAM_LOGO_TYPE_NADOU = 7,
        STREAM_LOGO_TYPE_IQIYI_SPORT = 8,
        STREAM_LOGO_TYPE_TW_PRODUCED = 9,
        STREAM_LOGO_TYPE_TW_EXCLUSIVE = 10,
        STREAM_LOGO_TYPE_JIANGBING = 11,
        STREAM_LOGO_TYPE_PAOPAO = 12,
        STREAM_LOGO_TYPE_SHARE = 13
    }

    /// <summary>
    /// UNKNOWN is -1, so default(StreamPlayType) is CAN_PLAY (0), not UNKNOWN.
    /// </summary>
    public enum StreamPlayType
    {
        StreamPlayType_UNKNOWN = -1,
        StreamPlayType_CAN_PLAY = 0,
        StreamPlayType_CAN_NOT_PLAY = 1,
        StreamPlayType_PREVIEW = 2,
        StreamPlayType_LimitedFree = 3
    }

    /// <summary>
    /// Values 1 to 7 are single languages, and 8 to 17 pair CN or TW with a second language;
    /// UNKNOWN is -1, so the default is NONE.
    /// </summary>
    public enum SubtitleId
    {
        Subtitle_UNKNOWN = -1,
        Subtitle_NONE = 0,
        Subtitle_CN = 1,
        Subtitle_TW = 2,
        Subtitle_EN = 3,
        Subtitle_KR = 4,
        Subtitle_JP = 5,
        Subtitle_FR = 6,
        Subtitle_RU = 7,
        Subtitle_CN_EN = 8,
        Subtitle_CN_KR = 9,
        Subtitle_CN_JP = 10,
        Subtitle_CN_FR = 11,
        Subtitle_CN_RU = 12,
        Subtitle_TW_EN = 13,
        Subtitle_TW_KR = 14,
        Subtitle_TW_JP = 15,
        Subtitle_TW_FR = 16,
        Subtitle_TW_RU = 17
    }

    public enum VideoCodecType
    {
        VideoCodecType_H264 = 0,
        VideoCodecType_H211 = 1
    }

    /// <summary>
    /// Values are sparse, with 3, 8, 11 and 12 among those skipped. Numeric order is not a quality
    /// order: 1080P50 is 27, above 4K at 10.
    /// </summary>
    public enum VideoDefinition
    {
        VideoDefinition_UNKNOWN = 0,
        VideoDefinition_STANDARD = 1,
        VideoDefinition_HIGH = 2,
        VideoDefinition_720P = 4,
        VideoDefinition_1080P = 5,
        VideoDefinition_X1080P = 6,
        VideoDefinition_2K = 7,
        VideoDefinition_X2K = 9,
        VideoDefinition_4K = 10,
        VideoDefinition_XX1080P = 13,
        VideoDefinition_XX4K = 14,
        VideoDefinition_1080P50 = 27,
        VideoDefinition_XX1080P48 = 56,
        VideoDefinition_6K = 60,
        VideoDefinition_X6K = 62,
        VideoDefinition_8K = 80,
        VideoDefinition_X8K = 82
    }

    /// <summary>
    /// UNKNOWN is -1, so default(VideoHdrType) is SDR (0).
    /// </summary>
    public enum VideoHdrType
    {
        VideoHdrType_UNKNOWN = -1,
        VideoHdrType_SDR = 0,
        VideoHdrType_DOLBYVISION_MASTER = 1,
        VideoHdrType_HDR10 = 2,
        VideoHdrType_DOLBYVISION = 3
    }
}
