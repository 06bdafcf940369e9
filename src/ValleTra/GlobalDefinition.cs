/*
 * Shared types: an int timestamp wrapper, a slider progress callback and the kinds of content
 * column.
 */
using System.Runtime.CompilerServices;
using LitJson;
using UnityEngine;

namespace ValleTra
{
	public struct qv_system_time
	{
		public int timestamp;
	}

	public delegate void sliderDelegate(YK_SliderBar sliderBar, float progress);

	public enum va_column_type
	{
		va_column_type_video,
		va_column_type_game,
		va_column_type_horizontal,
		va_column_type_yk,
		/// <summary>
		/// Its value, 4, equals the number of column kinds listed above it.
		/// </summary>
		va_column_type_count
	}
}
