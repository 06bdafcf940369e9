/*
 * Shows an authentication dialog built from AuthAlertPopData. OnCreate gets the dialog component,
 * renames and hides the object, and asks the dialog box controller to refresh its rotation. On
 * show, each of the three buttons gets a wrapper that calls the caller's action when one is set
 * and then always moves to the next popup. Data of any other type is logged as an error, and the
 * dialog box is not asked to show anything.
 */
using UnityEngine;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YKAuthCommonAlert : YKBasePopView
    {
        private AuthenticationDialogAlertBox mAuthDialogBox;
        protected override void OnCreate()
        {
            mAuthDialogBox = popViewGameobject.GetComponent<AuthenticationDialogAlertBox>();
            popViewGameobject.name = "NewAuthDialogBox";
            popViewGameobject.SetActive(false);
            ScriptManager.GetInstance().DialogBoxController.RefreshRotation();
        }

        protected override void OnPopShow(PopViewData data)
        {
            // The as cast yields null for any other PopViewData type, which sends control to the
            // error log.
            AuthAlertPopData authData = data as AuthAlertPopData;
            if (authData != null)
            {
                // The wrappers capture authData, so each button runs the actions from the show
                // that created it.
                mAuthDialogBox.ShowAlertBox(true, authData.mContent, authData.mBtn1Text, () =>
                {
                    if (authData.mBtn1Call != null)
                    {
                        authData.mBtn1Call();
                    }
                    TriggerNextPop();
                }, authData.mBtn2Text, () =>
                {
                    if (authData.mBtn2Call != null)
                    {
                        authData.mBtn2Call();
                    }
                    TriggerNextPop();
                }, authData.mBtn3Text, () =>
                {
                    if (authData.mBtn3Call != null)
                    {
                        authData.mBtn3Call();
                    }
                    TriggerNextPop();
                });
            }
            else
            {
                DordatorLog.LogError("UNITY","YKAuthCommonAlert PopViewData != AuthAlertPopData");
            }
        }

        protected override void OnPopHide()
        {
            popViewGameobject.SetActive(false);
        }

        public override YKPopViewType popViewType
        {
            get
            {
                return YKPopViewType.AuthDialogBox;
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
                return DialogBoxConfig.AuthDialogAssetName;
            }
        }
    }
}
