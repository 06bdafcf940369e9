/*
 * Swings the colour of the Graphic on this object back and forth between colorA and colorB.
 */
using UnityEngine;
using UnityEngine.UI;

namespace frame8.ScrollRectItemsAdapter.Util
{
	public class SimpleImageColorBouncer : MonoBehaviour
	{
		public Color colorA, colorB;

		[Range(.001f, 10f)]
		[SerializeField]
		float _PeriodInSeconds = .3f;

		Graphic _Graphic;

		void Start()
		{
			_Graphic = GetComponent<Graphic>();
		}

		void Update()
		{
			// The sine is mapped from -1..1 to 0..1, so one full A-to-B-to-A cycle lasts 2π ×
			// _PeriodInSeconds, about 1.9 s at the default 0.3.
			_Graphic.color = Color.Lerp(colorA, colorB, (Mathf.Sin(Time.time / _PeriodInSeconds) + 1f) / 2f);
		}
	}
}
