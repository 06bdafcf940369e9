/*
 * Holds the Inspector-assigned references for the phone-binding form, grouped by header: the error
 * tip, area-code button, phone input, code input, send-code button with its countdown, and bind
 * button. It contains no logic; `YK_BindingPhoneCtrl` reads and switches these references.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.GALDELOR
{
    public class YK_BindingPhoneView : MonoBehaviour
    {
        public Text mErrorTips;
        [Header("## 区号 ##")]
        public MenuButton telephoneAreaBtnBg;
        public Text telephoneNumberTelephoneAreaBtnText;
        [Header("## 手机号 ##")]
        public MenuButton telephoneNumberTelephoneBgInput;
        public InputFieldThreeD telephoneInput;
        public MenuButton telephoneDeleteIcon;

        [Header("## 验证码 ##")]
        public MenuButton telephoneVerificationBgInput;
        public InputFieldThreeD telephoneVerification;
        public MenuButton telephoneVerificationDeleteIcon;
        /// <summary>
        /// Its enabled flag decides whether Enter in the phone field moves focus to the code field.
        /// </summary>
        public BoxCollider telephoneBoxCollider;

        [Header("## 获取验证码 ##")]
        public MenuButton telephoneVerificationBtnBg;
        public Image telephoneVerificationImage;
        public BoxCollider telephoneVerificationBoxCollider;
        public UIEffectTools_QY.UIGradientAdvantance telephoneVerificationUI;
        public Text telephoneNumberVerificationBtnText;

        /// <summary>
        /// The resend countdown. Its save name keys the shared start time, and it reports back to
        /// the controller.
        /// </summary>
        public CommonCountdown mCommonCountdown;

        [Header("## 绑定 ##")]
        public YKButton telephoneBindInBtnBg;
        /// <summary>
        /// Its enabled flag decides whether Enter in the code field starts binding.
        /// </summary>
        public BoxCollider telephoneBindInEnable;
        public Image telephoneBindInImage;
        public UIEffectTools_QY.UIGradientAdvantance mTelephoneInUI;
        public Text telephoneBindInBtnText;
    }
}
