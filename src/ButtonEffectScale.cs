/*
 * Scales Element's transform to a per-state vector. It tweens with DOScale over Duration seconds
 * when Duration is positive and assigns localScale at once otherwise. The overrides differ only in
 * which field they target, and Resert applies the same Disable scale as OnDisabled.
 */
using System;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class ButtonEffectScale : ButtonEffectBase
{
    /// <summary>
    /// All targets, Disable included, default to (1,1,1), so an unconfigured effect leaves the
    /// element at unit scale.
    /// </summary>
    public Vector3 Normal = Vector3.one;
    public Vector3 FocusNormal = Vector3.one;
    public Vector3 FocusSelect = Vector3.one;
    public Vector3 Select = Vector3.one;
    public Vector3 Disable = new Vector3(1, 1, 1);
    [SerializeField]
    public float Duration;
    private Transform _graphicElement;
    private Transform GraphicElement
    {
        get
        {
            if (_graphicElement == null)
            {
                _graphicElement = this.Element.transform;
            }
            return this._graphicElement;
        }
    }
   
    // Methods
    public override void OnNormal()
    {
        if (Duration > 0)
            GraphicElement.DOScale(Normal, Duration);
        else
            GraphicElement.localScale = Normal;
    }

    public override void OnFocusNormal()
    {
        if (Duration > 0)
            GraphicElement.DOScale(FocusNormal, Duration);
        else
            GraphicElement.localScale = FocusNormal;
    }

    public override void OnFocusSelect()
    {
        if (Duration > 0)
            GraphicElement.DOScale(FocusSelect, Duration);
        else
            GraphicElement.localScale = FocusSelect;
    }

    public override void OnSelect()
    {
        if (Duration > 0)
            GraphicElement.DOScale(Select, Duration);
        else
            GraphicElement.localScale = Select;
    }

    public override void OnDisabled()
    {
        if (Duration > 0)
            GraphicElement.DOScale(Disable, Duration);
        else
            GraphicElement.localScale = Disable;
    }

    /// <summary>
    /// Does the same work as OnDisabled, returning the element to the Disable scale.
    /// </summary>
    public void Resert()
    {
        if (Duration > 0)
            GraphicElement.DOScale(Disable, Duration);
        else
            GraphicElement.localScale = Disable;
    }

}
