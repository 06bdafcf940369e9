/*
 * Drives a single arrow button: it wires the sibling MenuButton's over, out and select callbacks
 * to this component, shows the background image while hovered and fires OnClick with its own
 * GameObject when selected, all only while interactable. The arrow is grey until
 * SetInteractable(true) is called, even though _interactable starts true.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class ArrowButton : MonoBehaviour
    {
        private GameObject arrowButtonGameObject;
        private MenuButton _menuButton;
        //按键按下
        public EventMgr.Event<GameObject> OnClick;

        public Image BgImage;
        public Image ArrowImage;

        public bool _interactable = true;

        private Color ArrowDisableDefaultColor= Color.gray;
        private Color ArrowEnableColor = Color.white;

        public bool UseSelectionFreeze = true;

        void Awake()
        {
            // Awake replaces any Inspector value of BgImage and ArrowImage: the background is this
            // object's Image and the arrow is the Image on the first child, so that child must
            // exist.
            arrowButtonGameObject = gameObject;
            BgImage = arrowButtonGameObject.GetComponent<Image>();
            ArrowImage = arrowButtonGameObject.transform.GetChild(0).GetComponent<Image>();
            BgImage.SetEnable(false);
            ArrowImage.color = ArrowDisableDefaultColor;
            _menuButton = arrowButtonGameObject.GetComponent<MenuButton>();
            _menuButton.SetOnOver(null, OnOver);
            _menuButton.SetOnOut(null, OnOut);
            _menuButton.SetOnSelected(null, OnSelect);
        }



        /// <summary>
        /// Re-enabling always unfreezes the MenuButton, but disabling freezes it only when
        /// UseSelectionFreeze is set. Both branches hide the background so no hover highlight
        /// survives the change.
        /// </summary>
        public void SetInteractable(bool value)
        {
            _interactable = value;
            if (_interactable)
            {
                BgImage.SetEnable(false);
                ArrowImage.color = ArrowEnableColor;
                _menuButton.FreezeMenuButton(false);
            }
            else
            {
                BgImage.SetEnable(false);
                ArrowImage.color = ArrowDisableDefaultColor;
                if (UseSelectionFreeze)
                {
                    _menuButton.FreezeMenuButton(true);
                }
            }
        }

        private void OnOver(object agr)
        {
            if (!_interactable)
            {
                return;
            }
            BgImage.SetEnable(true);
        }

        private void OnOut(object agr)
        {
            if (!_interactable)
            {
                return;
            }
            BgImage.SetEnable(false);
        }

        private void OnSelect(object agr)
        {
            if (!_interactable)
            {
                return;
            }
            // OnClick receives this button's GameObject so one handler can tell several arrows
            // apart.
            EventMgr.TriggerEvent(OnClick, arrowButtonGameObject);
        }
    }
}
