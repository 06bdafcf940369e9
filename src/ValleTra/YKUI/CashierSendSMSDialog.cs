/*
 * Only holds inspector-assigned references for a cashier SMS dialog: its message text, three menu
 * buttons, and the resend button's collider, image, text and gradient.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using UIEffectTools_QY;

namespace ValleTra.YKUI{
    public class CashierSendSMSDialog : MonoBehaviour {

        public Text _contentText;

        public MenuButton _payFinishBtn;

        public MenuButton _resendSMSBtn;

        public MenuButton _cancelBtn;

        public BoxCollider _resendSMSBoxCollider;

        public Image _resendSMSBoxImage;

        public Text _resendSMSBoxText;

        public UIGradientAdvantance _gradient;

    }

}
