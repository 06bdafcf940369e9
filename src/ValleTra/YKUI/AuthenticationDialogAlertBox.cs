/*
 * Alert box that picks a page by how many buttons have both a label and an action. It activates
 * only that page and hands it the message, labels and actions. Showing first applies the current
 * auth dialog style from YKViewHelper through a sibling AuthenticationAlertButtons. Hiding only
 * deactivates the object and clears the open flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValleTra.YKUI {
    public class AuthenticationDialogAlertBox : CommonDialogAlertBox{
        public AuthenTicationDialogAlertBoxBase[] ShowButtonTypes;

        private AuthenTicationDialogAlertBoxBase _currentAuthenTicationDialog;
        private Dictionary<ShowType, AuthenTicationDialogAlertBoxBase> dicPages = new Dictionary<ShowType, AuthenTicationDialogAlertBoxBase>();
        
        public override float ScaleFactor {
            get {
                return 0.040000003f;
            }
        }

        private enum ShowType {
            NONE=-1,
            ONE,
            TWO,
            THREE
        }
        private ShowType _currenShowType = ShowType.NONE;
        void SetButtonType(ShowType showType) {
            // Repeating the same type is skipped once a page is chosen, so pages are only switched
            // when the count changes.
            if (_currenShowType == showType && _currentAuthenTicationDialog != null) return;
            _currenShowType = showType;
            // NONE keeps the previous page in _currentAuthenTicationDialog; on first use the
            // one-button page is chosen.
            if (showType == ShowType.NONE) {
                if (_currentAuthenTicationDialog != null) return;
                showType = ShowType.ONE;
            }
            // ShowType values index ShowButtonTypes: ONE is 0, TWO is 1 and THREE is 2. len is the
            // four names minus NONE, which is 3, so ShowButtonTypes needs at least three pages.
            // For example, TWO activates only page 1.
            int i = (int) showType;
            int len = System.Enum.GetNames(typeof (ShowType)).Length - 1;
            for (int index = 0; index < len; index++) {
                if (index < 0) continue;
                ShowButtonTypes[index].gameObject.SetActiveBetter(i == index);
            }
            _currentAuthenTicationDialog = ShowButtonTypes[i];
        }

        /// <summary>
        /// Does not call the base ShowAlertBox, so the base class's buttons and tips text are left
        /// as they are.
        /// </summary>
        public override void ShowAlertBox(bool show , string content = "" , string firstBtnText = ""  , System.Action firstAction = null , string secondBtnText = "" , System.Action secondAction = null,
            string thirdBtnText = "" , System.Action thirdAction = null, bool focuseColor = true) {
            if (!show) {
                mGameObject.SetActive(false);
                mIsOpen = false;
                return;
            }

            // Expects an AuthenticationAlertButtons component on the same GameObject.
            var authenticationAlertButtons = GetComponent<AuthenticationAlertButtons>();
            authenticationAlertButtons.SetStyle(YKViewHelper.CurrentAuthDialogBoxStyleEnum);
            mGameObject.SetActive(true);
            mIsOpen = true;
            ShowType showType = GetShowType(firstBtnText, firstAction, secondBtnText, secondAction, thirdBtnText,thirdAction);
            SetButtonType(showType);
            // The page receives all three label and action slots unchanged. So on the two-button
            // page, a pair given in the first and third slots keeps those slots.
            _currentAuthenTicationDialog.ShowAlertBox(content, firstBtnText, firstAction, secondBtnText, secondAction, thirdBtnText, thirdAction);
        }

        /// <summary>
        /// Counts filled pairs regardless of their position. For example, first and third filled
        /// with the second action null gives 2, which is TWO. Zero pairs gives NONE, which keeps
        /// the current page.
        /// </summary>
        ShowType GetShowType(string firstStr , System.Action firstAction , string secondStr , System.Action secondAction , string thirdStr , System.Action thirdAction ) {
            int nCount = 0;
            if (firstAction != null && !string.IsNullOrEmpty(firstStr)) {
                nCount++;
            }
            if (secondAction != null && !string.IsNullOrEmpty(secondStr)) {
                nCount++;
            }
            if (thirdAction != null && !string.IsNullOrEmpty(thirdStr)) {
                nCount++;
            }

            if (nCount == 3) return ShowType.THREE;
            if (nCount == 2) return ShowType.TWO;
            if (nCount == 1) return ShowType.ONE;
            return ShowType.NONE;
        }
    }
}
