/*
 * Puts a fixed guide message into the assigned Text component on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectFilmGuideBehaviour : MonoBehaviour
{
	[SerializeField]
	private Text _guideText;

	private void Awake()
	{
		this._guideText.text = "上滑触摸板    翻页看更多";
	}
}
