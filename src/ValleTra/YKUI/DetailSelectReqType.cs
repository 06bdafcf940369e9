namespace ValleTra.YKUI
{
    /// <summary>
    /// Tags the detail page's select request and response events with the request they belong to;
    /// the list tags share the selection page ids.
    /// </summary>
    public static class DetailSelectReqType
    {
        public const int Detail = 1;
        public const int VarietyList = 2;
        public const int ComicList = 3;
        public const int TeleplayList = 4;
        public const int Video = 5;
        public const int HotDisplay = 6;
    }
}
