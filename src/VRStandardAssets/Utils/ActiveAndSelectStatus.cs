/*
 * Two status enums for interactive items; SelectStatus numbers run None 0, Enter 1, TickerStart 2,
 * Selected 3, Leaving 4, not in listed order.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;

namespace VRStandardAssets.Utils
{
	public enum ActiveStatus
	{
		None,
		Enter,
		Active,
		Animate
	}

	public enum SelectStatus
	{
		None,
		Enter,
		Leaving = 4,
		TickerStart = 2,
		Selected = 3
	}
}
