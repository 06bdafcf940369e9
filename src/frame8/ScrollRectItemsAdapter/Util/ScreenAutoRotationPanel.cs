/*
 * On wake, turns off upside-down rotation and lets allowPortrait decide portrait auto-rotation.
 * Without it, the screen locks to LandscapeLeft and this panel deactivates itself.
 */
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
	public class ScreenAutoRotationPanel : MonoBehaviour
	{
		public bool allowPortrait;
		void Awake()
		{
			Screen.autorotateToPortraitUpsideDown = false;

			Screen.autorotateToPortrait = allowPortrait;
			if(allowPortrait)
				Screen.orientation = ScreenOrientation.AutoRotation;
			else
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				gameObject.SetActive(false);
			}
		}
	}
}
