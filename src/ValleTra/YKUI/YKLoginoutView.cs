/*
 * Holds the logout pop-up's avatar image and its cancel and confirm buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
	public class YKLoginoutView : MonoBehaviour
    {
		public Image mHeadIcon;
		public YKButton mCancelButton;
		public YKButton mConfirmButton;
	}
}
