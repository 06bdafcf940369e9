using UnityEngine.UI;

/// <summary>
/// Text measures for laying out single-line labels.
/// </summary>
public static class UiTextUtil
{
    /// <summary>
    /// The height one line of the text takes: its font size times its line spacing.
    /// </summary>
    public static float GetSingleLineHeight(Text text)
    {
        return text.fontSize * (text.lineSpacing > 0f ? text.lineSpacing : 1f);
    }
}
