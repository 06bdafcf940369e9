/*
 * Maps the Normal, Selected and Focused states of tabs, list items, buttons, icons and text to
 * fixed colors. Each helper starts from white, parses a hex string with
 * ColorUtility.TryParseHtmlString, and then overrides alpha where the hex has only six digits. A
 * status a helper does not handle either leaves the target as it was or returns white. Some
 * setters also switch a UIGradientAdvantance component on the background so that the gradient
 * stays on only in the Focused state.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEffectTools_QY;

namespace ValleTra
{
    public static class YKCommonUISetting
    {
        /// <summary>
        /// Shared by every helper here, but each helper handles the three values in its own way,
        /// and some skip one of them.
        /// </summary>
        public enum Status
        {
            Normal,
            Selected,
            Focused
        }

        /// <summary>
        /// Only the background depends on status: it is transparent white in Normal and
        /// half-transparent white in Focused, while Selected leaves it as it was. The icon and text
        /// get the same colors in every state.
        /// </summary>
        public static void SetLikeIconColor( Status status,Text text,Image icon, Image bg)
        {
            if(text == null || icon == null)
            {
                return;
            }
            Color color = Color.white;
            if(status == Status.Normal)
            {
                color.a = 0f;
                bg.color = color;
            }else
            {
                if(status == Status.Focused)
                {
                    color.a = 0.5f;
                    bg.color = color;
                }
            }
            // Parsing overwrites the whole color, including the alpha set above, so the icon and
            // text come out opaque.
            ColorUtility.TryParseHtmlString("#ef576c", out color);
            icon.color = color;
            ColorUtility.TryParseHtmlString("#757382", out color);
            text.color = color;
        }
        /// <summary>
        /// Only Normal and Selected change anything; Focused keeps whatever colors the text and
        /// background already have.
        /// </summary>
        public static void SetTabColor(Status status, Text text, Image bg)
        {
            if (text == null || bg == null)
            {
                return;
            }
            Color color = Color.white;
            if (status == Status.Normal)
            {
                ColorUtility.TryParseHtmlString("#b1b1c3", out color);
                // The alpha is set after parsing because a six-digit hex always parses as fully
                // opaque.
                color.a = 0.7f;
                // B1B1C3 70% 不透明
                text.color = color;
                // 2B2938 60% 不透明
                ColorUtility.TryParseHtmlString("#2b2938", out color);
                color.a = 0.6f;
                bg.color = color;
            }
            else
            {
                if (status == Status.Selected)
                {
                    ColorUtility.TryParseHtmlString("#1b9eff", out color);
                    color.a = 0.7f;
                    // 1B9EFF 70% 不透明
                    text.color = color;
                    // 2B2938 80% 不透明
                    ColorUtility.TryParseHtmlString("#2b2938", out color);
                    color.a = 0.8f;
                    bg.color = color;
                }
            }
        }

        /// <summary>
        /// Normal gives grey at 0.4 alpha, Focused gives white at 0.4, and Selected gives opaque
        /// blue.
        /// </summary>
        public static Color GetTextTimeColor(Status status)
        {
            Color color = Color.white;
            if (status == Status.Normal)
            {
                ColorUtility.TryParseHtmlString("#B1B1C3", out color);
                color.a = 0.4f;
            }
            else
            {
                if (status == Status.Focused)
                {
                    ColorUtility.TryParseHtmlString("#ffffff", out color);
                    color.a = 0.4f;
                }
                else
                {
                    if (status == Status.Selected)
                    {
                        ColorUtility.TryParseHtmlString("#1b9eff", out color);
                        color.a = 1f;
                    }
                }
            }
            return color;
        }

        /// <summary>
        /// The gradient is enabled up front and switched off again in Normal and in the final
        /// branch, so it stays on only in Focused, where the graphic is tinted plain white.
        /// </summary>
        public static void SetZongyiDetailItemBgColor(Status status, MaskableGraphic mg)
        {
            if(mg == null)
            {
                return;
            }
            Color color = Color.white;
            var gradent = mg.GetComponent<UIGradientAdvantance>();
            if(gradent != null)
            {
                gradent.enabled = true;
            }
            if(status == Status.Normal)
            {
                // An eight-digit hex carries its own alpha, so no alpha override follows.
                ColorUtility.TryParseHtmlString("#2F2D3BFA", out color);
                if(gradent != null)
                {
                    gradent.enabled = false;
                }
                mg.color = color;
                
            }else if(status == Status.Focused)
            {
                mg.color = Color.white;
            }else
            {
                if (gradent != null)
                {
                    gradent.enabled = false;
                }
                ColorUtility.TryParseHtmlString("#1e1d21", out color);
                color.a = 0.9f;
                mg.color = color;
            }
        }

        /// <summary>
        /// Normal gives white at 0.6 alpha, Selected opaque blue, and Focused opaque white.
        /// </summary>
        public static Color GetTextDetailPageZongyiColor(Status status)
        {
            Color color = Color.white;
            if (status == Status.Normal)
            {
                ColorUtility.TryParseHtmlString("#ffffff", out color);
                // 此状态正常属性的L1字 # ffffff 800000
                color.a = 0.6f;
            }
            else
            {
                if(status == Status.Selected)
                {
                    ColorUtility.TryParseHtmlString("#1b9eff", out color);
                    color.a = 1f;
                }
                else
                {
                    if(status == Status.Focused)
                    {
                        ColorUtility.TryParseHtmlString("#ffffff", out color);
                        color.a = 1f;
                    }
                }
            }
            return color;
        }

        /// <summary>
        /// The button flag picks between a background palette and a text palette; the last else
        /// covers Selected.
        /// </summary>
        public static Color GetConsoleDefinitionColor(Status status, bool button = false)
        {
            Color color = Color.white;
            if (status == Status.Normal)
            {
                if (!button)
                {
                    ColorUtility.TryParseHtmlString("#ffffff", out color);
                    color.a = 0.7f;
                }
                else
                {
                    ColorUtility.TryParseHtmlString("#282633", out color);
                    color.a = 0.7f;
                }
            }
            else
            {
                if (status == Status.Focused)
                {
                    if (!button)
                    {
                        ColorUtility.TryParseHtmlString("#ffffff", out color);
                        color.a = 1f;
                    }
                    else
                    {
                        // 此状态下个底色是白色60%
                        color= Color.white;
                        color.a = 0.6f;
                    }
                }
                else
                {
                    if (!button)
                    {
                        ColorUtility.TryParseHtmlString("#386ae8", out color);
                        color.a = 0.9f;
                    }
                    else
                    {
                        ColorUtility.TryParseHtmlString("#1e1d21", out color);
                        color.a = 0.9f;
                    }
                }
            }
            return color;
        }

        /// <summary>
        /// Same gradient rule as SetZongyiDetailItemBgColor: enabled first, then switched off in
        /// Normal and Selected. Its Normal background and Selected text colors differ from those
        /// returned by GetConsoleDefinitionColor.
        /// </summary>
        public static void SetConsoleDefinitionColor(Text text, Image bg, Status status)
        {
            if(text == null || bg == null)
            {
                return;
            }
            Color color = Color.white;
            var gradient = bg.GetComponent<UIGradientAdvantance>();
            if(gradient != null)
            {
                gradient.enabled = true;
            }
            if (status == Status.Normal)
            {
                ColorUtility.TryParseHtmlString("#ffffff", out color);
                color.a = 0.7f;
                text.color = color;
                ColorUtility.TryParseHtmlString("#2F2D3BFA", out color);
                bg.color = color;
                if (gradient != null)
                {
                    gradient.enabled = false;
                }
            }
            else
            {
                if (status == Status.Focused)
                {
                    ColorUtility.TryParseHtmlString("#ffffff", out color);
                    color.a = 1f;
                    text.color = color;
                    // 此状态下个底色是白色60%
                    color = Color.white;
                    color.a = 0.6f;
                    bg.color = color;
                }
                else
                {
                    if (status == Status.Selected)
                    {
                        ColorUtility.TryParseHtmlString("#1B9EFFFF", out color);
                        text.color = color;
                        ColorUtility.TryParseHtmlString("#1e1d21", out color);
                        color.a = 0.9f;
                        bg.color = color;
                        if (gradient != null)
                        {
                            gradient.enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both the background image and its gradient start disabled and are re-enabled per status:
        /// the image in Focused and Selected, the gradient only in Focused. c starts as the image's
        /// current color, so Normal keeps that color on a hidden image.
        /// </summary>
        public static void SetConsoleDefinitionColorForNew(YKUI.YKStreamItem item,Status status)
        {
            var imgBg = item.GetComponent<Image>();
            var gradient = item.GetComponent<UIGradientAdvantance>();
            imgBg.enabled = false;
            gradient.enabled = false;
            Color c = imgBg.color;
            Color cText = Color.white;
            // When the corner badge is active, the text color is never written, and any status
            // other than Normal or Focused gets the Selected background.
            if (!item.VipConner.activeSelf)
            {
                if (status == Status.Normal)
                {
                    // Alpha 0x99 is 0.6, so Normal text is white at 60%.
                    ColorUtility.TryParseHtmlString("#FFFFFF99", out cText);
                }
                else
                {
                    if (status == Status.Focused)
                    {
                        ColorUtility.TryParseHtmlString("#FFFFFFFF", out cText);
                        ColorUtility.TryParseHtmlString("#FFFFFFCC", out c);
                        imgBg.enabled = true;
                        gradient.enabled = true;
                    }
                    else
                    {
                        if (status == Status.Selected)
                        {
                            ColorUtility.TryParseHtmlString("#1B9EFFFF", out cText);
                            ColorUtility.TryParseHtmlString("#1E1D21FF", out c);
                            imgBg.enabled = true;
                        }
                    }
                }
                item.m_btnText.color = cText;
            }
            else
            {
                if (status == Status.Normal)
                {
                }
                else
                {
                    if (status == Status.Focused)
                    {
                        ColorUtility.TryParseHtmlString("#FFFFFFCC", out c);
                        imgBg.enabled = true;
                        gradient.enabled = true;
                    }
                    else
                    {
                        ColorUtility.TryParseHtmlString("#1E1D21FF", out c);
                        imgBg.enabled = true;
                    }
                }
            }
            // Reached on every path; the badge's Normal branch leaves c unchanged.
            imgBg.color = c;
        }

        /// <summary>
        /// Selected keeps the white base and gives it 0.6 alpha.
        /// </summary>
        public static Color GetKeyboardBgColor(Status status)
        {
            Color color = Color.white;
            if (status == Status.Normal)
            {
                ColorUtility.TryParseHtmlString("#403e4f", out color);
                // 此状态下为403e4f 60%不透明
                color.a = 0.6f;
            }
            else
            {
                if(status == Status.Selected)
                {
                    color.a = 0.6f;
                }
                else
                {
                    if(status == Status.Focused)
                    {
                        ColorUtility.TryParseHtmlString("#b1b1c3", out color);
                        color.a = 0.5f;
                    }
                }
            }
            return color;
        }

        /// <summary>
        /// buyButton picks the hue; Normal is opaque, Focused is the same hue at 0.7, and Selected
        /// returns opaque white.
        /// </summary>
        public static Color GetPurchaseButtonColor(bool buyButton, Status status)
        {
            Color color = Color.white;
            if (buyButton)
            {
                if (status == Status.Normal)
                {
                    ColorUtility.TryParseHtmlString("#ffa834", out color);
                }
                else
                {
                    if (status == Status.Focused)
                    {
                        ColorUtility.TryParseHtmlString("#ffa834", out color);
                        color.a = 0.7f;
                    }
                }
            }
            else
            {
                if (status == Status.Normal)
                {
                    ColorUtility.TryParseHtmlString("#c39454", out color);
                }
                else
                {
                    if (status == Status.Focused)
                    {
                        ColorUtility.TryParseHtmlString("#c39454", out color);
                        color.a = 0.7f;
                    }
                }
            }
            return color;
        }

        /// <summary>
        /// A liked item gets the same color SetLikeIconColor puts on the icon; otherwise the result
        /// is plain white.
        /// </summary>
        public static Color GetLikeIconColor(bool like)
        {
            Color color = Color.white;
            if (like)
            {
                ColorUtility.TryParseHtmlString("#ef576c", out color);
            }
            else
            {

            }
            return color;
        }
    }
}
