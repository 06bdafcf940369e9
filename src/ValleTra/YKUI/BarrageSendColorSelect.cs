/*
 * Makes one toggle of the colour panel. Hovering its MenuButton shows a highlight image, and
 * selecting it asks the shared IBarrageSendColor whether this index may be chosen; if so, it turns
 * the toggle on. The toggle's listener then reports the colour and index, moves the panel's single
 * selection effect under this toggle, and saves the index through BarrageInputManager. Turning the
 * toggle off does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    [RequireComponent(typeof(Toggle))]
    public class BarrageSendColorSelect : MonoBehaviour
    {
        IBarrageSendColor mIBarrageSendColor;
        public BarrageInputManager mBarrageInpuManager;
        public MenuButton selectMenuButton;
        public BoxCollider selectBoxCollider;
        public Image selectImage;
        public Toggle mToggle;
        public Color mColor;

        public int index = -1;
        private bool is_Effect = false;

        void Awake()
        {
            if (selectMenuButton != null)
            {
                selectMenuButton.SetOnSelected(null, OnClick);
                selectMenuButton.SetOnOut(null, OnOut);
                selectMenuButton.SetOnOver(null, OnOver);
            }

            BindToggleEvent();
        }

        void OnOver(object param)
        {
            if (selectImage != null)
            {
                selectImage.enabled = true;
            }
        }

        void OnOut(object param)
        {
            if (selectImage != null)
            {
                selectImage.enabled = false;
            }
        }

        public IBarrageSendColor MIBarrageSendColor
        {
            get
            {
                if (mIBarrageSendColor == null)
                {
                    // Read from the panel manager on first use; a null value is not cached, so the
                    // read repeats until InitClick has set one.
                    mIBarrageSendColor = mBarrageInpuManager.mBarrageSendColor;
                }
                return mIBarrageSendColor;
            }
        }

        private void BindToggleEvent()
        {
            if (mToggle != null)
            {
                mToggle.onValueChanged.AddListener((selected) =>
                {
                    SelctToggleOn(selected);
                    if (selected && mBarrageInpuManager != null)
                    {
                        mBarrageInpuManager.SaveClickInfo(this.index);
                    }
                });
            }
        }

        void SetClickEffect(bool temp)
        {
            // Only a change of state touches the collider.
            if (is_Effect == temp)
            {
                return;
            }

            if (selectBoxCollider != null)
            {
                selectBoxCollider.enabled = temp;
            }
            is_Effect = temp;
        }

        /// <summary>
        /// 颜色选择回调触发
        /// </summary>
        /// <param name="is_Select"></param>
        public void SelctToggleOn(bool is_Select)
        {
            if (is_Select)
            {
                MIBarrageSendColor.ClickColor(mColor, index);
                this.PlayEffect();
            }
        }

        private void PlayEffect()
        {
            if (mBarrageInpuManager != null && mBarrageInpuManager.selctEffect != null)
            {
                // The one effect object is moved between toggles: worldPositionStays false keeps
                // its local offset, and first sibling places it behind the toggle's other
                // children.
                mBarrageInpuManager.selctEffect.SetParent(transform, false);
                mBarrageInpuManager.selctEffect.SetAsFirstSibling();
            } 
        }

        private void OnClick(object param)
        {
            if (MIBarrageSendColor.CanClick(index) && mToggle != null)
            {
                // Setting isOn raises onValueChanged only when the value changes, so selecting a
                // toggle that is already on reports nothing.
                mToggle.isOn = true;
            }
        }

        /// <summary>
        /// CanClick gates a selection by index, and ClickColor receives the chosen colour and
        /// index.
        /// </summary>
        public interface IBarrageSendColor
        {
            void ClickColor(Color selectColor, int index);

            bool CanClick(int index);
        }
    }
}
