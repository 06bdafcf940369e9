using System;
using System.Text;
using ValleTra;

public class Base64Utility {
    private const string TAG = "Base64Utility";

    /// <summary>
    /// 编码数据
    /// </summary>
    /// <param name="text">text</param>
    /// <returns></returns>
    public static string Encode(string text) {
        return Encode(text, Encoding.UTF8);
    }

    /// <summary>
    /// 编码数据
    /// </summary>
    /// <param name="text">text</param>
    /// <param name="encoding">encoding</param>
    /// <returns></returns>
    public static string Encode(string text, Encoding encoding) {
        // On failure the error is logged and the input is returned unchanged, so callers cannot
        // tell plain text from encoded output.
        try {
            var bytes = encoding.GetBytes(text);
            return Convert.ToBase64String(bytes);
        }
        catch (Exception e) {
            DordatorLog.LogError(TAG, e.Message);
            return text;
        }
    }

    /// <summary>
    /// 解码数据
    /// </summary>
    /// <param name="text">text</param>
    /// <returns></returns>
    public static string Decode(string text) {
        return Decode(text, Encoding.UTF8);
    }

    /// <summary>
    /// 解码数据
    /// </summary>
    /// <param name="text">text</param>
    /// <param name="encode">encode</param>
    /// <returns></returns>
    public static string Decode(string text, Encoding encode) {
        // Invalid Base64 is logged and the input is returned unchanged instead of throwing.
        try {
            var bytes = Convert.FromBase64String(text);
            return encode.GetString(bytes);
        }
        catch (Exception e) {
            DordatorLog.LogError(TAG, e.Message);
            return text;
        }
    }

}
