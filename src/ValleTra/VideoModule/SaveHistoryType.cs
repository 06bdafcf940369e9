namespace ValleTra.VideoModule
{
    /// <summary>
    /// How a play manager saves the watch history: not at all, at the current position, or as
    /// a reset to the start.
    /// </summary>
    public enum SaveHistoryType
    {
        None,
        CurrentPosition,
        Reset,
    }
}
