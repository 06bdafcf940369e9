/*
 * Turns a click on a scroll bar's background into a handle position. Awake makes sure a collider,
 * an interactive item and a menu button exist, then registers OnClick as the selected callback. On
 * a click, the gaze hit point is projected through the left-eye camera into the background
 * rectangle's local space, and its vertical offset becomes a progress value for the scroll bar.
 */
using UnityEngine.UI;
using UnityEngine;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
namespace ValleTra {
    [RequireComponent(typeof(YKControl_ScrollBar))]
    public class YKClickScrollBar : MonoBehaviour {
        public MenuButton m_menuButton;
        public VRInteractiveItem m_interactive;
        public YKControl_ScrollBar m_ScrollBare;
        float height;
        protected virtual void Awake() {
            gameObject.GetNullAddComponent<BoxCollider>();
            m_interactive = gameObject.GetNullAddComponent<VRInteractiveItem>();
            m_menuButton = gameObject.GetNullAddComponent<MenuButton>();
            // The background height is read once here, so the click mapping keeps using this value
            // if the background is later resized.
            height = m_ScrollBare.m_rectProgressBg.rect.height;
            m_menuButton.SetOnSelected(null, OnClick);
        }
        Camera cam;
        public Camera Cam {
            get {
                // The camera lookup is lazy and cached, and it runs again whenever the cached
                // reference compares equal to null.
                if (null == cam) {
                    cam = ScriptManager.GetInstance().CameraController.CameraView.LeftCameraCamera;
                }
                return cam;
            }
        }
        protected void OnClick(object param) {
            Vector3 pos = m_interactive.CurrentHit;
            Vector2 hitScreen = RectTransformUtility.WorldToScreenPoint(Cam, pos);
            Vector2 dir;
            if (m_ScrollBare.m_rectProgressBg != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ScrollBare.m_rectProgressBg, hitScreen, Cam, out dir)) {
                // With a centered pivot, local y runs from -height/2 at the bottom to +height/2 at
                // the top. For example, height 200 and y 50 give (50+100)/200 = 0.75;
                // SetHandleProgress clamps anything outside 0 to 1.
                float progress = (dir.y + height / 2f) / height;
                m_ScrollBare.SetHandleProgress(progress);
            }
        }
    }
}
