/*
 * Converts between colors and HTML-style strings and overrides a color's alpha.
 */
using System;
using UnityEngine;

namespace ValleTra
{
    public class ColorUtil
    {
        public static Color ParseColor(string colorString)
        {
            Color color = new Color(1f, 1f, 1f, 1f);
            bool result = ColorUtility.TryParseHtmlString(colorString, out color);
            if(!result)
            {
                // On failure the error is logged, and the value TryParseHtmlString wrote to color
                // is still returned.
                DordatorLog.LogError("UNITY", string.Format("ColorUtil.ParseColor:Error!  is {0} right?", colorString));
            }

            return color;
        }

        public static string ConvertToHexString(Color color)
        {
            int r = Mathf.RoundToInt(color.r * 255.0f);
            int g = Mathf.RoundToInt(color.g * 255.0f);
            int b = Mathf.RoundToInt(color.b * 255.0f);

            // # is not needed for the controlls, but...
            string hex = String.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
            return hex;
        }

        public static Color ColorTransparent( Color color, float perCent)
        {
            // perCent goes into alpha unscaled; Color is a struct, so the caller's copy is left
            // untouched.
            color.a = perCent;
            return color;
        }
    }
}
