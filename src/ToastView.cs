/*
 * Holds Inspector-set references to the toast prefab's parts, which WorldPosTipManager reads to
 * style, size, fade and fill the toast.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEffectTools_QY;

public class ToastView : MonoBehaviour
{
    public GameObject _background;
    public ToastStyle _toastStyle;
    public Image _bachground;
    public UIGradientAdvantance _gradient;
    public RectTransform _backgroundRect;
    public CanvasGroup _backgroundCanvasGroup;
    public Text _toastText;
    public RectTransform _textRectTransform;
}
