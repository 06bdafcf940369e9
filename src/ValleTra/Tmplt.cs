/*
 * Holds four prefixes ending in an underscore; appending "1" to PT_TAB gives "pt_tab_1".
 */
namespace ValleTra
{
    class Tmplt
    {
        public const string PT_TAB = "pt_tab_";
        public const string PT_MORE = "pt_more_";
        public const string PT_PAGE2ND = "pt_page2nd_";
        public const string PT_TOPIC01 = "pt_topic01_";
    }
}
