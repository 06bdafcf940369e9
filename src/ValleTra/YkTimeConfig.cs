/*
 * A date-time format, a fixed history time written in it, and a static two-entry list of custom
 * codes.
 */
using System.Collections.Generic;

namespace ValleTra
{
public class YkTimeConfig
{
    public const string MATCH_TIME = "yyyy-MM-dd hh:mm:ss";
    public const string _historyTime = "2020-07-01 00:00:00";
    
    public class CodeConfig
    {
        public static List<string> customCode = new List<string>{string.Empty, string.Empty};
    }
}
}//end namespace ValleTra
