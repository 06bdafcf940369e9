/*
 * Swaps the gradient on Element's UIGradientAdvantance component to match the button state. The
 * disabled state uses disgradient and every other state uses gradient. Each handler switches the
 * component off, assigns the gradient, then switches it back on, so the assignment happens between
 * the component's disable and enable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UIEffectTools_QY;


public class ButtonEffectGradienColor : ButtonEffectBase
{
    [Header("有效取值")]
    public Gradient gradient;
    [Header("无效取值")]
    public Gradient disgradient;
    private UIGradientAdvantance _graphicElement;
    /// <summary>
    /// Looks up the component on first access and caches it. Unity's bool check also treats a
    /// destroyed component as missing, so the lookup runs again after destruction.
    /// </summary>
    private UIGradientAdvantance GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.GetComponent<UIGradientAdvantance>();
            }
            return _graphicElement;
        }
    }
    /// <summary>
    /// This is the only handler that uses disgradient.
    /// </summary>
    public override void OnDisabled()
    {     
        GraphicElement.enabled = false;
        GraphicElement._gradient = disgradient;
        GraphicElement.enabled = true;
    }

    public override void OnFocusNormal()
    {        
        GraphicElement.enabled = false;
        GraphicElement._gradient = gradient;
        GraphicElement.enabled = true;
    }

    public override void OnFocusSelect()
    {     
        GraphicElement.enabled = false;
        GraphicElement._gradient = gradient;
        GraphicElement.enabled = true;
    }

    public override void OnNormal()
    {      
        GraphicElement.enabled = false;
        GraphicElement._gradient = gradient;
        GraphicElement.enabled = true;
    }

    public override void OnSelect()
    {        
        GraphicElement.enabled = false;
        GraphicElement._gradient = gradient;
        GraphicElement.enabled = true;
    }
}
