/*
 * Finds the error panel's tip text, retry button, that button's collider and its label by child
 * name in Awake, and drops the references on destroy.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

public class YkCommonErrorViewBehaviour : MonoBehaviour
{
	public Text TipsTxt;
	public Text RetryText;
	public MenuButton RetryMenuButton;
	public BoxCollider RetryMenuBoxCollider;

	#region UNITY ON

	void Awake ()
	{
		// The names must match the panel's children. retryButton holds both the MenuButton and the
		// BoxCollider, and retryText sits under it.
		TipsTxt = transform.Find ("reportText").GetComponent<Text> ();
		RetryMenuButton = transform.Find ("retryButton").GetComponent<MenuButton> ();
		RetryMenuBoxCollider = transform.Find ("retryButton").GetComponent<BoxCollider> ();
		RetryText = RetryMenuButton.transform.Find ("retryText").GetComponent<Text> ();
	}

	void OnDestroy ()
	{
		TipsTxt = null;
		RetryMenuButton = null;
		RetryMenuBoxCollider = null;
		RetryText = null;
	}
	#endregion UNITY ON
}
