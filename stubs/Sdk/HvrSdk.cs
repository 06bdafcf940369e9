// Stand-in for the headset SDK (namespace HVRCORE): the camera rig transforms and the controllers, driven by the engine's Input.
using UnityEngine;

namespace HVRCORE
{
    public enum ButtonType
    {
        BUTTON_TRIGGER,
        BUTTON_TOUCH,
        BUTTON_APP,
    }

    /// <summary>
    /// A hand controller. The app button is the Escape key (the host presses it); the trigger is not
    /// pressed (the engine's "Fire1" button, which the host presses, is already the gaze click that
    /// the program reads as the editor's mouse); the touchpad is not touched; the battery is full.
    /// </summary>
    public interface IController
    {
        bool IsAvailable();
        bool IsButtonDown(ButtonType button);
        bool IsButtonPressed(ButtonType button);
        bool IsButtonUp(ButtonType button);
        bool IsTouchpadTouchDown();
        bool IsTouchpadTouching();
        bool IsTouchpadTouchUp();
        void GetTouchpadTouchPos(ref Vector2 pos);
        int GetBatteryLevel();
    }

    class InputController : IController
    {
        public bool IsAvailable() { return true; }

        public bool IsButtonDown(ButtonType button)
        {
            return button == ButtonType.BUTTON_APP ? Input.GetKeyDown(KeyCode.Escape) : false;
        }

        public bool IsButtonPressed(ButtonType button)
        {
            return button == ButtonType.BUTTON_APP ? Input.GetKey(KeyCode.Escape) : false;
        }

        public bool IsButtonUp(ButtonType button)
        {
            return button == ButtonType.BUTTON_APP ? Input.GetKeyUp(KeyCode.Escape) : false;
        }

        public bool IsTouchpadTouchDown() { return false; }
        public bool IsTouchpadTouching() { return false; }
        public bool IsTouchpadTouchUp() { return false; }

        public void GetTouchpadTouchPos(ref Vector2 pos)
        {
            pos = Vector2.zero;
        }

        public int GetBatteryLevel() { return 100; }
    }

    public class ControllerHandle
    {
        readonly IController[] _controllers = { new InputController(), new InputController() };

        /// <summary>Index 0 is the left hand, 1 the right.</summary>
        public int[] GetValidIndices()
        {
            return new[] { 0, 1 };
        }

        public IController GetControllerByIndex(int index)
        {
            return _controllers[index];
        }
    }

    public static class HvrApi
    {
        static readonly ControllerHandle _handle = new ControllerHandle();

        public static ControllerHandle GetControllerHandle()
        {
            return _handle;
        }
    }

    public static class HVRController
    {
        public static IController m_LeftController { get { return HvrApi.GetControllerHandle().GetControllerByIndex(0); } }
        public static IController m_RightController { get { return HvrApi.GetControllerHandle().GetControllerByIndex(1); } }
    }

    /// <summary>
    /// The headset's camera rig: a root "HVRLayoutCore" with the camera controller "CamCtr", under
    /// it the left and right eye cameras, and the single-eye controller "SingleCtr". Made on first
    /// use, and again after the engine destroyed it.
    /// </summary>
    public static class HVRLayoutCore
    {
        static Transform _camCtr, _left, _right, _single;

        public static Transform m_CamCtrObj { get { Build(); return _camCtr; } }
        public static Transform m_LeftCamObj { get { Build(); return _left; } }
        public static Transform m_RightCamObj { get { Build(); return _right; } }
        public static Transform m_SingleCtrObj { get { Build(); return _single; } }

        static void Build()
        {
            if (_camCtr != null) return;
            GameObject root = new GameObject("HVRLayoutCore");
            Object.DontDestroyOnLoad(root);
            _camCtr = Child(root.transform, "CamCtr");
            _left = Child(_camCtr, "LeftCamera");
            _left.gameObject.AddComponent<Camera>();
            _right = Child(_camCtr, "RightCamera");
            _right.gameObject.AddComponent<Camera>();
            _single = Child(_camCtr, "SingleCtr");
        }

        static Transform Child(Transform parent, string name)
        {
            Transform t = new GameObject(name).transform;
            t.SetParent(parent, false);
            return t;
        }
    }
}
