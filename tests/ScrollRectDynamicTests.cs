/*
 * Builds a sideways-only list whose content is wider than its viewport, turns interactivity off,
 * sends a full begin, drag and end sequence, and checks after one frame that the content has not
 * moved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("EngineLoop")]
public class ScrollRectDynamicTests
{
    // A paged list that is not interactive ignores a sideways drag: its content stays where it was.
    [Fact]
    public void DragOnNonInteractiveListLeavesContentInPlace()
    {
        EngineLoop.Reset();
        var root = new GameObject("list", typeof(RectTransform));
        var viewport = new GameObject("viewport", typeof(RectTransform)).GetComponent<RectTransform>();
        viewport.SetParent(root.transform, false);
        viewport.sizeDelta = new Vector2(400, 200);
        var content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
        content.SetParent(viewport, false);
        // At 1600 the content is four times the 400 viewport width, so it has room to scroll and
        // any move would show.
        content.sizeDelta = new Vector2(1600, 200);
        var scroll = root.AddComponent<ScrollRectDynamic>();
        scroll.viewport = viewport;
        scroll.content = content;
        scroll.horizontal = true;
        scroll.vertical = false;
        EngineLoop.Frame();

        scroll.IsInteractive = false;
        var drag = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = new Vector2(300, 100), delta = new Vector2(-40, 0) };
        scroll.OnBeginDrag(drag);
        // The pointer moves from x 300 to 150, which is 150 to the left.
        drag.position = new Vector2(150, 100);
        scroll.OnDrag(drag);
        scroll.OnEndDrag(drag);
        EngineLoop.Frame();

        // Zero is the content's starting position.
        Assert.Equal(Vector2.zero, content.anchoredPosition);
    }
}
