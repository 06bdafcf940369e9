/*
 * A camera-facing dialog with a tips text and up to two buttons. Awake caches both buttons'
 * RectTransforms and design positions, routes both clicks to one handler and adds alpha effects.
 * ShowAlertBox then sets the texts, stores the two callbacks, styles the first button and places
 * the visible buttons. OnCommonButtonClicked picks the stored callback by which button object was
 * clicked. Update copies the camera root's rotation onto RotationRoot each frame. ShowAlertBox and
 * AutoBackCloseAlertDialogBox rely on Awake having set mGameObject.
 */
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI {
    public class CommonDialogAlertBox : MonoBehaviour {
        /// <summary>
        /// Replaced on every ShowAlertBox call that shows the box, null included. A null callback
        /// makes its button's click do nothing.
        /// </summary>
        protected System.Action mFirstButtonCallBack;
        protected System.Action mSecondButtonCallBack;

        [Header("按钮一号")]
        public GameObject mDialogFirstButton;
        RectTransform firstRectTransform;
        public Text mDialogFirstText;
        public Image mFishtImage;
        [Header("按钮二号")]
        public GameObject mDialogSecondButton;
        protected RectTransform secondRectTransform;
        public Text mDialogSecondText;
        public Image mSecondImage;
        [Header("")]
         
        public GameObject mCenterButton;
        public Text mDialogTips;
        public Transform RotationRoot;

        // 固定的按钮位置
        protected Vector3 m_firstButtonLeftPosition;
        protected Vector3 m_secondButtonRightPosition;
        /// <summary>
        /// Stays at the zero vector when mCenterButton is unassigned, so a lone first button then
        /// goes to the anchored origin.
        /// </summary>
        protected Vector3 m_btnCenterPosition;

        protected Transform MiCameraRotation;

        protected Image mDialogFirstButtonImage;
        protected UIGradientAdvantance mDialogFirstButtonUIGradientAdvantance;
        MenuItemPopout _popOut;
        protected GameObject mGameObject;
        protected bool mIsOpen;

        protected void SetCameraRotation() {
            // Looks up the camera root only while nothing is cached. Once found, the transform is
            // kept.
            if (MiCameraRotation == null && VRBase<UniformVR>.Inst.CameraRoot != null) {
                MiCameraRotation = VRBase<UniformVR>.Inst.CameraRoot.transform;
            }
        }

        protected virtual void OnAwake() {
            SetCameraRotation();
        }

        void Awake() {
            //处理相机旋转角度
            OnAwake();

            // Both buttons must be assigned. The positions read next become the fixed layout.
            firstRectTransform = mDialogFirstButton.GetComponent<RectTransform>();
            secondRectTransform = mDialogSecondButton.GetComponent<RectTransform>();

            m_firstButtonLeftPosition = firstRectTransform.anchoredPosition3D;
            m_secondButtonRightPosition = secondRectTransform.anchoredPosition3D;

            mDialogFirstButtonImage = mDialogFirstButton.GetComponent<Image>();
            mDialogFirstButtonUIGradientAdvantance = mDialogFirstButton.GetComponent<UIGradientAdvantance>();


            if (mCenterButton != null) {
                m_btnCenterPosition = mCenterButton.GetComponent<RectTransform>().anchoredPosition3D;
            }

            mGameObject = this.gameObject;

            // Both buttons share OnCommonButtonClicked, which tells them apart by the object
            // passed in.
            VideoPageUtil.YK_SetMenuButtonUGUI(mDialogFirstButton, mDialogFirstButton, OnCommonButtonClicked, null, null, true, 0, 0);
            AddPopUpEffect(mDialogFirstButton, mFishtImage);

            VideoPageUtil.YK_SetMenuButtonUGUI(mDialogSecondButton, mDialogSecondButton, OnCommonButtonClicked, null, null, true, 0, 0);
            AddPopUpEffect(mDialogSecondButton, mSecondImage);

        }
        public virtual float ScaleFactor {
            get {
                return 0.1f;
            }
        }


        void AddPopUpEffect(GameObject target, Image img) {
            if (target != null) {
                // The image is registered with the alpha effect returned for the button. A null
                // target is skipped.
                YKViewHelper.AddYKButtonAlphaEffect(target).AddToChangeList(img);
            }
        }

        public bool IsOpen {
            get {
                return mIsOpen;
            }
            // Only changes the flag; the object's visibility is not touched.
            set {
                mIsOpen = value;
            }
        }

        /// <summary>
        /// Reports the open flag, not the GameObject's active state.
        /// </summary>
        public bool GetGameobjVisiable() {
            return IsOpen;
        }

        public void AutoBackCloseAlertDialogBox() {
            mGameObject.SetActive(false);
            mIsOpen = false;
        }

        public virtual void ShowAlertBox(bool show, string content = "", string firstBtnText = "", System.Action firstAction = null, string secondBtnText = "", System.Action secondAction = null,
            string thirdBtnText = "", System.Action thirdAction = null, bool focuseColor = true) {
            if (!show) {
                mGameObject.SetActive(false);
                mIsOpen = false;
                return;
            }

            mGameObject.SetActive(true);
            mIsOpen = true;

            bool firstShow = false;
            bool secondShow = false;
            // A button shows only when it has both a non-empty label and a callback. Labels are
            // still written to hidden buttons.
            firstShow = (firstAction != null && !string.IsNullOrEmpty(firstBtnText)) ? true : false;
            secondShow = (secondAction != null && !string.IsNullOrEmpty(secondBtnText)) ? true : false;

            mDialogTips.text = content;
            mDialogFirstButton.SetActive(firstShow);
            mDialogFirstText.text = firstBtnText;
            mDialogSecondButton.SetActive(secondShow);
            mDialogSecondText.text = secondBtnText;

            mFirstButtonCallBack = firstAction;
            mSecondButtonCallBack = secondAction;

            // True gives the first button a white image with its gradient on. False gives it a
            // fixed tint with the gradient off.
            if (focuseColor) {
                mDialogFirstButtonImage.color = ColorUtil.ParseColor("#FFFFFFFF");
                mDialogFirstButtonUIGradientAdvantance.enabled = true;
            } else {
                mDialogFirstButtonImage.color = ColorUtil.ParseColor("#46426099");
                mDialogFirstButtonUIGradientAdvantance.enabled = false;
            }

            DoLayOut(firstShow, secondShow);
        }

        /// <summary>
        /// When both buttons are visible, they go to the design left and right positions. When only
        /// the first is visible, it goes to the centre position. When only the second or neither is
        /// visible, positions stay as they were.
        /// </summary>
        protected virtual void DoLayOut(bool firstShow , bool secondShow) {
            if (firstShow && secondShow) {
                SetButtonPosition(firstRectTransform, mDialogFirstButton, m_firstButtonLeftPosition);
                SetButtonPosition(secondRectTransform, mDialogSecondButton, m_secondButtonRightPosition);
            } else if (firstShow) {
                SetButtonPosition(firstRectTransform, mDialogFirstButton, m_btnCenterPosition);
            }
        }


        private void SetButtonPosition(RectTransform rect, GameObject gb, Vector3 newPos) {
            if (rect == null || gb == null) {
                return;
            }
            //缩放比例 重置
            rect.localScale = Vector3.one;
            rect.anchoredPosition3D = newPos;
            YKButtonPopUpEffect popOut = gb.GetComponent<YKButtonPopUpEffect>();
            //恢复位置
            if (popOut != null) {
                popOut.ResetDefaultPosAndScale();
            }
        }


        void OnCommonButtonClicked(object obj) {
            // Any argument that isn't a GameObject, or any button other than these two, is
            // ignored.
            GameObject objClick = obj as GameObject;
            if (objClick == null) {
                return;
            }

            if (objClick == mDialogFirstButton) {
                if (mFirstButtonCallBack != null) mFirstButtonCallBack();
            } else if (objClick == mDialogSecondButton) {
                if (mSecondButtonCallBack != null) mSecondButtonCallBack();
            }
        }

        void Update() {
            // Needs both RotationRoot and a found camera root; while the camera root is missing
            // the lookup is retried each frame.
            SetCameraRotation();
            if (MiCameraRotation == null) return;
            RotationRoot.rotation = MiCameraRotation.rotation;
        }
    }
}
