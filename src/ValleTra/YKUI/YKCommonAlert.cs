/*
 * Shows a two-button confirmation built from CommonAlertPopData. The OK button reports true and
 * the cancel button reports false to the close callback. Either button moves to the next popup
 * only when autoClose is set; otherwise the popup stays until something else closes it. The data
 * is kept so that a joystick click can also report false, without advancing.
 */
using UnityEngine;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YKCommonAlert : YKBasePopView
    {
        private CommonDialogAlertBox newAlertBox;
        /// <summary>
        /// Replaced on every show; OnJoystickClick reads the close callback from it.
        /// </summary>
        private CommonAlertPopData _popData;
        protected override void OnCreate()
        {
            newAlertBox = popViewGameobject.GetComponent<CommonDialogAlertBox>();
            popViewGameobject.name = "NewAlertDialogBox";
            popViewGameobject.SetActive(false);
        }

        protected override void OnPopShow(PopViewData data)
        {
            CommonAlertPopData commonData = data as CommonAlertPopData;
            _popData = commonData;

            // The third button gets an empty label and no action, and focuseColor is passed
            // straight to the alert box.
            newAlertBox.ShowAlertBox(true, commonData.content, commonData.okText, () =>
            {
                if (commonData.closeCall != null)
                {
                    commonData.closeCall(true);
                }
                if (commonData.autoClose)
                {
                    TriggerNextPop();
                }
            }, commonData.cancelText, () =>
            {
                if (commonData.closeCall != null)
                {
                    commonData.closeCall(false);
                }
                if (commonData.autoClose)
                {
                    TriggerNextPop();
                }
            }, string.Empty, null, commonData.focuseColor);
        }

        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);
        }

        public override YKPopViewType popViewType
        {
            get
            {
                return YKPopViewType.CommonAlert;
            }
        }

        public override string AbName
        {
            get
            {
                return DialogBoxConfig.AssetBundleName;
            }
        }

        public override string AssetName
        {
            get
            {
                return DialogBoxConfig.NewAlertAssetName;
            }
        }

        protected override void OnJoystickClick()
        {
            if (_popData.closeCall != null)
            {
                _popData.closeCall(false);
            }
        }
    }
}
