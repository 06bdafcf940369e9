/*
 * Holds the gift popup's two text fields and fills them from two rich-text templates.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YKGetSportVipPopBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The {0} slot receives the type name here and the month count in DATE_TITLE. The color
        /// tags colour the label and the value separately.
        /// </summary>
        public const string TYPE_TITLE = "<color=#ffffff66>获赠会员类型：</color><color=#B1F299FF> {0}</color>";

        public const string DATE_TITLE = "<color=#ffffff66>获赠会员时长：</color><color=#B1F299FF> {0}个月</color>";

        public MenuButton _okButton;

        public Text _typeText;

        public Text _dateText;

        public void SetVipTypeAndValidTime(string type, int months)
        {
            _typeText.text = string.Format(TYPE_TITLE, type);
            _dateText.text = string.Format(DATE_TITLE, months);
        }
    }
}
