/*
 * On every dirty layout of the Text, and once at Start, measures the text's wrapped height at the
 * Text's starting width and applies it to the Text's own height. The background's height, not its
 * width, is then set to _minWidth plus that height, and the background keeps its starting width.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgWidthChangeByText : MonoBehaviour
{

    [SerializeField] private RectTransform _bgRectTransform;
    [SerializeField] private Text _content;
    [SerializeField] private float _minWidth;

    private Vector2 _oriHeight;
    private Vector2 _oriTextHeight;

    private Vector2 _contentSettingSize;

    // Use this for initialization
    void Start()
    {
        _content.RegisterDirtyLayoutCallback(UpdateLayout);

        _oriHeight = _bgRectTransform.sizeDelta;
        _oriTextHeight = _content.rectTransform.sizeDelta;

        _contentSettingSize.Set(_oriTextHeight.x, 0);
        UpdateLayout();
    }

    void UpdateLayout()
    {
        float contentHeight = GetLableHeight(_content);
        // Only the y component changes here, so _minWidth works as padding added to the text
        // height. For example, _minWidth 20 and a 50-unit text give a background 70 units tall.
        _bgRectTransform.sizeDelta = new Vector2(_oriHeight.x, _minWidth + contentHeight);
    }

    float GetLableHeight(Text text)
    {
        var generationSettings = text.GetGenerationSettings(_contentSettingSize);
        var scalingFactor = text.pixelsPerUnit;
        TextGenerator textGen = new TextGenerator();
        float height = textGen.GetPreferredHeight(text.text, generationSettings) / scalingFactor;
        text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, height);
        return height;
    }
}
