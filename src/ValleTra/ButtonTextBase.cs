using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    /// <summary>
    /// The text of a button: its texts take the over colour under gaze, the select colour while
    /// selected, and the normal colour otherwise.
    /// </summary>
    public class ButtonTextBase : MonoBehaviour
    {
        [SerializeField]
        private Color mNormalColor = Color.white;
        [SerializeField]
        private Color mOverColor = Color.white;
        [SerializeField]
        private Color mSelectColor = Color.white;

        private bool mSelected;

        public void OnOver()
        {
            SetColor(mOverColor);
        }

        public void OnOut()
        {
            SetColor(mSelected ? mSelectColor : mNormalColor);
        }

        public void OnSelect(bool select)
        {
            mSelected = select;
            SetColor(select ? mSelectColor : mNormalColor);
        }

        private void SetColor(Color color)
        {
            foreach (Text text in GetComponentsInChildren<Text>(true))
            {
                text.color = color;
            }
        }
    }
}
