/*
 * A scroll bar control that ties a Unity Scrollbar to a scroll view. Setting the handle progress
 * clamps the value to 0 to 1, moves the scrollbar, and sets the linked scroll view's normalized
 * position to the same value when one is assigned.
 */
using UnityEngine;
using ValleTra;
using VRStandardAssets.Utils;
using UnityEngine.UI;
namespace ValleTra {
    [RequireComponent(typeof(UnityEngine.UI.Scrollbar))]
    public class YKControl_ScrollBar : YKControl_SliderBar {
        public Scrollbar m_slider;
        public YKControl_ScrollView m_scrollView;
        public string GetParamsString() {
            System.Text.StringBuilder strbuid = new System.Text.StringBuilder();
            return strbuid.ToString();
        }
        public override void InitComponent() {
        }
        /// <summary>
        /// Replaces the base Awake entirely: the interaction components go on the input agency
        /// collider's object when it exists, and rays are blocked at that item.
        /// </summary>
        protected override void Awake() {
            if (null != m_inputAgencyCollider) {
                m_interactive = m_inputAgencyCollider.gameObject.GetNullAddComponent<VRInteractiveItem>();
                m_menuButton = m_inputAgencyCollider.gameObject.GetNullAddComponent<VRStandardAssets.Menu.MenuButton>();
            }
            // The width is taken once from the progress background.
            m_totalWidth = m_rectProgressBg.rect.width;
            if (m_interactive != null) {
                m_interactive.BlockRay = true;
            }
        }
        public override void SetHandleProgress(float value) {
            // For example, 1.3 becomes 1 and -0.2 becomes 0 before the value reaches the scrollbar
            // and the scroll view.
            m_fHandleProgress = Mathf.Clamp01(value);
            m_slider.value = m_fHandleProgress;
            if (null != m_scrollView) {
                m_scrollView.SetValue(m_fHandleProgress);
            }
        }
        protected override void Update() {
            base.Update();
        }
    }
}
