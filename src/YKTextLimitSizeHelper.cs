/*
 * Makes a UI Text's rect as wide as its text needs, capped at _limitWidth, and recomputes this
 * each time the Text's layout is dirtied and on enable; the height is never changed. Awake finds
 * the Text, captures its generation settings and pixels-per-unit once, and hooks the layout
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class YKTextLimitSizeHelper : MonoBehaviour
{
	private TextGenerationSettings textSettings;
	private TextGenerator textGener;
	private float unitPixed;

	[SerializeField]
	private Text _targetText;
	[SerializeField]
	private float _limitWidth;
	[SerializeField]
	private float _limitHeight;
	
    void Awake()
	{
		textGener = new TextGenerator();
		if (_targetText == null)
		{
			_targetText = GetComponent<Text>();
		}
		if (_targetText == null)
		{
			Debug.LogError("need Text in this component");
			return;
		}
		// Settings are captured once, so later font or style changes on the Text do not reach the
		// measurement.
		textSettings = _targetText.GetGenerationSettings(Vector2.zero);
		unitPixed = _targetText.pixelsPerUnit;


		_targetText.RegisterDirtyLayoutCallback(LayoutCallback);
	
	}

	private void LayoutCallback()
	{
		// Preferred width in pixels divided by pixelsPerUnit. Example: 300 px at 1.5 gives 200;
		// with _limitWidth 150 the width becomes 150, and with 250 it stays 200.
		var sizeDeltaWidthWithPixed = textGener.GetPreferredWidth(_targetText.text, textSettings) / unitPixed;

		if (sizeDeltaWidthWithPixed <= _limitWidth)
		{
			_targetText.rectTransform.sizeDelta = new Vector2(sizeDeltaWidthWithPixed,_targetText.rectTransform.sizeDelta.y);
		}
		else
		{
			_targetText.rectTransform.sizeDelta = new Vector2(_limitWidth, _targetText.rectTransform.sizeDelta.y);
		}
	}

	void OnEnable()
	{
		// Sizes the rect when the component is enabled, before any layout change happens.
		LayoutCallback();
	}
}
