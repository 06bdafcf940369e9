/*
 * Sets up the barrage colour panel. InitClick stores the colour callback, hides the panel on the
 * close button's out event, and reselects the toggle last picked by the signed-in user. That
 * choice is kept in PlayerPrefs under the user's id.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class BarrageInputManager : MonoBehaviour
    {
        public BarrageSendColorSelect.IBarrageSendColor mBarrageSendColor;
        public MenuButton closemenuButton;
        public Transform selctEffect;
        public System.Collections.Generic.List<Toggle> mToggles = new System.Collections.Generic.List<Toggle>();
        private string mSaveColorName = string.Empty;

        public void InitClick(BarrageSendColorSelect.IBarrageSendColor barrageSendColor)
        {
            closemenuButton.SetOnOut(null, OnLeave);
            this.mBarrageSendColor = barrageSendColor;
            mSaveColorName = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
            GetClickInfo();
        }

        void OnLeave(object param)
        {
            gameObject.SetActive(false);
        }

        public void SetIndex(int index)
        {
            if (mToggles.Count > index && index >= 0)
            {
                mToggles[index].isOn = true;
            }
        }

        public void SaveClickInfo(int tempIndex)
        {
            PlayerPrefs.SetInt(mSaveColorName, tempIndex);
        }

        void GetClickInfo()
        {
            // Stored values are one above list positions: with nothing stored, the default 2
            // selects position 1, and a stored 3 selects position 2.
            int tempIndex =  PlayerPrefs.GetInt(mSaveColorName, 2) - 1;
            if (mToggles.Count > tempIndex && tempIndex >= 0)
            {
                var select = mToggles[tempIndex].GetComponent<BarrageSendColorSelect>();
                if (select.enabled)
                {
                    // Reports the colour directly; SetIndex then turns the toggle on.
                    select.SelctToggleOn(true);
                }
                SetIndex(tempIndex);
            }
        }

        void OnDestroy()
        {
            mBarrageSendColor = null;
            closemenuButton = null;
            mToggles.Clear();
        }
    }
}
