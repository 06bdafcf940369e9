/*
 * Each frame, keeps target active only while the screen is taller than it is wide. A square screen
 * counts as landscape.
 */
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
	public class ShowOnlyOnPortraitOrientation : MonoBehaviour
	{
		public GameObject target;

		void Update()
		{
			if(Screen.height > Screen.width)
			{
				// portrait orientation
				if(!target.activeSelf)
					target.SetActive(true);
			}
			else
			{
				if(target.activeSelf)
					target.SetActive(false);
			}
		}
	}
}
