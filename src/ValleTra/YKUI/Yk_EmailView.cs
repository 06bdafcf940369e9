/*
 * Holds the inspector-assigned UI references for the email verification page, grouped by header
 * into the error tip, email label, code input, get-code button with its countdown, and confirm
 * button. Yk_EmailCtrl reads and drives all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class Yk_EmailView : MonoBehaviour
    {
        public Text mErrorTips;

        [Header("## 邮箱 ##")]
        public Text mEmailText;

        [Header("## 验证码 ##")]
        public MenuButton mEmailVerificationBgInput;
        public InputFieldThreeD mEmailVerification;
        public MenuButton mEmailVerificationDeleteIcon;
        public BoxCollider mEmailBoxCollider;

        [Header("## 获取验证码 ##")]
        public MenuButton mEmailVerificationBtnBg;
        /// <summary>
        /// Enabled together with the code button's look by Yk_EmailCtrl.
        /// </summary>
        public BoxCollider mEmailVerificationEnable;
        public Image mEmailVerificationImage;
        public UIEffectTools_QY.UIGradientAdvantance mEmailVerificationUI;
        public Text mEmailVerificationBtnText;
        public CommonCountdown mCommonCountdown;

        [Header("## 确定 ##")]
        public YKButton mEmailBindInBtnBg; 
        /// <summary>
        /// Its enabled flag tells Yk_EmailCtrl whether Enter may submit the code.
        /// </summary>
        public BoxCollider mEmailBindInEnable;
        public Image mEmailBindInImage;
        public UIEffectTools_QY.UIGradientAdvantance mEmailInUI;  
        public Text mEmailBindInBtnText;
    }
}
