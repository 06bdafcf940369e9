/*
 * Sizes a background to its Text within fixed bounds. On each dirty layout of the Text, and once
 * at Start, the text's preferred height at its starting width is clamped between _minHeight and
 * _maxHeight. The background height becomes that value plus _edge, and the background keeps its
 * starting width. The Text's own rect is not resized.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeightFixedByOverFlowText : MonoBehaviour
{

    [SerializeField] private RectTransform _bgRectTransform;
    [SerializeField] private Text _content;

    [SerializeField] private float _minHeight = 50;
    [SerializeField] private float _maxHeight = 100;

    [SerializeField] private float _edge = 20;

    private Vector2 _oriHeight;
    private Vector2 _oriTextHeight;

    private Vector2 _contentSettingSize;
    
    //是否调整内部text的位置
    public bool AdjustTextRectTransform = false;

    private string _tempContent = string.Empty;
    // Use this for initialization
    void Start()
    {
		_content.RegisterDirtyLayoutCallback(UpdateLayout);

        _oriHeight = _bgRectTransform.sizeDelta;
        _oriTextHeight = _content.rectTransform.sizeDelta;

        _contentSettingSize.Set(_oriTextHeight.x, 0);
        UpdateLayout();
    }

    public void UpdateLayout()
    {
        // Unchanged text is skipped. Because the remembered text starts empty, an empty text at
        // Start also leaves the background untouched.
        if (string.Equals(_content.text,_tempContent))
        {
            return;
        }
        _tempContent = _content.text;
        var contentHeight = GetLableHeight(_content);
        if (contentHeight<_minHeight)
        {
            contentHeight = _minHeight;       
        }else if (contentHeight > _maxHeight)
        {
            contentHeight = _maxHeight;
        }
        // With the defaults, a 130-unit text clamps to 100, so the background is 120 tall; a
        // 10-unit text gives 70.
        _bgRectTransform.sizeDelta = new Vector2(_oriHeight.x, contentHeight + _edge);
    }

    private float GetLableHeight(Text text)
    {
        var generationSettings = text.GetGenerationSettings(_contentSettingSize);
        var scalingFactor = text.pixelsPerUnit;
        TextGenerator textGen = new TextGenerator();
        float height = textGen.GetPreferredHeight(text.text, generationSettings) / scalingFactor;
        return height;
    }
}
