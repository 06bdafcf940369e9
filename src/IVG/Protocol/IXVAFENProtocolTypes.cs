/*
 * Protocol enums for interactive action, control and mode types, plus two switch-video action
 * contracts that are read for a next play time and block id.
 */
namespace IVG.Protocol
{
    public enum AdapterRet
    {
        None = 0,
        UnSupportVersion = 1
    }

    /// <summary>
    /// IXVAFENInteractSwitchVideoAction redeclares these two methods instead of deriving from this
    /// interface, so an object that implements one is not usable as the other.
    /// </summary>
    public interface VELVIVIKPlayBlockSwitchVideoAction
    {
        float NextPlayTime();
        string NextPlayBlockId();
    }

    /// <summary>
    /// Values 0 to 2 match IXVAFENPlayBlockActionType, so int casts between the two keep their
    /// meaning only there; Play through AlgorithmX have no counterpart.
    /// </summary>
    public enum IXVAFENInteractActionType
    {
        None = 0,
        SwitchVideo = 1,
        ConditionSwitchVideo = 2,
        Play = 3,
        Pause = 4,
        Remove = 5,
        AlgorithmX = 6
    }

    public enum IXVAFENInteractCtrlType
    {
        None = 0,
        CountDown = 1,
        Player = 2
    }

    public enum IXVAFENInteractMode
    {
        None = 0,
        ExploreMode = 1,
        AlbumMode = 2,
        BlackCatMode = 3
    }

    public enum IXVAFENInteractSubType
    {
        Normal = 0,
        BAIKE = 1,
        PERSPECTIVES = 2,
        BROADCASTAD = 3,
        APPDOWNLOAD = 4,
        INSERTACT = 5,
        VIDEORECOMMEND = 6,
        PERSPECTIVES_DUAL = 7
    }

    /// <summary>
    /// Adds insert and offset timing on top of VELVIVIKPlayBlockSwitchVideoAction;
    /// SwitchTimeBeNextPlayTime is an int flag, not a bool.
    /// </summary>
    public interface IXVAFENInteractSwitchVideoAction
    {
        float NextPlayTime();
        string NextPlayBlockId();
        float InsertToTime();
        float SwitchOffset();
        int SwitchTimeBeNextPlayTime();
    }

    public enum IXVAFENPlayBlockActionType
    {
        None = 0,
        SwitchVideo = 1,
        ConditionSwitchVideo = 2
    }
}
