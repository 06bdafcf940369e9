// Stand-in for the LoopScrollRect base (UnityEngine.UI) of the program's LoopVerticalScrollRect: it takes cells from the program's YKLoopScrollPrefabSource pool for the rows of its YKBaseDataSource and recycles them as the content moves. It uses the program's types, so it is built with them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using ValleTra;
using YKLoopScrollRectFrameWork;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public RectTransform content;
        public YKLoopScrollPrefabSource m_itemSource;
        public Image m_scrollColliderWidget;
        public Action<bool, bool> onScrolDragEndEvent;
        public Action<bool, bool> onSwiperingEvent;
        /// <summary>Number of rows; SetDataSource takes it from the data source.</summary>
        public int totalCount;
        public float contentSpacing;

        protected GridLayoutGroup m_GridLayout;
        /// <summary>-1 where the content grows towards negative axis values (vertical), 1 otherwise.</summary>
        protected int directionSign;
        /// <summary>How far the content may reach past the view before edge cells are recycled; grows with the cell size.</summary>
        protected float threshold;
        /// <summary>True while a refill adds cells; UpdateItems then leaves the cells alone.</summary>
        protected bool m_isCoroutine;
        /// <summary>Data index of the first and one past the last cell shown.</summary>
        protected int itemTypeStart;
        protected int itemTypeEnd;

        YKBaseDataSource m_dataSource;
        readonly List<RectTransform> m_cells = new List<RectTransform>();
        Coroutine m_refill;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            if (content != null)
                m_GridLayout = content.GetComponent<GridLayoutGroup>();
        }

        RectTransform viewRect
        {
            get { return (RectTransform)transform; }
        }

        int ContentConstraintCount
        {
            get { return m_GridLayout != null ? Math.Max(1, m_GridLayout.constraintCount) : 1; }
        }

        public void SetDataSource(YKBaseDataSource dataSource)
        {
            m_dataSource = dataSource;
            totalCount = dataSource != null ? dataSource.GetDataCount() : 0;
        }

        /// <summary>Shows the rows from offset on, filling the view from its start.</summary>
        public void RefillCells(int offset = 0)
        {
            StopRefill();
            ClearCells();
            itemTypeStart = itemTypeEnd = StartIndex(offset);
            // The same fill as the coroutine's, all in this frame.
            for (IEnumerator fill = Refill(); fill.MoveNext();) { }
        }

        /// <summary>Like RefillCells, but adds one row a frame, run by the LoopScrollViewCoroutineManager.</summary>
        public void RefillWithCoroutine(int offset = 0)
        {
            StopRefill();
            ClearCells();
            itemTypeStart = itemTypeEnd = StartIndex(offset);
            // The program's scene-wide runner keeps the fill going apart from any one list item.
            LoopScrollViewCoroutineManager runner = LoopScrollViewCoroutineManager.Ins;
            m_refill = runner != null ? runner.StartTargetCoroutine(Refill()) : StartCoroutine(Refill());
        }

        IEnumerator Refill()
        {
            m_isCoroutine = true;
            float viewSize = Math.Abs(GetDimension(viewRect.rect.size));
            float filled = 0;
            while (filled < viewSize)
            {
                float size = NewItemAtEnd();
                if (size <= 0)
                    break;
                filled += size;
                yield return null;
            }
            m_isCoroutine = false;
            m_refill = null;
        }

        void StopRefill()
        {
            if (m_refill != null)
            {
                if (LoopScrollViewCoroutineManager.Ins != null)
                    LoopScrollViewCoroutineManager.Ins.StopTargetCoroutine(m_refill);
                else
                    StopCoroutine(m_refill);
            }
            m_refill = null;
            m_isCoroutine = false;
        }

        int StartIndex(int offset)
        {
            int count = ContentConstraintCount;
            int start = Math.Max(0, Math.Min(offset, totalCount - 1));
            return start - start % count;
        }

        /// <summary>Gives the shown cells their rows' data again; with ignoreEnabled also while the view is inactive.</summary>
        public void RefreshCells(bool ignoreEnabled)
        {
            if (!ignoreEnabled && !isActiveAndEnabled)
                return;
            totalCount = m_dataSource != null ? m_dataSource.GetDataCount() : 0;
            itemTypeEnd = itemTypeStart;
            for (int i = 0; i < m_cells.Count; i++)
            {
                if (itemTypeEnd < totalCount)
                {
                    ProvideData(m_cells[i], itemTypeEnd);
                    itemTypeEnd++;
                }
                else
                {
                    m_itemSource.ReturnItem(m_cells[i]);
                    m_cells.RemoveAt(i);
                    i--;
                }
            }
        }

        public void RefreshCellsIgnoreEnabled()
        {
            RefreshCells(true);
        }

        /// <summary>Gives every cell back to the pool and puts the content at its start.</summary>
        public void ClearCells()
        {
            foreach (RectTransform cell in m_cells)
                m_itemSource.ReturnItem(cell);
            m_cells.Clear();
            itemTypeStart = itemTypeEnd = 0;
            if (content != null)
            {
                content.anchoredPosition = Axis(content.anchoredPosition, 0);
                content.sizeDelta = Axis(content.sizeDelta, 0);
            }
        }

        /// <summary>Hides the cells; they stay taken until the next refill or clear.</summary>
        public void HideCells()
        {
            foreach (RectTransform cell in m_cells)
                m_itemSource.HideItem(cell);
        }

        /// <summary>Stops any refill, gives the cells back and lets go of the data source.</summary>
        public void ShutDownScrollView()
        {
            StopRefill();
            ClearCells();
            m_dataSource = null;
            totalCount = 0;
        }

        Vector2 Axis(Vector2 v, float value)
        {
            Vector2 unit = GetVector(1);
            return new Vector2(unit.x != 0 ? value : v.x, unit.y != 0 ? value : v.y);
        }

        RectTransform NewCell(int index, bool atStart)
        {
            YKLoopBaseItem item = m_itemSource.GetItem();
            if (item == null)
                return null;
            RectTransform cell = item.GetComponent<RectTransform>();
            cell.SetParent(content, false);
            cell.gameObject.SetActive(true);
            if (atStart)
            {
                cell.SetAsFirstSibling();
                m_cells.Insert(0, cell);
            }
            else
            {
                cell.SetAsLastSibling();
                m_cells.Add(cell);
            }
            ProvideData(cell, index);
            return cell;
        }

        void ProvideData(RectTransform cell, int index)
        {
            m_dataSource.ProvideData(cell, index);
            m_itemSource.RefreshItemData(m_dataSource.GetProvideData(index), index, totalCount, cell);
        }

        void Grow(float size, bool atStart)
        {
            content.sizeDelta += GetVector(size);
            if (atStart)
                content.anchoredPosition += GetVector(-directionSign * size);
            threshold = Math.Max(threshold, size * 1.5f);
        }

        /// <summary>Adds the row before the first shown; returns its size, 0 if there is none.</summary>
        protected float NewItemAtStart()
        {
            if (m_dataSource == null || itemTypeStart <= 0)
                return 0;
            float size = 0;
            for (int i = 0; i < ContentConstraintCount && itemTypeStart > 0; i++)
            {
                RectTransform cell = NewCell(itemTypeStart - 1, true);
                if (cell == null)
                    break;
                itemTypeStart--;
                size = Math.Max(GetSize(cell), size);
            }
            if (size > 0)
                Grow(size, true);
            return size;
        }

        /// <summary>Adds the row after the last shown; returns its size, 0 if there is none.</summary>
        protected float NewItemAtEnd()
        {
            if (m_dataSource == null || itemTypeEnd >= totalCount)
                return 0;
            float size = 0;
            for (int i = 0; i < ContentConstraintCount && itemTypeEnd < totalCount; i++)
            {
                RectTransform cell = NewCell(itemTypeEnd, false);
                if (cell == null)
                    break;
                itemTypeEnd++;
                size = Math.Max(GetSize(cell), size);
            }
            if (size > 0)
                Grow(size, false);
            return size;
        }

        /// <summary>Gives back the first shown row's cells; returns the row's size, 0 if none is shown.</summary>
        protected float DeleteItemAtStart()
        {
            if (m_cells.Count <= ContentConstraintCount)
                return 0;
            float size = 0;
            for (int i = 0; i < ContentConstraintCount; i++)
            {
                RectTransform cell = m_cells[0];
                size = Math.Max(GetSize(cell), size);
                m_cells.RemoveAt(0);
                m_itemSource.ReturnItem(cell);
                itemTypeStart++;
            }
            Grow(-size, true);
            return size;
        }

        /// <summary>Gives back the last shown row's cells; returns the row's size, 0 if none is shown.</summary>
        protected float DeleteItemAtEnd()
        {
            if (m_cells.Count <= ContentConstraintCount)
                return 0;
            int inLastRow = (itemTypeEnd - itemTypeStart) % ContentConstraintCount;
            if (inLastRow == 0)
                inLastRow = ContentConstraintCount;
            float size = 0;
            for (int i = 0; i < inLastRow; i++)
            {
                RectTransform cell = m_cells[m_cells.Count - 1];
                size = Math.Max(GetSize(cell), size);
                m_cells.RemoveAt(m_cells.Count - 1);
                m_itemSource.ReturnItem(cell);
                itemTypeEnd--;
            }
            Grow(-size, false);
            return size;
        }

        protected virtual void LateUpdate()
        {
            if (content == null || m_dataSource == null || m_cells.Count == 0)
                return;
            Rect view = viewRect.rect;
            Rect rect = content.rect;
            Vector3 offset = content.localPosition;
            var viewBounds = new Bounds(new Vector3(view.center.x, view.center.y, 0), new Vector3(view.size.x, view.size.y, 0));
            var contentBounds = new Bounds(new Vector3(offset.x + rect.center.x, offset.y + rect.center.y, 0), new Vector3(rect.size.x, rect.size.y, 0));
            UpdateItems(viewBounds, contentBounds);
        }
    }
}
