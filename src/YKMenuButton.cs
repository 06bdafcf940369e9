/*
 * A gaze menu button that recolours and rescales a list of graphics. HandleOver applies the focus
 * colour and scale, HandleOut restores the normal ones, and HandleSelected applies the press
 * colour. Each handler updates the visuals before calling its registered callback, and all
 * handlers return early while the button is disabled or frozen. The ContextMenu attributes let
 * each state be triggered from the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
public class YKMenuButton : MenuButton
{
    /// <summary>
    /// Each entry's _graphic is used without a null check, so every entry needs one assigned.
    /// </summary>
    public List<ButtonEffect> ButtonEffects = new List<ButtonEffect>(); 
    
    [Serializable]
    public class ButtonEffect
    {
        public Graphic _graphic;
        public Color NormalColor = Color.white;
        public Color ForcusColor = Color.white;
        public Color PressColor = Color.white;
        public Vector3 ForcuScale = Vector3.one;
        public Vector3 OriginalScale = Vector3.one;
    } 
    /// <summary>
    /// Disabled has no case in DoStateTransition, so passing it changes nothing.
    /// </summary>
    protected enum SelectionState
    {
        Normal,
        Forcus,
        Pressed,
        Disabled,
    }

	[ContextMenu("Pressed")]
	protected override void HandleSelected()
    {     
		if(!Enabled || mFreezeEnable)
        	return;
        DoStateTransition(SelectionState.Pressed);
        if (mOnHandleSelected != null)
        {
            mOnHandleSelected(mHandleSelectedParam);
        }
    }

    [ContextMenu("Forcus")]
	public override void HandleOver()
    {
		if(!Enabled || mFreezeEnable)
			return;
		DoStateTransition(SelectionState.Forcus);
        lock (lockGazeOver)
        {
             if (mProSelectionRadial != null)
                 mProSelectionRadial.Enter(this.gameObject);
        }
        if (mOnHandleOver != null)
        {
            mOnHandleOver(mHandleOverParam);
        }
        AudioManager.Instance().PlayOnOver();
    }

    [ContextMenu("Normal")]
	public override void HandleOut()
    {
		if(!Enabled || mFreezeEnable)
			return;
        DoStateTransition(SelectionState.Normal);
        lock (lockGazeOver)
        {
          if (mProSelectionRadial != null && this.gameObject == mProSelectionRadial.mOverObj)
          {
                mProSelectionRadial.Leave(this.gameObject);
           }
        }
        if (mOnHandleOut != null)
        {
            mOnHandleOut(mHandleOutParam);
        }      
    }

    private void DoStateTransition(SelectionState state)
    {
        foreach (var child in ButtonEffects)
        {
            switch (state)
            {
                case YKMenuButton.SelectionState.Normal:
                    child._graphic.color = child.NormalColor;
                    // Normal restores OriginalScale, which undoes the focus scale.
                    child._graphic.transform.localScale = child.OriginalScale;
                    break;
                case YKMenuButton.SelectionState.Forcus:
                    child._graphic.color = child.ForcusColor;
                    child._graphic.transform.localScale = child.ForcuScale;
                    break;
                // Pressed changes only the colour, so the graphic keeps whatever scale focus gave
                // it.
                case YKMenuButton.SelectionState.Pressed:
                    child._graphic.color = child.PressColor;
                    break;
            }
        }    
    }
}
