/*
 * Contract for a tweened value: apply a float percentage, report duration, time-scale use and
 * whether the target is valid.
 */
using UnityEngine;

namespace UnityEngine.UI.CoroutineTweenExt
{
	internal interface ITweenValue
	{
		void TweenValue(float floatPercentage);

		bool ignoreTimeScale { get; }

		float duration { get; }

		bool ValidTarget();
	}
}
