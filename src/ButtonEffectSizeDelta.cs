/*
 * Sets Element's RectTransform sizeDelta to a per-state size with DOSizeDelta over Duration
 * seconds, 0.5 by default. The handlers differ only in their target field.
 */
using DG.Tweening;
using System;
using UnityEngine;
/// <summary>
/// Resizes Element's RectTransform per state; always animated through DOSizeDelta, with no instant
/// branch.
/// </summary>
[Serializable]
public class ButtonEffectSizeDelta : ButtonEffectBase
{
    private RectTransform _graphicElement;
    /// <summary>
    /// Every target defaults to (1,1), so states left unset shrink the rect to one unit on each
    /// axis.
    /// </summary>
    public Vector2 Normal = Vector2.one;
    public Vector2 FocusNormal = Vector2.one;
    public Vector2 FocusSelect = Vector2.one;
    public Vector2 Select = Vector2.one;
    public Vector2 Disable = Vector2.one;
    [SerializeField]
    public float Duration = 0.5f;
    private RectTransform GraphicElement
    {
        get
        {
            if (_graphicElement == null)
            {
                // The cast yields null when Element's transform is not a RectTransform.
                _graphicElement = Element.transform as RectTransform;
            }
            return _graphicElement;
        }
    }
    public override void OnNormal()
    {
        GraphicElement.DOSizeDelta(Normal,Duration);
    }

    public override void OnFocusNormal()
    {
        GraphicElement.DOSizeDelta(FocusNormal, Duration);
    }

    public override void OnFocusSelect()
    {
        GraphicElement.DOSizeDelta(FocusSelect, Duration);
    }

    public override void OnSelect()
    {
        GraphicElement.DOSizeDelta(Select, Duration);
    }

    public override void OnDisabled()
    {
        GraphicElement.DOSizeDelta(Disable, Duration);
    }
    /// <summary>
    /// Matches OnDisabled and animates back to the Disable size.
    /// </summary>
    public void Resert()
    {
        GraphicElement.DOSizeDelta(Disable, Duration);
    }
}
