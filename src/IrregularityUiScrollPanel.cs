/*
 * Lays out a vertical list of rows with different heights and keeps UI objects only for the rows
 * near the viewport, reusing them as the list scrolls. The caller registers a FillCell callback
 * with InitCallBack and then adds rows with AddRect. ItemPosition stores each row's ItemRect, and
 * the content RectTransform grows to the sum of the row heights. Each frame, Update works out the
 * scroll direction from the change in anchoredPosition.y. It recycles the rows that leave the band
 * between LineBegin and LineEnd into mCellObjCache, and it builds the rows that enter it through
 * CreateItem and FillCell. RemoveRect and ChangeRect edit the layout and rebuild the shown rows
 * from the edited index; Clear resets everything.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layout of one row in content coordinates; the panel below reads and writes only y and h.
/// </summary>
public class ItemRect
{
    public float x;
    /// <summary>
    /// Top edge of the row as a negative offset from the content top: with heights 40 and 30, row 0
    /// has y 0, row 1 has y -40 and row 2 has y -70.
    /// </summary>
    public float y;
    public float w;
    /// <summary>
    /// Row height, used both for the cell's sizeDelta and to place the row that follows.
    /// </summary>
    public float h;
}
/// <summary>
/// 不规则Item的循环ScrollPanel
/// </summary>
public class IrregularityUiScrollPanel : MonoBehaviour {

    //滑动的方向的枚举
    private enum DirEnum
    {
        //无滑动
        None,
        //向上
        Up,
        //向下
        Down
    }


    //自身的滑动方向
    private DirEnum _currentDirEnum = DirEnum.None;


    //生成Item的回调函数
    public delegate void FillCell(GameObject cell, int index, ItemRect itemRect);



    //挂载Item的ScrollRect的WindowRoot 的RectTransform
    public RectTransform conRectTransform;

    //保存需要克隆的Item的变量
    public ValleTra.YKUI.GSportsLiveChatItem Item;


    //保存上一帧的Y轴移动的锚点值
    private float _anchorPositionY;

    //保存整个ScrollRect的高度值
    private float _height;

    //回收后可复用的Item对象缓存
    private readonly List<GameObject> mCellObjCache = new List<GameObject>();

    //当前显示的Item，以索引为键的字典
    private Dictionary<int,GameObject> _showItems = new Dictionary<int, GameObject>();

    //所有Item位置信息，以索引为键的字典
    private Dictionary<int,ItemRect> ItemPosition = new Dictionary<int, ItemRect>();



    //总Item个数
    private int count = 30;



    //当前可见的最上面的Item的索引值
    public int LineBegin;
    //当前可见的最下面的Item的索引值
    public int LineEnd;


    //用来保存生成Item的回调方法的变量
    private FillCell _fillFunc;


    // Use this for initialization
    void Start () {

        //将刚开始的Item隐藏掉
        Item.gameObject.SetActiveBetter(false);

        //保存自身最初的ANCHOR值
        _anchorPositionY = conRectTransform.anchoredPosition.y;


        // Minus one in both makes Update return before touching ItemPosition; Resert sets real
        // values once rows exist.
        LineBegin = -1;
        LineEnd = -1;

    }


    #region 刚开始时Item初始化清理等系列函数
    /// <summary>
    /// Rebuilds the shown range for the current scroll position: it recomputes both ends, then
    /// creates a cell for each index in the range that has none, leaving cells already shown in
    /// place.
    /// </summary>
    private void Resert()
    {
        // count limits how far Update may extend LineEnd, so it has to match the row total after
        // every add or remove.
        count = ItemPosition.Count;



        //刷新游标及LineEnd的索引位置
        InitLineBegin();
        InitLineEnd();

        // LineBegin and LineEnd are both inclusive, so the row at LineEnd gets a cell too.
        for (int i = LineBegin; i<= LineEnd;i++)
        {
            if (!_showItems.ContainsKey(i))
            {                
           
                CreateItem(i);
            }
        }
    }

    #endregion

    #region 每帧滑动时相应的Item更新函数
    // Update is called once per frame
    private void Update () {

        //设置自身滑动的方向
        if (Mathf.Abs(_anchorPositionY - conRectTransform.anchoredPosition.y) < 0.000001f)
        {
            // A change smaller than 0.000001 counts as no movement, so a list at rest does no
            // culling work.
            _currentDirEnum = DirEnum.None;
        }
        else
        {
            // A smaller anchored y than in the last frame means the content moved back toward the
            // first rows, which the code calls Up; for example, 120 followed by 100 gives Up.
            if (_anchorPositionY > conRectTransform.anchoredPosition.y)
            {
                _currentDirEnum = DirEnum.Up;
            }
            else
            {
                _currentDirEnum = DirEnum.Down;
            }
        }
        // Stored before the early returns, so the direction is always measured against the
        // previous frame, even while no rows are laid out.
        _anchorPositionY = conRectTransform.anchoredPosition.y;

        // Minus one means no rows are laid out, so ItemPosition is not indexed.
        if (LineBegin < 0)
        {
            return;
        }
        if (LineEnd < 0)
        {
            return;
        }

        //更新当前显示Item的字典集合
        if (_currentDirEnum == DirEnum.Down)
        {
            ItemRect itemRect = ItemPosition[LineBegin];
            // When moving toward later rows, front rows are recycled while their bottom (-y + h)
            // sits above the viewport top. For example, with anchored y 50, row 0 at y 0 with h 40
            // gives 40 - 50 < 0, so row 0 goes.
            while ( -itemRect.y + itemRect.h- conRectTransform.anchoredPosition.y < 0)
            {
                if (LineBegin <= LineEnd)
                {
                    RemoveCell(LineBegin);
                    LineBegin++;
                    itemRect = ItemPosition[LineBegin];
                }
                else
                {
                    break;
                }
            }

            itemRect = ItemPosition[LineEnd];
            // Rows are then appended while the last shown row's bottom lies less than 350 below
            // the viewport top, up to count - 1. For example, with anchored y 50 and a last row at
            // y -280 with h 40, 280 + 40 - 50 = 270 < 350, so the next row is created.
            while ( -itemRect.y - conRectTransform.anchoredPosition.y + itemRect.h< 350)
            {
                 if (LineEnd < count - 1)
                 {
                    LineEnd++;
                    CreateItem(LineEnd);
                    itemRect = ItemPosition[LineEnd];
                }
                 else
                {
                    break;
                }
            }
           
        }
        else if (_currentDirEnum == DirEnum.Up)
        {
            ItemRect itemRect = ItemPosition[LineEnd];
            // When moving toward the first rows, rows are recycled from the end while their top
            // (-y) lies more than 350 below the viewport top.
            while ( - itemRect.y - conRectTransform.anchoredPosition.y > 350)
            {
                if (LineEnd >= LineBegin)
                {               
                    RemoveCell(LineEnd);
                    LineEnd--;
                    itemRect = ItemPosition[LineEnd];
                }
                else
                {
                    break;
                }
            }
            itemRect = ItemPosition[LineBegin];
            // Rows are then prepended while the first shown row's top is still below the viewport
            // top, down to index 0. For example, with anchored y 30 and a first row at y -40, 40 -
            // 30 = 10 > 0, so the row before it is created.
            while (-itemRect.y - conRectTransform.anchoredPosition.y > 0)
            {
                if (LineBegin > 0)
                {
                    LineBegin--;
                    CreateItem(LineBegin);
                    itemRect = ItemPosition[LineBegin];
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Scans from row 0 for the first row whose bottom lies below the viewport top; this depends on
    /// keys running from 0 to Count - 1. If no row matches, LineBegin keeps its previous value.
    /// </summary>
    private void InitLineBegin()
    {

        int start = 0;
        int end = ItemPosition.Count;
        for (int i = start; i < end; i++)
        {
            ItemRect itemRect = ItemPosition[i];
            if ( -itemRect.y + itemRect.h- conRectTransform.anchoredPosition.y > 0)
            {
                LineBegin = i;
                break;
            }
        }   

    }

    /// <summary>
    /// Starts at LineBegin and keeps the last row in the scan whose top is less than 350 below the
    /// viewport top. Since y falls as the index grows, that is the lowest row in the band; if none
    /// matches, LineEnd equals LineBegin.
    /// </summary>
    private void InitLineEnd()
    {
        LineEnd = LineBegin;

        int start = LineBegin;
        int end = ItemPosition.Count;
        for (int i = start; i < end; i++)
        {
            ItemRect itemRect = ItemPosition[i];
            if ( - itemRect.y - conRectTransform.anchoredPosition.y < 350)
            {
                LineEnd = i;
            }
        }
    }



    #endregion

    #region Item的一些处理函数（获取 回收  创建等）
    /// <summary>
    /// Reuses the oldest pooled cell when there is one and otherwise clones the template. A pooled
    /// cell still holds its last row's content until FillCell overwrites it.
    /// </summary>
    private GameObject MakeCell()
    {
        if (mCellObjCache.Count > 0)
        {

            GameObject item = mCellObjCache[0];
            mCellObjCache.RemoveAt(0);
            return item;
        }
        //默认情况下创建Item
        return Instantiate(Item.gameObject);
    }

    /// <summary>
    /// Returns a shown cell to the pool; the index has to be in _showItems, or the dictionary
    /// lookup throws KeyNotFoundException.
    /// </summary>
    private void RemoveCell(int index)
    {
        //找到已经实例化Item 将其隐藏 丢于对象池中等待复用
        GameObject itemObj = _showItems[index];
        mCellObjCache.Add(itemObj.gameObject);
        itemObj.gameObject.SetActive(false);
        _showItems.Remove(index);
    }

    /// <summary>
    /// FillCell runs before the cell is activated, parented and sized, so the callback gets the row
    /// index and its ItemRect but not the final layout.
    /// </summary>
    private void CreateItem(int index)
    {
        //获取对象池中可使用的Item
        GameObject itemObj = MakeCell();
        ItemRect rect = ItemPosition[index];

        if (_fillFunc != null)
        {
            //根据回调函数往可使用的Item模型中添加数据
            _fillFunc(itemObj,index,rect);


        }

        //将可用的保存至_showItems字典中
        _showItems[index] = itemObj;

        //显示可使用的Item模型
        itemObj.SetActiveBetter(true);
        // Parented under the template's parent with worldPositionStays false, so the
        // anchoredPosition set below is relative to the content.
        itemObj.transform.SetParent(Item.transform.parent, false);

        //设置可使用的Item模型的位置及Size信息
        RectTransform itemRect = itemObj.transform as RectTransform;
        // x is fixed at 0 and width at 290; only y and h come from the row's ItemRect.
        itemRect.anchoredPosition = new Vector2(0, rect.y);
        itemRect.sizeDelta = new Vector2(290, rect.h);

    }
    #endregion

    #region 初始化及增删改查一系列函数
    //初始化CallBack
    public void InitCallBack(FillCell fillFunc)
    {
        // Set this before adding rows, because CreateItem leaves a cell unfilled while the
        // callback is null.
        _fillFunc = fillFunc;
    }

    //在后面添加一个Item
    public void AddRect(float height)
    {
        // Appending at key Count keeps the keys contiguous; Resert then shows the new row straight
        // away if it falls in the visible band.
        int index = ItemPosition.Count;
        AddRect(index, height);

        Resert();
        

    }

    //在指定位置索引添加
    public void AddRect(int index, float height)
    {
        //获取当前位置的前一个Item的Y轴的成绩
        float lastHeight = GetLastHeight(index);

        //根据之前Item的Y轴的成绩获取当前新增位置Item的Y轴坐标
        ItemRect itemRect = new ItemRect();
        // Places the row directly under the previous one: a previous row at y -40 with h 30 gives
        // lastHeight 70, so this row gets y -70.
        itemRect.y = -lastHeight;
        itemRect.h = height;
        // Dictionary.Add throws ArgumentException if the index is already used, and later rows are
        // not shifted. This overload also leaves the shown cells as they are, unlike the one that
        // takes only a height.
        ItemPosition.Add(index, itemRect);

        //保存之前整个ScrollRect的高度值并增加此次新增Item的高度值
        float sizeDeltaY = conRectTransform.sizeDelta.y;
        // Keeps the content height equal to the sum of all row heights.
        sizeDeltaY += height;

        //更改整个ScrollRect的高度值
        conRectTransform.sizeDelta = new Vector2(conRectTransform.sizeDelta.x, sizeDeltaY);
    }

    //移除指定位置索引的Item
    public void RemoveRect(int index)
    {
        //获取当前位置Item的高度值
        ItemRect itemRect = ItemPosition[index];

        //更新其后的所有Item的Y轴的坐标值
        int start = index + 1;
        // Later rows move up by the removed height and their keys shift down by one, so the keys
        // stay contiguous from 0.
        int end = ItemPosition.Count;
        // With rows of h 40, 30 and 50 at y 0, -40 and -70, removing index 0 leaves key 0 at y 0
        // and key 1 at y -30, and key 2 is dropped after the loop.
        for (int i = start; i < end; i++)
        {
            ItemRect rect = ItemPosition[i];
            rect.y += itemRect.h;
            ItemPosition[i - 1] = rect;
        }

        //获取整个ScrollRect的最早高度值并削减当前移除Item的高度值
        float sizeDeltaY = conRectTransform.sizeDelta.y;
        // For the same example, the content height goes from 120 to 80.
        sizeDeltaY -= itemRect.h;

        //更改整个ScrollRect的高度值
        conRectTransform.sizeDelta = new Vector2(conRectTransform.sizeDelta.x, sizeDeltaY);

        //移除指定索引的Item
        ItemPosition.Remove(end - 1);
        // Update uses count as the upper limit when extending LineEnd.
        count = ItemPosition.Count;
        // With no row left there is no window to rebuild, so the panel is cleared instead.
        if (count == 0)
        {
            Clear();
            return;
        }

        //根据索引回收并重建显示中的Item模型
        ClearIndex2LineEnd(index);
    }

    //更改指定位置索引的Item的高度值
    public void ChangeRect(int index, float height)
    {
        // The index has to exist; otherwise the lookup throws KeyNotFoundException.
        ItemRect itemRect = ItemPosition[index];

        //将所有的Item的Y轴值上移 上移的位置即为高度差值
        float dHeight = height - itemRect.h;
        // dHeight is the new height minus the old one: a change from 40 to 60 gives 20, which is
        // added to each later row's y and to the content height.
        int start = index + 1;
        int end = ItemPosition.Count;
        for (int i = start; i < end; i++)
        {
            // ItemRect is a class, so changing rect.y edits the stored entry in place without
            // writing it back.
            ItemRect rect = ItemPosition[i];
            rect.y +=  dHeight;
        }

        //获取整个ScrollRect的最早高度值并增加高度差值
        float sizeDeltaY = conRectTransform.sizeDelta.y;
        sizeDeltaY =  sizeDeltaY + dHeight;

        //更改整个ScrollRect的高度值
        conRectTransform.sizeDelta = new Vector2(conRectTransform.sizeDelta.x, sizeDeltaY);

        //更改传入索引Item的高度值
        itemRect.h = height;

        //根据索引移除以后的Item模型和创建新增的高度值模型
        ClearIndex2LineEnd(index);

    }

    //获取指定 位置索引前一个位置的高度值
    public float GetLastHeight(int index)
    {
        // Returns the bottom edge (-y + h) of the row before index, or 0 for index 0 or when that
        // row is missing; a row at y -40 with h 30 gives 70.
        float lastHeight = 0f;
        if (index > 0)
        {
            int lastIndex = index - 1;
            if (ItemPosition.ContainsKey(lastIndex))
            {
                ItemRect itemRect = ItemPosition[lastIndex];
                lastHeight = -itemRect.y + itemRect.h;
            }
        }
        return lastHeight;
    }


    //自身剔除和创建 用们更改添加和删除指定位置索引的Item模型信息
    private void ClearIndex2LineEnd(int index)
    {
        // An edit below the last shown row leaves every shown cell's position and height
        // unchanged.
        if (index > LineEnd)
        {
            return;
        }
        // Every shown cell from index to LineEnd is recycled, because its position or height may
        // have changed.
        for (int i = index; i <= LineEnd; i++)
        {
            if (_showItems.ContainsKey(i))
            {
                RemoveCell(i);
            }
        }
        // When the edit is below the first shown row, the rows above it keep their places, so only
        // LineEnd is recomputed and the cells from index on are recreated; otherwise Resert
        // rebuilds the whole range.
        if (index > LineBegin)
        {
            InitLineEnd();
            for (int i = index; i <= LineEnd; i++)
            {
                if (!_showItems.ContainsKey(i))
                {
                    CreateItem(i);
                }
            }
        }
        else
        {
            Resert();
        }
    }


    /// <summary>
    /// 清理所有
    /// </summary>
    public void Clear()
    {
        // Shown cells go back to the pool rather than being destroyed, so rows added later reuse
        // them.
        foreach (var kvp in _showItems)
        {
            var go = kvp.Value;
            mCellObjCache.Add(go);
            go.SetActiveBetter(false);
        }

        _showItems.Clear();

        ItemPosition.Clear();
        conRectTransform.anchoredPosition = Vector2.zero;
        // Reset together with the scroll position, so the next Update sees no movement.
        _anchorPositionY = 0;
        conRectTransform.sizeDelta = new Vector2(conRectTransform.sizeDelta.x, 0);
        // Minus one stops Update from culling until rows are added again.
        LineBegin = -1;
        LineEnd = -1;
        count = 0;
    }

    #endregion
}
