/*
 * Holds thirteen string constants whose values equal their own identifiers, so
 * nameof(From_Up_Type.homepage) and From_Up_Type.homepage give the same text; renaming an
 * identifier without changing its value breaks that match.
 */
namespace ValleTra
{
    class From_Up_Type
    {
        public const string search_list = "search_list";
        public const string history_list = "history_list";
        public const string play_suggest = "play_suggest";
        public const string play_episodes = "play_episodes";
        public const string autoplay = "autoplay";
        public const string download_list = "download_list";
        public const string play_change = "play_change";
        public const string nextplay = "nextplay";
        public const string sport_list = "sport_list";
        public const string homepage = "homepage";
        public const string more_list = "more_list";
        public const string quick_list = "quick_list";
        public const string topic_list = "topic_list";

    }
}
