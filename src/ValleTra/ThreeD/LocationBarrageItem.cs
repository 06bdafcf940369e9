/*
 * Sizes this barrage item's own RectTransform from its text length. Up to ten characters, the item
 * is one line, wide enough for the text and left-aligned. Longer text gets a fixed two-line box,
 * centred. Reset runs the base text, color and fade setup before resizing.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra.YKUI.Barrage;

namespace ValleTra.ThreeD
{
    public class LocationBarrageItem : VoiceBarrageItem
    {
        private RectTransform _TextBg;
        private const float WidthPerWord = 32f;
        private const float MaxWidth = 400f;
        private const float SingleLineHeight = 66f;
        private const float DoubleLineHeight = 108f;
        private void Awake()
        {
            _text = transform.Find("Text").GetComponent<Text>();
            ItemPool = GetComponentInParent<GameObjectPool>();
            _TextBg = GetComponent<RectTransform>();
        }

        public override void Reset(string text, Color color)
        {
            base.Reset(text, color);
            UpdateBackgroundSizeDelta(text.Length);
        }

        private void UpdateBackgroundSizeDelta(int textLength)
        {
            if (textLength > 10)
            {
                _TextBg.sizeDelta = new Vector2(MaxWidth, DoubleLineHeight);
                _text.alignment = TextAnchor.MiddleCenter;
            } else
            {
                // Each character short of ten takes 32 units off the width: four characters give
                // 400 - 32*6 = 208 wide and 66 high, and empty text gives 80.
                var widthDif = 10 - textLength;
                _TextBg.sizeDelta = new Vector2(MaxWidth - WidthPerWord*widthDif, SingleLineHeight);
                _text.alignment = TextAnchor.MiddleLeft;
            }
        }

    }
}
