/*
 * Loading-indicator placement and a move direction; MoveDir's zero value, and so its default, is
 * MoveDir_Left, not MoveDir_None.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public enum LoadingType
	{
		None,
		Top,
		Bottom,
		Both
	}

	public enum MoveDir
	{
		MoveDir_Left,
		MoveDir_None,
		MoveDir_Right
	}
}
