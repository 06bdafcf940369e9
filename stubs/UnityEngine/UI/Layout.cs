// Stand-in for the Unity engine's UnityEngine.UI layout: layout groups, LayoutElement, ContentSizeFitter, LayoutRebuilder, LayoutUtility (preferred sizes only; children are not moved).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    /// <summary>Sizes set on one element that override what its other layout elements say.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        bool m_IgnoreLayout;
        float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        protected RectTransform rectTransform { get { return UIRect.Of(this); } }

        /// <summary>The active child rects that take part in layout.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                var t = transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    if (!t.GetChild(i).gameObject.activeInHierarchy) continue;
                    var rect = UIRect.Of(t.GetChild(i));
                    LayoutElement ignorer;
                    if (rect.TryGetComponent(out ignorer) && ignorer.isActiveAndEnabled && ignorer.ignoreLayout) continue;
                    list.Add(rect);
                }
                return list;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        /// <summary>
        /// Min sizes are only the padding here; Unity's groups add the min sizes of their children
        /// or cells.
        /// </summary>
        public virtual float minWidth { get { return padding.horizontal; } }
        public abstract float preferredWidth { get; }
        /// <summary>
        /// Flexible sizes are always -1 here; Unity's horizontal and vertical groups report their
        /// children's total flexible size.
        /// </summary>
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return padding.vertical; } }
        public abstract float preferredHeight { get; }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
        /// <summary>
        /// Empty here, so child sizes stay as they are; Unity's groups write each child's size as
        /// well as its position on this axis.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        protected float m_Spacing;
        protected bool m_ChildControlWidth = true;
        protected bool m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        /// <summary>Along the group's axis the children's sizes and spacing add up; across it the largest child counts.</summary>
        protected float PreferredAlong(int axis, bool isVertical)
        {
            bool controls = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            float combined = axis == 0 ? padding.horizontal : padding.vertical;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            float total = 0f, max = 0f;
            var children = rectChildren;
            foreach (var child in children)
            {
                float size = controls ? LayoutUtility.GetPreferredSize(child, axis) : child.rect.size[axis];
                total += size;
                max = Mathf.Max(max, size);
            }
            if (alongOtherAxis) return combined + max;
            if (children.Count > 0) total += m_Spacing * (children.Count - 1);
            return combined + total;
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return PreferredAlong(0, false); } }
        public override float preferredHeight { get { return PreferredAlong(1, false); } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return PreferredAlong(0, true); } }
        public override float preferredHeight { get { return PreferredAlong(1, true); } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        Vector2 m_CellSize = new Vector2(100, 100);
        Vector2 m_Spacing = Vector2.zero;
        Constraint m_Constraint = Constraint.Flexible;
        int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        /// <summary>Columns and rows the children fill, from the constraint (a square when flexible).</summary>
        void CellCounts(out int columns, out int rows)
        {
            int n = rectChildren.Count;
            if (m_Constraint == Constraint.FixedColumnCount) { columns = m_ConstraintCount; rows = (n + columns - 1) / columns; }
            else if (m_Constraint == Constraint.FixedRowCount) { rows = m_ConstraintCount; columns = (n + rows - 1) / rows; }
            else { columns = Mathf.CeilToInt(Mathf.Sqrt(n)); rows = columns == 0 ? 0 : (n + columns - 1) / columns; }
        }

        public override float preferredWidth
        {
            get { int c, r; CellCounts(out c, out r); return padding.horizontal + Mathf.Max(0, (m_CellSize.x + m_Spacing.x) * c - m_Spacing.x); }
        }

        public override float preferredHeight
        {
            // With a flexible constraint, rows come from the square count here; Unity works them
            // out from how many cells fit across the group's current width.
            get { int c, r; CellCounts(out c, out r); return padding.vertical + Mathf.Max(0, (m_CellSize.y + m_Spacing.y) * r - m_Spacing.y); }
        }
    }

    /// <summary>Sizes its own rect to its min or preferred size when the layout is rebuilt.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        FitMode m_HorizontalFit = FitMode.Unconstrained;
        FitMode m_VerticalFit = FitMode.Unconstrained;

        void HandleSelfFittingAlongAxis(int axis)
        {
            FitMode fitting = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            var rect = UIRect.Of(this);
            if (fitting == FitMode.Unconstrained || rect == null) return;
            float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize(rect, axis) : LayoutUtility.GetPreferredSize(rect, axis);
            Vector2 sizeDelta = rect.sizeDelta;
            // Writing sizeDelta gives the rect this size only when its anchors meet on this axis;
            // Unity sets the size through SetSizeWithCurrentAnchors, which also allows for
            // stretched anchors.
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
        }

        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }
    }

    /// <summary>Runs the layout controllers of a rect's subtree, children before parents, so fitters take their content's size.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Rebuild(layoutRoot);
        }

        static void Rebuild(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            for (int i = 0; i < t.childCount; i++) Rebuild(t.GetChild(i));
            // Unity instead computes layout inputs children first but calls the controllers
            // parents first, finishing every horizontal pass before any vertical one; here each
            // component runs both axes right after its children, and no CalculateLayoutInput
            // method is called.
            foreach (var c in t.GetComponents<ILayoutController>())
            {
                var b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                c.SetLayoutHorizontal();
                c.SetLayoutVertical();
            }
        }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0)); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0)); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            ILayoutElement dummy;
            return GetLayoutProperty(rect, property, defaultValue, out dummy);
        }

        /// <summary>Of the rect's enabled layout elements, the highest priority one that gives a value (not negative) wins; ties take the largest.</summary>
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null) return 0;
            float min = defaultValue;
            int maxPriority = int.MinValue;
            foreach (var layoutComp in rect.GetComponents<ILayoutElement>())
            {
                var b = layoutComp as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                int priority = layoutComp.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = property(layoutComp);
                if (prop < 0) continue;
                if (priority > maxPriority) { min = prop; maxPriority = priority; source = layoutComp; }
                else if (prop > min) { min = prop; source = layoutComp; }
            }
            return min;
        }
    }
}
