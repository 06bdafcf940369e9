/*
 * Recolours Element's Graphic for each button state while keeping the graphic's current alpha, so
 * only RGB changes. Each handler first copies the live alpha into the state's colour field. It
 * then tweens to that colour with DOColor over Duration seconds, or assigns it at once when
 * Duration is not positive. If Element has no Graphic, every handler does nothing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

[Serializable]
public class ButtonEffectRGB:ButtonEffectBase
{
    public Color Normal = Color.white;

    public Color FocusNormal = Color.white;

    public Color FocusSelect = Color.white;

    public Color Select = Color.white;

    public Color Disable = Color.white;

    public float Duration = 0;

    private Graphic _graphicElement;
    private Graphic GraphicElement
    {
        get
        {
            if (_graphicElement == null)
            {
                _graphicElement = Element.GetComponent<Graphic>();
            }
            return _graphicElement;
        }
    }

    /// <summary>
    /// Falls back to 1 when no Graphic exists, but the handlers only read it after their own
    /// Graphic check.
    /// </summary>
    private float GraphicAlpha
    {
        get
        {
            if(GraphicElement != null)
                 return GraphicElement.color.a;
            return 1;
        }
    }

    public override void OnNormal()
    {
        // Unity's bool check fails for a missing or destroyed Graphic, and the state change is
        // then skipped.
        if (GraphicElement)
        {
            // This overwrites the public field's alpha. Example: Normal (1,0,0,1) on a graphic at
            // alpha 0.5 becomes (1,0,0,0.5), so an applied fade is kept.
            Normal.a = GraphicAlpha;
            if (Duration > 0)
                GraphicElement.DOColor(Normal, Duration);
            else
                GraphicElement.color = Normal;
        }
    }

    public override void OnFocusNormal()
    {
        if (GraphicElement)
        {
            FocusNormal.a = GraphicAlpha;
            if (Duration > 0)
                GraphicElement.DOColor(FocusNormal, Duration);
            else
                GraphicElement.color = FocusNormal;
        }
    }

    public override void OnFocusSelect()
    {
        if (GraphicElement)
        {
            FocusSelect.a = GraphicAlpha;
            if (Duration > 0)
                GraphicElement.DOColor(FocusSelect, Duration);
            else
                GraphicElement.color = FocusSelect;
        }
    }

    public override void OnSelect()
    {
        if (GraphicElement)
        {
            Select.a = GraphicAlpha;
            if (Duration > 0)
                GraphicElement.DOColor(Select, Duration);
            else
                GraphicElement.color = Select;
        }
    }

    public override void OnDisabled()
    {
        if(GraphicElement)
        {
            Disable.a = GraphicAlpha;
            if (Duration > 0)
                GraphicElement.DOColor(Disable, Duration);
            else
                GraphicElement.color = Disable;
        }
    }
}
