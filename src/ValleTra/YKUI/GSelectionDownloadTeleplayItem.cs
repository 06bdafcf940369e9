/*
 * Caches the child objects of one episode cell in the teleplay download list, which are read by
 * position from the GameObjectData component on the same object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ValleTra.YKUI;

namespace ValleTra.YKUI
{
	public class GSelectionDownloadTeleplayItem : MonoBehaviour
	{
		[HideInInspector]
		public GameObject m_bg;
		[HideInInspector]
		public GameObject m_corner_bg;
		[HideInInspector]
		public GameObject m_corner_icon;
		[HideInInspector]
		public GameObject m_play_icon;
		[HideInInspector]
		public GameObject txt_corner;
		[HideInInspector]
		public Text txt_cornerText;
		[HideInInspector]
		public GameObject txt_number;
		[HideInInspector]
		public Text txt_numberText;
		[HideInInspector]
		public GameObject m_downloadstatus;

		public object context = null;

		/// <summary>
		/// Expects at least seven entries in GameObjectData, in the order background, corner
		/// background, corner icon, play icon, corner text, number text and download status. The
		/// two text fields take the Text components of entries 4 and 5.
		/// </summary>
		public void Awake()
		{
			GameObjectData variable = this.gameObject.GetComponent<GameObjectData>();
			m_bg = variable.GameObjects [0].gameObject;
			m_corner_bg = variable.GameObjects [1].gameObject;
			m_corner_icon = variable.GameObjects [2].gameObject;
			m_play_icon = variable.GameObjects [3].gameObject;
			txt_corner = variable.GameObjects [4].gameObject;
			txt_cornerText = txt_corner.GetComponent<Text> ();
			txt_number = variable.GameObjects [5].gameObject;
			txt_numberText = txt_number.GetComponent<Text> ();
			m_downloadstatus = variable.GameObjects [6].gameObject;
		}
	}
}
