/*
 * Lets callers snap the ScrollRect content back to anchored position zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UnityScrollViewWrapper : ScrollRect {
    public void ResetScrollViewPosition() {
        SetContentAnchoredPosition(Vector2.zero);
    }
}
