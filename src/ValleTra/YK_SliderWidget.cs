/*
 * Marked Obsolete, so each use raises a compiler warning. It holds icon, text and slider
 * references, and its empty virtual handler is there for subclasses to override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    [Obsolete("请使用同命名空间下的下的 YK05_UIDefine/CommonWidget/YKControl_Slider 进行替代，临时保留，对其他业务的进度条控件免于改动")]
    public class YK_SliderWidget : MonoBehaviour
    {
        public Image m_Icon;

        public Text m_Text;

        public YKControl_SliderBar m_SliderBar;



        public virtual void OnSlideProgressSelected(YK_SliderBar slideBar, float progress)
        {
        }
    }
}
