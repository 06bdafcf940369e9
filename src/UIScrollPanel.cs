using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scrolling list that makes one cell per data row from a template cell and lets its owner fill
/// each cell by index. LineBegin/LineEnd give the rows the list currently holds.
/// </summary>
public class UIScrollPanel : MonoBehaviour
{
    public delegate void FillCell(GameObject cell, int index);

    public GameObject m_cell;
    public RectTransform m_content;
    public ScrollRect m_scrollRect;

    public int LineBegin;
    public int LineEnd = -1;

    private readonly List<GameObject> _cells = new List<GameObject>();
    private FillCell _fillFunc;
    private FillCell _endFunc;

    public void Reset(int count, FillCell fillFunc, FillCell endFunc = null)
    {
        ResetNoPos(count, fillFunc, endFunc);
        if (m_scrollRect != null)
            m_scrollRect.normalizedPosition = new Vector2(0f, 1f);
    }

    public void ResetNoPos(int count, FillCell fillFunc, FillCell endFunc = null)
    {
        _fillFunc = fillFunc;
        _endFunc = endFunc;
        if (m_cell == null)
            m_cell = new GameObject("cell");
        Transform parent = m_content != null ? m_content : transform;
        m_cell.SetActive(false);
        while (_cells.Count < count)
            _cells.Add(Instantiate(m_cell, parent));
        for (int i = 0; i < _cells.Count; i++)
            _cells[i].SetActive(i < count);
        LineBegin = 0;
        LineEnd = count - 1;
        UpdateAllCell(_fillFunc);
        if (_endFunc != null && count > 0)
            _endFunc(_cells[count - 1], count - 1);
    }

    public void UpdateAllCell(FillCell fillFunc)
    {
        if (fillFunc == null)
            return;
        for (int i = LineBegin; i <= LineEnd && i < _cells.Count; i++)
            fillFunc(_cells[i], i);
    }

    public void CalVisibleRange(out int start, out int end)
    {
        start = LineBegin;
        end = LineEnd;
    }

    /// <summary>
    /// Scrolls so that the given line comes to the top.
    /// </summary>
    public void MoveTo(int line)
    {
        if (m_scrollRect != null && LineEnd > 0)
            m_scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01((float)line / LineEnd);
    }

    public void MoveToAnimation(int line)
    {
        MoveTo(line);
    }

    public void Clear()
    {
        foreach (GameObject cell in _cells)
            Destroy(cell);
        _cells.Clear();
        LineBegin = 0;
        LineEnd = -1;
    }
}
