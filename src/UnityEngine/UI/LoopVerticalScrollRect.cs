/*
 * Vertical form of LoopScrollRect. It gives the base class's size and vector helpers the y axis,
 * sets the direction sign to -1, and on each bounds check decides whether items must be added or
 * removed at either end of the content. UpdateItems compares the viewport bounds with the content
 * bounds. The bottom edge is handled by the inherited NewItemAtEnd and DeleteItemAtEnd, and the
 * top edge by NewItemAtStart and DeleteItemAtStart. Each of those returns the size it changed, and
 * a zero size ends the loop for that edge.
 */
using UnityEngine;
namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {

        protected override float GetSize(RectTransform item)
        {
            // Item height along the scroll axis, including spacing. With a grid, every item counts
            // as one cell, so spacing 10 and cell height 100 give 110. Without a grid, the item's
            // own preferred layout height is used.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Any grid constraint other than a fixed column count is logged as an error, and Awake
            // still completes.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            // While the inherited m_isCoroutine flag is set, no items are added or removed and no
            // change is reported.
            if (m_isCoroutine)
                return false;

            bool changed = false;
            // The view reaches below the content, so items are appended until the added height
            // covers the gap. With view min -500, content min -300 and items of 100, the loop
            // stops after two appends, because -500 < -500 is false.
            if (viewBounds.min.y < contentBounds.min.y)
            {
                float size = NewItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // The view bottom sits more than threshold above the content bottom. Trailing
                // items are removed while the removed height still leaves more than threshold of
                // slack, so with threshold 50 and a 180 gap, items of 100 stop after one removal.
                float size = DeleteItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }

            // The top edge mirrors the bottom. When the content top is below the view top, items
            // are prepended until the added height closes the gap.
            if (viewBounds.max.y > contentBounds.max.y)
            {
                float size = NewItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // When the content top rises more than threshold above the view top, leading items
                // are removed while the slack beyond threshold stays positive.
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            // True only if at least one branch changed a nonzero size, which tells the caller the
            // content was altered.
            return changed;
        }
    }
}
