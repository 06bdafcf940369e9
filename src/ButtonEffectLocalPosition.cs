/*
 * Moves Element's transform to a local position chosen for each button state. When Duration is
 * positive it tweens there with DOTween over Duration seconds; otherwise it sets the position at
 * once. The five overrides share that branch and differ only in the target field.
 */
using System;
using UnityEngine;
using DG.Tweening;


[Serializable]
public class ButtonEffectLocalPosition : ButtonEffectBase
{
    /// <summary>
    /// Every target defaults to Vector3.one, which is (1,1,1), not the origin, so a state left
    /// unset moves the element to (1,1,1).
    /// </summary>
    public Vector3 Normal = Vector3.one;
    public Vector3 FocusNormal = Vector3.one;
    public Vector3 FocusSelect = Vector3.one;
    public Vector3 Select = Vector3.one;
    public Vector3 Disable = Vector3.one;
    /// <summary>
    /// Zero or a negative value makes every state change instant.
    /// </summary>
    public float Duration = 0;

    private Transform _graphicElement;
    private Transform GraphicElement
    {
        get
        {
            if (_graphicElement == null)
            {
                _graphicElement = Element.transform;
            }
            return _graphicElement;
        }
    }
    
    public override void OnNormal()
    {
        // Each call starts a new DOLocalMove, and this method does not kill earlier tweens on the
        // same transform.
        if (Duration > 0)
            GraphicElement.DOLocalMove(Normal, Duration);
        else
            GraphicElement.localPosition = Normal;
    }

    public override void OnFocusNormal()
    {
        if (Duration > 0)
            GraphicElement.DOLocalMove(FocusNormal, Duration);
        else
            GraphicElement.localPosition = FocusNormal;
    }

    public override void OnFocusSelect()
    {
        if (Duration > 0)
            GraphicElement.DOLocalMove(FocusSelect, Duration);
        else
            GraphicElement.localPosition = FocusSelect;
    }

    public override void OnSelect()
    {
        if (Duration > 0)
            GraphicElement.DOLocalMove(Select, Duration);
        else
            GraphicElement.localPosition = Select;
    }

    public override void OnDisabled()
    {
        if (Duration > 0)
            GraphicElement.DOLocalMove(Disable, Duration);
        else
            GraphicElement.localPosition = Disable;
    }

}
