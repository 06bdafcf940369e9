namespace ValleTra.YKUI
{
    /// <summary>
    /// The selection page ids of the download detail page, with the values of YKVideoDownloadData's
    /// constants.
    /// </summary>
    public enum SelectionType
    {
        NONE = 0,
        DETAIL = 1,
        VARIETY = 2,
        COMIC = 3,
        TELEPLAY = 4
    }
}
