/*
 * Sets the text of one section heading in the area-code list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
	public class TitleAreaView : MonoBehaviour
	{
		public Text tempText;

		public void RefreshTitleArea(string temp)
		{
			tempText.text = temp;
		}
	}
}
