/*
 * Reports whether barrage display is enabled locally and globally.
 */
using UnityEngine;

namespace ValleTra.VideoModule
{
	public interface IBarrageDataProvider
	{
		bool GetLocalBarrageEnabled();

		bool GetGlobalBarrageEnabled();
	}
}
