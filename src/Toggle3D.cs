/*
 * Drives a two-state 3D toggle from a MenuButton's over, out and selected callbacks. It shows
 * exactly one of four GameObjects for each combination of selected and hovered. A click flips the
 * selected state, notifies OnValueChanged, and then redraws the toggle as not hovered.
 */
using System;
using VRStandardAssets.Menu;
using UnityEngine;


public class Toggle3D : MonoBehaviour{
    public MenuButton _menuButton;
    public GameObject normal;
    public GameObject normalFocused;
    public GameObject seletct;
    public GameObject seletctFocused;
    public Action<bool> OnValueChanged;

    /// <summary>
    /// The field is public, so setting it directly skips the visual refresh; IsSelect does the
    /// refresh.
    /// </summary>
    public bool _isSelect = false;
    public bool IsSelect
    {
        get => _isSelect;
        // Any assignment, even of the same value, redraws the unhovered look through OnOut, and it
        // does not raise OnValueChanged.
        set
        {
            _isSelect = value;
            OnOut(null);
        }
    }
    void Start()
    {
        // Without a MenuButton no pointer callbacks are wired, but IsSelect still updates the
        // visuals.
        if (!_menuButton)
            return;
        _menuButton.SetOnSelected(null, OnPointerClick);
        _menuButton.SetOnOut(null, OnOut);
        _menuButton.SetOnOver(null, OnOver);
    }
    public void OnPointerClick(object arg)
    {
        IsSelect = !IsSelect;
        OnValueChanged?.Invoke(IsSelect);
        // The setter already redrew through OnOut, so this redraws again after listeners have run.
        // The hovered look stays off until the next OnOver, even if the pointer is still over the
        // toggle.
        OnOut(null);
    }
    public void OnOver(object arg)
    {
        if (IsSelect)
        {
            normal.SetActiveBetter(false);
            normalFocused.SetActiveBetter(false);
            seletct.SetActiveBetter(false);
            seletctFocused.SetActiveBetter(true);
        }
        else
        {
            normal.SetActiveBetter(false);
            normalFocused.SetActiveBetter(true);
            seletct.SetActiveBetter(false);
            seletctFocused.SetActiveBetter(false);
        }
    }

    public void OnOut(object arg)
    {
        if (IsSelect)
        {
            normal.SetActiveBetter(false);
            normalFocused.SetActiveBetter(false);
            seletct.SetActiveBetter(true);
            seletctFocused.SetActiveBetter(false);
        }
        else
        {
            normal.SetActiveBetter(true);
            normalFocused.SetActiveBetter(false);
            seletct.SetActiveBetter(false);
            seletctFocused.SetActiveBetter(false);
        }
    }
}
