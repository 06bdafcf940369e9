/*
 * Recolours alert-box buttons by style. The first SetStyle maps the style enum to one of three
 * pairs of gradient and text colour. The two-argument SetStyle then writes the gradient to every
 * listed gradient component and the colour to every listed text. A style value without a case
 * leaves everything unchanged.
 */
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;



public class AuthenticationAlertButtons : MonoBehaviour {
    public Gradient Normal;
    public Gradient Green;
    public Gradient Gold;
    public UIEffectTools_QY.UIGradientAdvantance[] Gradients;
    public Color TextNormalColor;
    public Color TextGreenColor;
    public Color TextGoldColor;
    public Text[] texts;

    public void SetStyle(AuthDialogBoxStyleEnum style) {
        switch (style) {
            case AuthDialogBoxStyleEnum.Normal:
                SetStyle(Normal, TextNormalColor); break;
            case AuthDialogBoxStyleEnum.Green:
                SetStyle(Green, TextGreenColor); break;
            case AuthDialogBoxStyleEnum.Gold:
                SetStyle(Gold, TextGoldColor); break;
        }
    }

    public void SetStyle(Gradient gradient, Color text) {
        for (int i = 0; i < Gradients.Length; i++) {
            Gradients[i].GradientColor = gradient;
        }
        for (int i = 0; i < texts.Length; i++) {
            texts[i].color = text;
        }
    }
}
