/// <summary>
/// The status codes of the data layer's Prepare calls and workers.
/// </summary>
public enum errorcode
{
    NONE = 0,
    INNER_ERROR = 1,
    INDEX_INVALID = 3,
    NOT_MORE_DATA = 5,
    NOT_ORDER = 6
}

/// <summary>
/// What a statistics service's Initialize returns.
/// </summary>
public enum StatisticReturnCode
{
    StatisticReturn_Success = 0
}

public static class RetInfo
{
    public const int ERET_Success = 0;
}

/// <summary>
/// The service codes of the VR server's replies.
/// </summary>
public static class IvrApiConsts
{
    public const string IVR_API_SUCCESS = "N000";
    public const string IVR_API_NOT_ORDER = "N002";
}

/// <summary>
/// The meta's hotDisplay values: what the server says a detail badge shows.
/// </summary>
public static class PsBaseIvrMeta
{
    public enum ServerHotDisplay
    {
        None = 0,
        PlayCount = 1,
        Hot = 2,
        CloudCtrlPlayCount = 3,
        CloudCtrlHot = 4
    }
}

namespace ValleTra
{
    public enum API_RESULT
    {
        SUCCESS = 0,
        FAIL = 1,
        IGNORE = 2,
        REPEAT = 7,
        LoginOutOfTimeError = 8
    }
}
