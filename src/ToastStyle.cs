/*
 * Applies one of three toast looks by giving the background gradient effect and the text the
 * Inspector-set gradient and color for that style; WorldPosTipManager calls SetStyle when a toast
 * opens.
 */
using ValleTra;
using UnityEngine;

public class ToastStyle : MonoBehaviour
{
    public Gradient Normal;
    public Gradient Green;
    public Gradient Gold;

    public Color TextNormalColor;
    public Color TextGreenColor;
    public Color TextGoldColor;

    /// <summary>
    /// Style values other than the three handled here leave both the gradient and the text color as
    /// they were.
    /// </summary>
    public void SetStyle(ToastStyleEnum style, UnityEngine.UI.Image bg, UIEffectTools_QY.UIGradientAdvantance gradient, UnityEngine.UI.Text text)
    {
        if (style == ToastStyleEnum.Normal)
        {
            gradient.GradientColor = Normal;
            text.color = TextNormalColor;
        }
        else if (style == ToastStyleEnum.Green)
        {
            gradient.GradientColor = Green;
            text.color = TextGreenColor;
        }
        else if (style == ToastStyleEnum.Gold)
        {
            gradient.GradientColor = Gold;
            text.color = TextGoldColor;
        }
    }
}
