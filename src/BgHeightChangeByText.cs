/*
 * Keeps a background fitted to its Text. Whenever the Text dirties its layout, and once at Start,
 * the text's preferred height is measured at the Text's starting width and written back as the
 * Text's own height. The background's height then becomes _minHeight plus that height, while its
 * width stays at the starting width.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgHeightChangeByText : MonoBehaviour
{

    [SerializeField] private RectTransform _bgRectTransform;
    [SerializeField] private Text _content;
    [SerializeField] private float _minHeight;

    private Vector2 _oriHeight;
    private Vector2 _oriTextHeight;

    private Vector2 _contentSettingSize;
    // Use this for initialization
    void Start () {
        _content.RegisterDirtyLayoutCallback(UpdateLayout);

        _oriHeight = _bgRectTransform.sizeDelta;
        _oriTextHeight = _content.rectTransform.sizeDelta;

        _contentSettingSize.Set(_oriTextHeight.x, 0);
        UpdateLayout();
    }
	
    void UpdateLayout()
    {
        float contentHeight = GetLableHeight(_content);
        _bgRectTransform.sizeDelta = new Vector2(_oriHeight.x, _minHeight+contentHeight);
    }

    float GetLableHeight(Text text)
    {
        var generationSettings = text.GetGenerationSettings(_contentSettingSize);
        var scalingFactor = text.pixelsPerUnit;
        TextGenerator textGen = new TextGenerator();
        // Dividing by pixelsPerUnit turns generator pixels into the Text's own units. For example,
        // 60 pixels at 2 pixels per unit gives 30, and with _minHeight 40 the background becomes
        // 70 tall.
        float height = textGen.GetPreferredHeight(text.text, generationSettings) / scalingFactor;
        text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, height);
        return height;
    }

}
