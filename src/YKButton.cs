/*
 * Combines MenuButton's gaze handlers with EventSystems pointer events. Four flags, _interactable,
 * _isEable, _isSelect and IsFocus, reduce to one of five SelectionStates, which are forwarded to
 * the ButtonEffect component. Either enable flag being false forces Disabled, and their setters
 * also freeze the underlying MenuButton. Awake makes sure a ButtonEffect exists and initialises
 * it, so later transitions have effects to drive.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VRStandardAssets.Menu;

[RequireComponent(typeof(ButtonEffect))]
public class YKButton : MenuButton,IPointerDownHandler,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// A plain field, so writing it does not refresh the visuals. Every shown writer calls
    /// DoStateTransition afterwards.
    /// </summary>
    public bool IsFocus;
    private bool _isSelect;
    public bool IsSelect
    {
        get { return _isSelect; }
        // Each assignment re-evaluates and reapplies the visual state, even when the value is
        // unchanged.
        set { _isSelect = value; DoStateTransition(); }
    }

    private bool _interactable = true;
    public bool Interactable
    {
        get {
            return _interactable;
        }
        set {
            _interactable = value;
            // Freezes the base button when either flag is false, so gaze handlers return early for
            // a disabled button.
            FreezeMenuButton(!_interactable || !_isEable);
            DoStateTransition();
        }
    }

    private bool _isEable = true;
    public bool IsEable
    {
        get {
            return _isEable;
        }
        set {
            _isEable = value;          
            FreezeMenuButton(!_interactable || !_isEable);
            DoStateTransition();
        }
    }

    public void SetEnable(bool trueOrFalse) {
        IsEable = trueOrFalse;
    }

    private ButtonEffect _buttonEffects;

    void Awake()
    {
        _buttonEffects = this.gameObject.AddComponentIfNotExist<ButtonEffect>();
        _buttonEffects.Init();
    }
    /// <summary>
    /// Does not change _isSelect itself. It refreshes the visuals after the callback, so a callback
    /// that sets IsSelect is reflected.
    /// </summary>
    protected override void HandleSelected()
    {   
        if (!Enabled || mFreezeEnable)
        {
            return;
        }
        if (mOnHandleSelected != null)
        {
            mOnHandleSelected(mHandleSelectedParam);
        }
        DoStateTransition();
    }

    public override void HandleOver()
    {      
        if (!Enabled || mFreezeEnable)
        {
            return;
        }
        // The lock is shared through lockGazeOver, so this Enter and the Leave in HandleOut do not
        // interleave.
        lock (lockGazeOver)
        {
            if (mProSelectionRadial != null)
                mProSelectionRadial.Enter(this.gameObject);
        }
        if (mOnHandleOver != null)
        {
            mOnHandleOver(mHandleOverParam);
        }
        IsFocus = true;
        AudioManager.Instance().PlayOnOver();
        DoStateTransition();
    }
    public override void HandleOut()
    {       
        if (!Enabled || mFreezeEnable)
        {
            return;
        }
        lock (lockGazeOver)
        {
            // Leave only runs when the radial is currently over this button, so an out event from
            // a stale object does not cancel another button's gaze.
            if (mProSelectionRadial != null && this.gameObject == mProSelectionRadial.mOverObj)
            {
                mProSelectionRadial.Leave(this.gameObject);
            }
        }

        if (mOnHandleOut != null)
        {
            mOnHandleOut(mHandleOutParam);
        }
        IsFocus = false;
        DoStateTransition();
    }

    // Buttons are drawn with various different effects depending on selection state.
    // This state is a combination of an activity flag and the selection flag.
    protected enum SelectionState
    {
        Normal,
        FocusNormal,
        FocusSelect,
        Select,
        Disabled,
    }

    /// <summary>
    /// Writes _isSelect directly, bypassing the setter, so initialisation applies exactly one
    /// transition.
    /// </summary>
    public void InitButton(bool isSelect = false,bool isFocus = false)
    {
        _isSelect = isSelect;
        IsFocus = isFocus;
        this.DoStateTransition();
    }

    /// <summary>
    /// Disabled takes priority over selection and focus. Example: selected and not focused gives
    /// Select, and focused and not selected gives FocusNormal.
    /// </summary>
    void DoStateTransition()
    {
        if (!_interactable || !_isEable)
        {
            DoStateTransition(YKButton.SelectionState.Disabled);
            return;
        }
      
        if (IsSelect)//被选中
        {      
            if (IsFocus)
            {
                DoStateTransition(YKButton.SelectionState.FocusSelect);
            }
            else
            {
                DoStateTransition(YKButton.SelectionState.Select);
            }
                
        }
        else//未被选中
        {           
            if (IsFocus)
            {
                DoStateTransition(YKButton.SelectionState.FocusNormal);
            }
            else
            {
                DoStateTransition(YKButton.SelectionState.Normal); 
            }
                 
        }
    }

    private void DoStateTransition(SelectionState state)
    {    

        // Unity's bool check skips the update when the effect component is missing or destroyed.
        if (!_buttonEffects) return;
        var effect = _buttonEffects;

        switch (state)
        {
            case SelectionState.Normal:
                    effect.OnNormal();
                break;
            case SelectionState.FocusNormal:
                    effect.OnFocusNormal();
                break;
            case SelectionState.FocusSelect:
                    effect.OnFocusSelect();
                break;
            case SelectionState.Select:
                    effect.OnSelect();
                break;
            case SelectionState.Disabled:
                    effect.OnDisabled();
                break;
        }            
    }

    /// <summary>
    /// Marks the button selected and refreshes; no pointer event here clears the selection.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        _isSelect = true;
        DoStateTransition();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {      
        IsFocus = true;
        DoStateTransition();
    }

    public void OnPointerExit(PointerEventData eventData)
    {      
        IsFocus = false;
        DoStateTransition();
    }

    public void OnSelect(PointerEventData eventData)
    {
        
    }
}
