/*
 * Shows a two-button alert built from CommonAlertPopData. Both buttons call the close callback
 * with null, so the callback receives the same value for either choice, and both always move to
 * the next popup regardless of autoClose.
 */
using UnityEngine;
using VRStandardAssets.Menu;


namespace ValleTra.YKUI
{
    public class YKSignOutAlert : YKBasePopView
    {
        private CommonDialogAlertBox newAlertBox;
        protected override void OnCreate()
        {
            newAlertBox = popViewGameobject.GetComponent<CommonDialogAlertBox>();
            popViewGameobject.name = "NewAlertDialogBox";
            popViewGameobject.SetActive(false);
        }

        protected override void OnPopShow(PopViewData data)
        {
            CommonAlertPopData commonData = data as CommonAlertPopData;
            // The third button gets an empty label and no action, and true is passed as the last
            // argument in place of the data's focuseColor.
            newAlertBox.ShowAlertBox(true, commonData.content, commonData.okText, () =>
            {
                if (commonData.closeCall != null)
                {
                    commonData.closeCall(null);
                }
                TriggerNextPop();
            }, commonData.cancelText, () =>
            {
                if (commonData.closeCall != null)
                {
                    commonData.closeCall(null);
                }
                TriggerNextPop();
            }, string.Empty, null, true);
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
    }
}
