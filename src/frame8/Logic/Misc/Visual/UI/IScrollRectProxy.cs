/*
 * Scroll view contract: content size, a normalized position to read and set, and an event carrying
 * a float when the scroll position changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI
{
	public interface IScrollRectProxy
	{
		float GetContentSize();

		event Action<float> ScrollPositionChanged;

		float GetNormalizedPosition();

		void SetNormalizedPosition(float normalizedPosition);
	}
}
