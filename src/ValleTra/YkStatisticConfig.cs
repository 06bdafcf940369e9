/*
 * Static statistic settings: a bstp code and a mutable custom dictionary with one entry, mcnt.
 */
using System.Collections.Generic;
using LitJson;

namespace ValleTra
{
public static class YkStatisticConfig
{
    public const string bstp = "56";//53 56 测试
    public static Dictionary<string, string> custom = new Dictionary<string, string> () 
    { 
        { "mcnt", "qiyue_interact"} 
    };  
}
}//end namespace ValleTra
