/*
 * A Text whose getter returns a truncated copy of the stored string that fits the RectTransform,
 * ending in the OverFlow marker when cut. VerticalCalc removes characters from the end until the
 * preferred height fits the rect. If anything was removed, fitting the result into one line-height
 * less locates where its last line starts, and HorizontalCalc shortens that last line until it
 * plus the marker fits the width. The setter stores the raw string and marks the text dirty. Both
 * calc methods read _textSettings, which only the getter refreshes.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// 根据宽度做文本截取，支持换行，超出后面用...补充
    /// </summary>
	public class OverFlowText : Text
    {
        /// <summary>
        /// 是否折叠
        /// </summary>
        public bool IsFold
        {
            get {
                // Reflects only the most recent read of text.
                return index > 0;
            }
        }
        public string OverFlow = "...";
        //截取之后的字符串，超出字符串长度，用OverFlow补足
        public override string text
        {
            get
            {
                // Reset on each read so IsFold reports only this read's result.
                index = 0;
                _textSettings = GetGenerationSettings(rectTransform.rect.size);
                string tmpStr = VerticalCalc(m_Text, rectTransform.rect.size.y, out index);
                if(index > 0)
                {
                    //确定替换字符的位置
                    int subIndex = 0;
                    // One line is taken as fontSize + 2 units. For example, a rect of height 60
                    // with fontSize 20 is measured at 38, so the characters that fit become the
                    // untouched lines and the rest form the last line.
                    string calcStr = VerticalCalc(tmpStr, rectTransform.rect.size.y - (this.fontSize + 2), out subIndex);
                    string firstText = tmpStr.Substring(0, subIndex); //不需要处理的
                    string secondText = tmpStr.Substring(subIndex, tmpStr.Length - subIndex);
                    // isReplace is true on this path, so the marker is appended even when the last
                    // line already fits.
                    string lastLine = HorizontalCalc(secondText,index > 0);
                    return string.Format("{0}{1}", firstText, lastLine);
                }
                else
                {
                    return m_Text;
                }         
                
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Empty set onto empty text returns without dirtying.
                    if (string.IsNullOrEmpty(m_Text))
                        return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    // Spaces are stored as non-breaking spaces, so input containing spaces never
                    // equals m_Text and re-setting it marks the text dirty again.
                    m_Text = value.Replace(" ", "\u00A0");
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }
        //内部使用的字符数量
        private int index = -1;
        private TextGenerationSettings _textSettings;
        public string HorizontalCalc(string str, bool isReplace)
        {
            float w = this.rectTransform.rect.size.x;
            // Divided by pixelsPerUnit to compare against the rect width in UI units.
            float strLen = this.cachedTextGeneratorForLayout.GetPreferredWidth(str, _textSettings) / this.pixelsPerUnit;
            if (strLen > w || isReplace)
            {
                int temIndex = 0;
                string sumTemstr = string.Empty;
                sumTemstr = string.Format("{0}{1}", str, OverFlow);
                strLen = this.cachedTextGeneratorForLayout.GetPreferredWidth(sumTemstr, _textSettings) / this.pixelsPerUnit;
                // Removes one character per pass. It stops when the text fits or when only the
                // marker remains. For example, "abcdef" that fits only as "abc..." takes three
                // passes.
                while (strLen > w && temIndex < str.Length)
                {
                    temIndex++;
                    sumTemstr = string.Format("{0}{1}", str.Substring(0, str.Length - temIndex), OverFlow);
                    strLen = this.cachedTextGeneratorForLayout.GetPreferredWidth(sumTemstr, _textSettings) / this.pixelsPerUnit;
                }
                return sumTemstr;
            }
            return str;
        }

        
        //竖向计算,不使用系统api
        public string VerticalCalc(string str, float sizeDeltay, out int subIndex)
        {
            subIndex = 0;
            //高度小于文本则返回原文本，不能处理1行文本的情况
            if (sizeDeltay < this.fontSize + 2)
            {
                return str;
            }
            float strLen = this.cachedTextGeneratorForLayout.GetPreferredHeight(str, _textSettings) / this.pixelsPerUnit;

            if (strLen > sizeDeltay)
            {
                int temIndex = 0;
                string sumTemstr = string.Empty;

                while(strLen > sizeDeltay && temIndex < str.Length)
                {
                    temIndex++;
                    sumTemstr = str.Substring(0, str.Length - temIndex);
                    strLen = this.cachedTextGeneratorForLayout.GetPreferredHeight(sumTemstr, _textSettings) / this.pixelsPerUnit;
                }
                // subIndex is the count of characters kept, which is where the truncated string
                // ends.
                subIndex = str.Length - temIndex;
                return sumTemstr;
            }
            return str;
        }

        public void AssignDefaultFont()
        {
            // Uses Unity's built-in Arial font.
            font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        }
    }
}
