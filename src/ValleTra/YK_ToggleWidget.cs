/*
 * Holds a Text and an Image set in the Inspector, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    public class YK_ToggleWidget : MonoBehaviour
    {
        public Text m_text;

        public Image m_icon;

    }
}
