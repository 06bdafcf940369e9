/*
 * One call telling an item whether it is centered.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI.Module
{
	public interface INinthInterface
	{
		void SetCenter(bool isCenter);
	}
}
