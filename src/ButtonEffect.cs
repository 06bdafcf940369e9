/*
 * Drives per-state visuals for a button: ButtonEffect gathers every ButtonEffectBase component
 * found on its Elements and passes each of five states (normal, focus-normal, focus-select,
 * select, disabled) to all of them. Each ButtonEffectBase subclass maps those states to one
 * property of a target object, such as its active flag, anchored position, animator speed,
 * material texture, sprite, box collider center or size, or UI colour. The target defaults to the
 * component's own GameObject and can be redirected with SetGameObject. Most subclasses look up and
 * cache the component they need from that target on first use. Init must run before any state
 * call, because the state methods only walk the list Init fills.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class ButtonEffect : MonoBehaviour
{
    /// <summary>
    /// Objects whose ButtonEffectBase components Init collects; every entry must be assigned before
    /// Init runs, and an element with no effects adds nothing.
    /// </summary>
    public GameObject[] Elements;

    /// <summary>
    /// Flat list in Elements order, then component order within each element; every state method
    /// calls the effects in this order.
    /// </summary>
    private List<ButtonEffectBase> _buttonEffects = new List<ButtonEffectBase>();

    /// <summary>
    /// Appends rather than replaces, so a second call adds every effect again and each state then
    /// runs it twice. Until this runs the list is empty and the state methods do nothing.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            _buttonEffects.AddRange(Elements[i].GetComponents<ButtonEffectBase>());
        }
    }

    /// <summary>
    /// Each state method forwards to the matching Show method on every collected effect; OnSelect
    /// maps to ShowOnSelect and OnDisabled to ShowDisable.
    /// </summary>
    public void OnNormal()
    {
        for (int i = 0; i < _buttonEffects.Count; i++)
        {
            _buttonEffects[i].ShowNormal();
        }
    }

    public void OnFocusNormal()
    {
        for (int i = 0; i < _buttonEffects.Count; i++)
        {
            _buttonEffects[i].ShowFocusNormal();
        }
    }

    public void OnFocusSelect()
    {
        for (int i = 0; i < _buttonEffects.Count; i++)
        {
            _buttonEffects[i].ShowFocusSelect();
        }
    }

    public void OnSelect()
    {
        for (int i = 0; i < _buttonEffects.Count; i++)
        {
            _buttonEffects[i].ShowOnSelect();
        }
    }

    public void OnDisabled()
    {
        for (int i = 0; i < _buttonEffects.Count; i++)
        {
            _buttonEffects[i].ShowDisable();
        }
    }
}

/// <summary>
/// Switches the target GameObject on or off using the bool set for each state; for example, Normal
/// true and Disable false show the graphic while normal and hide it when disabled.
/// </summary>
[Serializable]
public class ButtonEffectActive : ButtonEffectBase
{
    public bool Normal;
    public bool FocusNormal;
    public bool FocusSelect;
    public bool Select;
    public bool Disable;

    private GameObject _graphicElement;
    /// <summary>
    /// Element is read once and kept, so calling SetGameObject after the first access does not move
    /// this effect while the old target lives; Unity's null check fetches it again only if the
    /// cached object was destroyed.
    /// </summary>
    private GameObject GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element;
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        GraphicElement.SetActive(Normal);
    }

    public override void OnFocusNormal()
    {
        GraphicElement.SetActive(FocusNormal);
    }

    public override void OnFocusSelect()
    {
        GraphicElement.SetActive(FocusSelect);
    }

    public override void OnSelect()
    {
        GraphicElement.SetActive(Select);
    }

    public override void OnDisabled()
    {
        GraphicElement.SetActive(Disable);
    }

    /// <summary>
    /// Applies the Disable flag directly, like OnDisabled, but without going through ShowDisable.
    /// </summary>
    public void Resert()
    {
        GraphicElement.SetActive(Disable);
    }
}

/// <summary>
/// Like ButtonEffectActive, but a state whose flag is false does not hide at once: it passes the
/// target, HideTime and a callback to TweenTime.Begin, and the callback then applies the flag. A
/// state whose flag is true shows the object immediately. Every state calls CancelHide first, so a
/// hide scheduled by an earlier state cannot switch off an object that a later state has just
/// shown.
/// </summary>
[Serializable]
public class ButtonEffectActiveDelay : ButtonEffectBase
{
    /// <summary>
    /// Delay passed to TweenTime.Begin before a false state flag is applied.
    /// </summary>
    public float HideTime;
    public bool Normal;
    public bool FocusNormal;
    public bool FocusSelect;
    public bool Select;
    public bool Disable;

    private GameObject _graphicElement;
    private GameObject GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element;
            }
            return _graphicElement;
        }
    }

    /// <summary>
    /// Cancels a hide still pending from an earlier state and clears its countdown, so the next
    /// hide is armed again.
    /// </summary>
    private void CancelHide()
    {
        TweenTime tween = GraphicElement.GetComponent<TweenTime>();
        if (tween)
        {
            tween.canExecute = false;
            tween.duration = -1;
        }
    }

    /// <summary>
    /// Example: with Normal false and HideTime 0.3, the object is left as it is for now, and
    /// OnNormalCallBack switches it off when TweenTime invokes it.
    /// </summary>
    public override void OnNormal()
    {
        CancelHide();
        if (Normal)
            GraphicElement.SetActive(Normal);
        else
            TweenTime.Begin(GraphicElement, HideTime, new TweenTime.VoidDelegate(OnNormalCallBack));
    }
    
    /// <summary>
    /// Callback for the delayed path of OnNormal; it applies the Normal flag, which was false when
    /// the delay was scheduled.
    /// </summary>
    public void OnNormalCallBack()
    {
        GraphicElement.SetActive(Normal);
    }

    public override void OnFocusNormal()
    {
        CancelHide();
        if (FocusNormal)
            GraphicElement.SetActive(FocusNormal);
        else
            TweenTime.Begin(GraphicElement, HideTime, new TweenTime.VoidDelegate(OnFocusNormalCallBack));
    }
    
    public void OnFocusNormalCallBack()
    {
        GraphicElement.SetActive(FocusNormal);
    }

    public override void OnFocusSelect()
    {
        CancelHide();
        if (FocusSelect)
            GraphicElement.SetActive(FocusSelect);
        else
            TweenTime.Begin(GraphicElement, HideTime, new TweenTime.VoidDelegate(OnFocusSelectCallBack));
    }

    public void OnFocusSelectCallBack()
    {
        GraphicElement.SetActive(FocusSelect);
    }

    public override void OnSelect()
    {
        CancelHide();
        if (Select)
            GraphicElement.SetActive(Select);
        else
            TweenTime.Begin(GraphicElement, HideTime, new TweenTime.VoidDelegate(OnSelectCallBack));
    }

    public void OnSelectCallBack()
    {
        GraphicElement.SetActive(Select);
    }

    public override void OnDisabled()
    {
        CancelHide();
        if (Disable)
            GraphicElement.SetActive(Disable);
        else
            TweenTime.Begin(GraphicElement, HideTime, new TweenTime.VoidDelegate(OnDisableCallBack));
    }

    public void OnDisableCallBack()
    {
        GraphicElement.SetActive(Disable);
    }

    /// <summary>
    /// Applies the Disable flag at once, with no delay and without cancelling a pending hide.
    /// </summary>
    public void Resert()
    {
        GraphicElement.SetActive(Disable);
    }
}


/// <summary>
/// Moves the target RectTransform's anchored position to the Vector2 set for each state. With
/// Duration above zero it tweens there through DOTween's DOAnchorPos; otherwise it snaps there.
/// Example: Duration 0.2 and Select (0, 10) glide the element to (0, 10) over 0.2 seconds, while
/// Duration 0 sets it in the same frame.
/// </summary>
[Serializable]
public class ButtonEffectAnchorPosition : ButtonEffectBase
{
    public float Duration;
    public Vector2 Normal = Vector2.zero;
    public Vector2 FocusNormal = Vector2.zero;
    public Vector2 FocusSelect = Vector2.zero;
    public Vector2 Select = Vector2.zero;
    public Vector2 Disable = Vector2.zero;

    private RectTransform _graphicElement;
    /// <summary>
    /// The cast yields null when Element has a plain Transform, so the target must be a UI object.
    /// </summary>
    private RectTransform GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.transform as RectTransform;
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        // A zero or negative Duration takes the instant path and creates no tween.
        if (Duration > 0)
        {
            GraphicElement.DOAnchorPos(Normal, Duration);             
        }
        else
        {
            GraphicElement.anchoredPosition = Normal;
        }
    }

    public override void OnFocusNormal()
    {       
        if (Duration > 0)
        {
            GraphicElement.DOAnchorPos(FocusNormal, Duration);
        }
        else
        {
            GraphicElement.anchoredPosition = FocusNormal;
        }
    }

    public override void OnFocusSelect()
    {
        if (Duration > 0)
        {
            GraphicElement.DOAnchorPos(FocusSelect, Duration);
        }
        else
        {
            GraphicElement.anchoredPosition = FocusSelect;
        }
    }

    public override void OnSelect()
    {
        if (Duration > 0)
        {
            GraphicElement.DOAnchorPos(Select, Duration);
        }
        else
        {
            GraphicElement.anchoredPosition = Select;
        }
    }

    public override void OnDisabled()
    {
        if (Duration > 0)
        {
            GraphicElement.DOAnchorPos(Disable, Duration);
        }
        else
        {
            GraphicElement.anchoredPosition = Disable;
        }
    }
}

/// <summary>
/// Lets the target's Animator play at normal speed only in the normal state. Every other state sets
/// the speed to zero, which freezes the animation on its current frame without resetting it.
/// </summary>
[Serializable]
public class ButtonEffectAnimation : ButtonEffectBase
{
    private Animator _AnimatorElement;
    /// <summary>
    /// GetComponent is tried again on each access while the Animator is missing, and the speed
    /// assignments need one to exist.
    /// </summary>
    private Animator AnimatorElement
    {
        get
        {
            if (!_AnimatorElement)
            {
                _AnimatorElement = Element.GetComponent<Animator>();
            }
            return _AnimatorElement;
        }
    }

    public override void OnNormal()
    {
        AnimatorElement.speed = 1f;
    }

    public override void OnFocusNormal()
    {
        AnimatorElement.speed = 0f;
    }

    public override void OnFocusSelect()
    {
        AnimatorElement.speed = 0f;
    }

    public override void OnSelect()
    {
        AnimatorElement.speed = 0f;
    }

    public override void OnDisabled()
    {
        AnimatorElement.speed = 0f;
    }
}

/// <summary>
/// Holds the target object and exposes five Show methods that ButtonEffect calls. Each Show method
/// forwards to an overridable On method, and the empty defaults let a subclass handle only some of
/// the states.
/// </summary>
public abstract class ButtonEffectBase : MonoBehaviour
{
    private GameObject _element;
    /// <summary>
    /// Falls back to this component's own GameObject when nothing was set or the set object was
    /// destroyed.
    /// </summary>
    protected GameObject Element
    {
        get
        {
            if (!_element)
            {
                _element = gameObject;
            }
            return _element;
        }
    }
    public bool IsSelect;
    private bool Enable = true;
    /// <summary>
    /// Redirects the target; a subclass that already cached a component from the old target keeps
    /// using that component.
    /// </summary>
    public virtual void SetGameObject(GameObject go)
    {
        _element = go;
    }

    /// <summary>
    /// Each Show method runs its On method only while Enable is true.
    /// </summary>
    public void ShowNormal()
    {
        if (Enable)
        {
            OnNormal();
        }
    }

    public void ShowFocusNormal()
    {
        if (Enable)
        {
            OnFocusNormal();
        }
    }

    public void ShowFocusSelect()
    {
        if (Enable)
        {
            OnFocusSelect();
        }
    }

    public void ShowOnSelect()
    {
        if (Enable)
        {
            OnSelect();
        }
    }

    public void ShowDisable()
    {
        if (Enable)
        {
            OnDisabled();
        }
    }

    public virtual void OnNormal() { }

    public virtual void OnFocusNormal() { }

    public virtual void OnFocusSelect() { }

    public virtual void OnSelect() { }

    public virtual void OnDisabled() { }
}

/// <summary>
/// Swaps the main texture of the MeshRenderer material for each state. It reads the renderer from
/// this component's own GameObject, not from Element, so SetGameObject does not move it. Reading
/// Renderer.material gives this renderer its own material instance, so the swap does not change
/// other objects that share the original material.
/// </summary>
[Serializable]
public class ButtonEffectChangeImage : ButtonEffectBase
{
    public Texture Normal;
    public Texture FocusNormal;
    public Texture FocusSelect;
    public Texture Select;
    public Texture Disable;

    private Material _ownMaterial;
    private Material _OwnMaterial
    {
        get
        {
            if (_ownMaterial == null)
            {
                _ownMaterial = GetComponent<MeshRenderer>().material;
            }
            return _ownMaterial;
        }
    }

    /// <summary>
    /// A state whose texture field is empty passes null to SetTexture.
    /// </summary>
    public override void OnNormal()
    {
        if (_OwnMaterial)
        {
            _OwnMaterial.SetTexture("_MainTex", Normal);
        }
    }

    public override void OnFocusNormal()
    {
        if (_OwnMaterial)
        {
            _OwnMaterial.SetTexture("_MainTex", FocusNormal);
        }
    }

    public override void OnFocusSelect()
    {
        if (_OwnMaterial)
        {
            _OwnMaterial.SetTexture("_MainTex", FocusSelect);
        }
    }

    public override void OnSelect()
    {
        if (_OwnMaterial)
        {
            _OwnMaterial.SetTexture("_MainTex", Select);
        }
    }

    public override void OnDisabled()
    {
        if (_OwnMaterial)
        {
            _OwnMaterial.SetTexture("_MainTex", Disable);
        }
    }
}

/// <summary>
/// Assigns the sprite set for each state to the target's UI Image. When the target has no Image,
/// every state does nothing. An empty sprite field sets the Image's sprite to null.
/// </summary>
[Serializable]
public class ButtonEffectChangeSprite : ButtonEffectBase
{
    public Sprite Normal;
    public Sprite FocusNormal;
    public Sprite FocusSelect;
    public Sprite Select;
    public Sprite Disable;

    private UnityEngine.UI.Image _graphicElement;
    private UnityEngine.UI.Image GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.GetComponent<UnityEngine.UI.Image>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        if (GraphicElement)
        {
            GraphicElement.sprite = Normal;
        }
    }

    public override void OnFocusNormal()
    {
        if (GraphicElement)
        {
            GraphicElement.sprite = FocusNormal;
        }
    }

    public override void OnFocusSelect()
    {
        if (GraphicElement)
        {
            GraphicElement.sprite = FocusSelect;
        }
    }

    public override void OnSelect()
    {
        if (GraphicElement)
        {
            GraphicElement.sprite = Select;
        }
    }

    public override void OnDisabled()
    {
        if (GraphicElement)
        {
            GraphicElement.sprite = Disable;
        }
    }
}

/// <summary>
/// Moves the target BoxCollider's center to the offset set for each state, in the collider's local
/// space; all offsets default to zero. No null check guards the collider, so the target must carry
/// a BoxCollider.
/// </summary>
[Serializable]
public class ButtonEffectColliderCenter : ButtonEffectBase
{
    public Vector3 Normal = Vector3.zero;
    public Vector3 FocusNormal = Vector3.zero;
    public Vector3 FocusSelect = Vector3.zero;
    public Vector3 Select = Vector3.zero;
    public Vector3 Disable = Vector3.zero;

    private BoxCollider _graphicElement;
    private BoxCollider GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.transform.GetComponent<BoxCollider>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        GraphicElement.center = Normal;
    }

    public override void OnFocusNormal()
    {
        GraphicElement.center = FocusNormal;
    }

    public override void OnFocusSelect()
    {
        GraphicElement.center = FocusSelect;
    }

    public override void OnSelect()
    {
        GraphicElement.center = Select;
    }

    public override void OnDisabled()
    {
        GraphicElement.center = Disable;
    }

    public void Resert()
    {
        GraphicElement.center = Disable;
    }
}


/// <summary>
/// Sizes the target BoxCollider to _transform's rect in every state, so a state change only brings
/// the collider back in line with the rect and the state itself does not matter. Example: a 200 by
/// 80 rect with _transformRectZ 0.01 gives a collider size of (200, 80, 0.01). _transform must be
/// assigned, because every state reads its rect.
/// </summary>
[Serializable]
public class ButtonEffectColliderSelfSize : ButtonEffectBase
{
    public RectTransform _transform;
    /// <summary>
    /// Collider depth, since a RectTransform rect has no thickness.
    /// </summary>
    public float _transformRectZ = 0.010f;

    private BoxCollider _graphicElement;
    private BoxCollider GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.transform.GetComponent<BoxCollider>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        GraphicElement.size = new Vector3(_transform.rect.width, _transform.rect.height, _transformRectZ);
    }

    public override void OnFocusNormal()
    {
        GraphicElement.size = new Vector3(_transform.rect.width, _transform.rect.height, _transformRectZ);
    }

    public override void OnFocusSelect()
    {
        GraphicElement.size = new Vector3(_transform.rect.width, _transform.rect.height, _transformRectZ);
    }

    public override void OnSelect()
    {
        GraphicElement.size = new Vector3(_transform.rect.width, _transform.rect.height, _transformRectZ);
    }

    public override void OnDisabled()
    {
        GraphicElement.size = new Vector3(_transform.rect.width, _transform.rect.height, _transformRectZ);
    }

    public void Resert()
    {
        GraphicElement.size = new Vector3(_transform.rect.width, _transform.rect.height, _transformRectZ);
    }
}

/// <summary>
/// Sets the target BoxCollider's size to the vector for each state; the defaults of one give a unit
/// cube in every state until they are configured.
/// </summary>
[Serializable]
public class ButtonEffectColliderSize : ButtonEffectBase
{
    public Vector3 Normal = Vector3.one;
    public Vector3 FocusNormal = Vector3.one;
    public Vector3 FocusSelect = Vector3.one;
    public Vector3 Select = Vector3.one;
    public Vector3 Disable = Vector3.one;

    private BoxCollider _graphicElement;
    private BoxCollider GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.transform.GetComponent<BoxCollider>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        GraphicElement.size = Normal;
    }

    public override void OnFocusNormal()
    {
        GraphicElement.size = FocusNormal;
    }

    public override void OnFocusSelect()
    {
        GraphicElement.size = FocusSelect;
    }

    public override void OnSelect()
    {
        GraphicElement.size = Select;
    }

    public override void OnDisabled()
    {
        GraphicElement.size = Disable;
    }

    public void Resert()
    {
        GraphicElement.size = Disable;
    }
}


/// <summary>
/// Sets the target UI Graphic's colour for each state. It tweens with DOTween's DOColor when
/// Duration is above zero and assigns the colour at once otherwise, and a target without a Graphic
/// ignores every state. The defaults are white, so an unconfigured state leaves the graphic
/// untinted.
/// </summary>
[Serializable]
public class ButtonEffectColor : ButtonEffectBase
{
    public float Duration;
    public Color Normal = Color.white;
    public Color FocusNormal = Color.white;
    public Color FocusSelect = Color.white;
    public Color Select = Color.white;
    public Color Disable = Color.white;

    private UnityEngine.UI.Graphic _graphicElement;
    private UnityEngine.UI.Graphic GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.GetComponent<UnityEngine.UI.Graphic>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        if (GraphicElement)
        {
            if (Duration > 0)
            {
                GraphicElement.DOColor(Normal, Duration);
            }
            else
            {
                GraphicElement.color = Normal;
            }
        }
    }

    public override void OnFocusNormal()
    {
        if (GraphicElement)
        {
            if (Duration > 0)
            {
                GraphicElement.DOColor(FocusNormal, Duration);
            }
            else
            {
                GraphicElement.color = FocusNormal;
            }
        }
    }

    public override void OnFocusSelect()
    {
        if (GraphicElement)
        {
            if (Duration > 0)
            {
                GraphicElement.DOColor(FocusSelect, Duration);
            }
            else
            {
                GraphicElement.color = FocusSelect;
            }
        }
    }

    public override void OnSelect()
    {
        if (GraphicElement)
        {
            if (Duration > 0)
            {
                GraphicElement.DOColor(Select, Duration);
            }
            else
            {
                GraphicElement.color = Select;
            }
        }
    }

    public override void OnDisabled()
    {
        if (GraphicElement)
        {
            if (Duration > 0)
            {
                GraphicElement.DOColor(Disable, Duration);
            }
            else
            {
                GraphicElement.color = Disable;
            }
        }
    }
}

/// <summary>
/// Passes the flag set for each state to SetEnable on the target's first UI Graphic component.
/// </summary>
[Serializable]
public class ButtonEffectEnable : ButtonEffectBase
{
    [SerializeField]
    public bool Normal;
    public bool FocusNormal;
    public bool FocusSelect;
    public bool Select;
    public bool Disable;

    private UnityEngine.UI.Graphic _graphicElement;
    private UnityEngine.UI.Graphic GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.GetComponent<UnityEngine.UI.Graphic>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        GraphicElement.SetEnable(Normal);
    }

    public override void OnFocusNormal()
    {
        GraphicElement.SetEnable(FocusNormal);
    }

    public override void OnFocusSelect()
    {
        GraphicElement.SetEnable(FocusSelect);
    }

    public override void OnSelect()
    {
        GraphicElement.SetEnable(Select);
    }

    public override void OnDisabled()
    {
        GraphicElement.SetEnable(Disable);
    }

    public void Resert()
    {
        GraphicElement.SetEnable(Disable);
    }
}

/// <summary>
/// Same pattern as ButtonEffectEnable, but the flag goes to SetEnable on the target's
/// UIGradientAdvantance component.
/// </summary>
[Serializable]
public class ButtonEffectGradien : ButtonEffectBase
{
    [SerializeField]
    public bool Normal;
    public bool FocusNormal;
    public bool FocusSelect;
    public bool Select;
    public bool Disable;

    private UIEffectTools_QY.UIGradientAdvantance _graphicElement;
    private UIEffectTools_QY.UIGradientAdvantance GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = Element.GetComponent<UIEffectTools_QY.UIGradientAdvantance>();
            }
            return _graphicElement;
        }
    }

    public override void OnNormal()
    {
        GraphicElement.SetEnable(Normal);
    }

    public override void OnFocusNormal()
    {
        GraphicElement.SetEnable(FocusNormal);
    }

    public override void OnFocusSelect()
    {
        GraphicElement.SetEnable(FocusSelect);
    }

    public override void OnSelect()
    {
        GraphicElement.SetEnable(Select);
    }

    public override void OnDisabled()
    {
        GraphicElement.SetEnable(Disable);
    }

    public void Resert()
    {
        GraphicElement.SetEnable(Disable);
    }
}
