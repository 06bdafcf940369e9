/*
 * Static helpers that turn numeric level strings into markup tags. Badges 1–7 become "[s]", guards
 * 1–3 become "[gs]", and charm 1–200 becomes one "[numberN]" tag per digit. A value that is out of
 * range or does not parse gives an empty string.
 */
using UnityEngine;
using System;

namespace ValleTra.YKUI
{ 
    public static class LanlarioHelper
    {
        public static Vector2 foucsSize = new Vector2(87f, 35f);

        public static Vector2 defaultSize = new Vector2(77f, 29f);

        public static bool CommonConversion(string s, out int result)
        {
            return Int32.TryParse(s, out result);
        }

        public static string BadgeConversion(string s, ref int badglevel)
        {
            string result = string.Empty;
            // The tag uses the original text, not the parsed number, so "05" gives "[05]" while
            // the int overload gives "[5]". badglevel is overwritten even when parsing fails.
            if (CommonConversion(s, out badglevel) && badglevel < 8 && badglevel > 0)
            {
                result = "[" + s + "]";
            }
            return result;
        }
        public static string BadgeConversion(int badglevel)
        {
            string result = string.Empty;
            if (badglevel < 8 && badglevel > 0)
            {
                result = "[" + badglevel + "]";
            }
            return result;
        }

        public static string GuardConversion(string s, ref int guardlevel)
        {
            string result = string.Empty;
            if (CommonConversion(s, out guardlevel) && guardlevel < 4 && guardlevel > 0)
            {
                result = "[g" + s + "]";
            }
            return result;
        }

        public static string GuardConversion(int guardlevel)
        {
            string result = string.Empty;
            if (guardlevel < 4 && guardlevel > 0)
            {
                result = "[g" + guardlevel + "]";
            }
            return result;
        }

        public static string CharmConversion(string s, ref int charmlevel)
        {
            string result = string.Empty;

            // An empty input returns before parsing and leaves charmlevel unchanged.
            if (StringUtil.IsEmpty(s))
            {
                return result;
            }

            if (CommonConversion(s, out charmlevel))
            {
                // Leading spaces shrink as digits grow: 7 gives five spaces and "[number7]", while
                // 123 gives three spaces and "[number1][number2][number3]". Values of 0 or less,
                // or above 200, give an empty string.
                if (charmlevel > 0 && charmlevel < 10)
                    result = "     [number" + charmlevel.ToString() + "]";
                else if (charmlevel < 100 && charmlevel >= 10)
                    result = "    [number" + (charmlevel / 10).ToString() + "][number" + (charmlevel % 10).ToString() + "]";
                else if (charmlevel <= 200 && charmlevel >= 100)
                    result = "   [number" + (charmlevel / 100).ToString() + "][number" + ((charmlevel % 100) / 10).ToString() + "][number" + ((charmlevel % 100) % 10).ToString() + "]";
                return result;
            }

            return result;
        }
    }
}
