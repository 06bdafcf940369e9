/*
 * A sample list item. It finds its label and background, uses the background as its collider
 * image, sets a fixed label text on init, and recolors the background with a random one of four
 * colors on each click.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ValleTra {
    public class YKItemExample : YKBaseItem {
        Text m_text;
        Image m_bg;
        protected override void Awake() {
            base.Awake();
        }

        public override void InitItem() {
            m_text.text = "item index:";
        }
        protected override void FindWidgets() {
            m_text = transform.Find("itemName").GetComponent<Text>();
            m_bg = transform.GetComponent<Image>();
            m_colliderBg = m_bg;
        }
        Color[] colors = new Color[] { Color.red, Color.blue, Color.yellow, Color.green };
        protected override void OnClick(object param) {
            // Integer Range excludes its maximum, so the index is 0 to 3.
            int index = UnityEngine.Random.Range(0, colors.Length);
            m_bg.color = colors[index];
        }
        protected override void OnHover(object param) {
        }
        protected override void OnHoverOut(object param) {
        }
    }
}
