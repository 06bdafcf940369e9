/*
 * Holds two fixed string values, "search" and "dm".
 */
namespace ValleTra
{
    class BabelAValue
    {
        public const string A_SEARCH = "search";
        public const string A_DM = "dm";
    }
}
