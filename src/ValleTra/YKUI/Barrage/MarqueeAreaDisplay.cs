/*
 * Splits a rectangle of the given width and height into num horizontal rows, numbered from 0 at
 * the top, and tracks which marquee comments currently sit in each row. A caller picks a row with
 * DiscriminateArea, which asks the newest comment in each row whether a text of a given length may
 * follow it. The caller then registers the comment with AddSingleArea, which also returns its
 * start and end points. When a comment finishes, OnFinishCallback removes it from its row list.
 * ChangeAreaDisplay rescales the rows but keeps their contents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI.Barrage
{
    /// <summary>
    /// 设置弹幕的区域的数目以及弹幕之间的距离用来计算弹幕的所放的区域以及弹幕滚动的Y值
    /// </summary>
    public class MarqueeAreaDisplay
    {
        /// <summary>
        /// 固定间距
        /// </summary>
        private readonly float distance = 10;
        /// <summary>
        /// 固定宽度
        /// </summary>
        private float width;
        /// <summary>
        /// 固定高度
        /// </summary>
        private float height;
        /// <summary>
        /// 弹幕显示区域的高度
        /// </summary>
        private float tempHeight;
        /// <summary>
        /// 单个弹幕的宽度
        /// </summary>
        private float tempWidth;
        /// <summary>
        /// 弹幕数量
        /// </summary>
        private int num;

        /// <summary>
        /// 区域放置的弹幕 层数<弹幕列表>
        /// </summary>
        Dictionary<int, List<IBarrageMarqueeDisplay>> areaRegion = new Dictionary<int, List<IBarrageMarqueeDisplay>>();



        /// <summary>
        /// 换算弹幕区域使用对象
        /// </summary>
        /// <param name="width">总宽度</param>
        /// <param name="height">总高度</param>
        /// <param name="num">弹幕数量</param>
        public MarqueeAreaDisplay(float width,float height,int num)
        {
            areaRegion.Clear();
            this.width = width;
            this.height = height;
            // Row height and width are the totals divided by num, so num must be positive; for
            // example, height 400 with num 4 gives rows 100 high.
            this.tempHeight = height / num;
            this.tempWidth = width / num;
            this.num = num;
            // Creates one empty list for each key from 0 to num-1; DiscriminateArea, Add and
            // Remove rely on exactly these keys being present.
            for(int i = 0; i<num; i++)
            {
                List<IBarrageMarqueeDisplay> list = new List<IBarrageMarqueeDisplay>();
                list.Clear();
                areaRegion.Add(i, list);
            }
        }

        /// <summary>
        /// 清空显示列表
        /// </summary>
        public void OnClearDisplay()
        {
            // Empties each row list but keeps the rows, so new comments can still be placed.
            foreach (List<IBarrageMarqueeDisplay> list in this.areaRegion.Values)
            {
                list.Clear();
            }
        }

        /// <summary>
        /// 暂时改弹幕的宽度高度实验弹幕是的飘过
        /// </summary>
        /// <param name="width">总宽度</param>
        /// <param name="height">总高度</param>
        public void ChangeAreaDisplay(float width,float height)
        {
            // Only the sizes change; num, the row lists and the comments already moving keep their
            // values, so the new geometry applies to later placements only.
            this.width = width;
            this.height = height;
            this.tempHeight = height / num;
            this.tempWidth = width / num;
        }

        /// <summary>
        /// 根据弹幕缩放比例获取该层弹幕字体大小
        /// </summary>
        /// <param name="zoomFactor">该条弹幕缩放比例(zoomFactor [0, 1])</param>
        /// <param name="fontSize">返回该条弹幕的字体大小(fontSize {10,11,12,13,14})</param>
        public void GetSingleFontSize(float zoomFactor, ref int fontSize)
        {
            // The bands are half-open except the last, so 1.0 maps to 14. A zoomFactor below 0 or
            // above 1 matches no band and leaves fontSize as the caller passed it; for example,
            // 0.5 gives 12.
            if (0.0f <= zoomFactor && zoomFactor < 0.2)
            {
                fontSize = 10;
            }
            if (0.2 <= zoomFactor && zoomFactor < 0.4)
            {
                fontSize = 11;
            }
            if (0.4 <= zoomFactor && zoomFactor < 0.6)
            {
                fontSize = 12;
            }
            if (0.6 <= zoomFactor && zoomFactor < 0.8)
            {
                fontSize = 13;
            }
            if (0.8 <= zoomFactor && zoomFactor <= 1.0)
            {
                fontSize = 14;
            }
        }

        /// <summary>
        /// 区域判断方式 根据弹幕列表和固定宽度进行区域判断,区域从上往下
        /// </summary>
        /// <param name="textLength">文字长度</param>
        /// <param name="num">区域</param>
        /// <returns>是否在固定区内</returns>
        public bool DiscriminateArea(int textLength,ref int num)
        {
            // The new list is never read, because TryGetValue overwrites value on every iteration.
            List<IBarrageMarqueeDisplay> value = new List<IBarrageMarqueeDisplay>();
            for (int i = 0; i < this.num; i++)
            {
                if (areaRegion.TryGetValue(i, out value))
                {
                    // Add appends, so the last entry is the most recently placed comment in the
                    // row; only that one is checked, because any new comment would follow directly
                    // behind it.
                    if (value.Count > 0)
                    {
                        IBarrageMarqueeDisplay tempdata = value[value.Count - 1];
                        if (tempdata.IsPutDate(textLength))
                        {
                            num = i;
                            return true;
                        }
                    }
                    else
                    {
                        // An empty row always accepts, so rows fill from the top: row 0 is taken
                        // before row 1 is even looked at.
                        num = i;
                        return true;
                    }
                }
            }
            // When no row fits, num is left unchanged and the caller gets false.
            return false;
        }

        /// <summary>
        /// 区域判断方式 根据弹幕列表和固定宽度进行区域判断,
        /// </summary>
        /// <param name="textLength">文字长度</param>
        /// <param name="limitColumn">限定向下N行开始判断</param>
        /// <param name="num">区域</param>
        /// <returns>是否在固定区内</returns>
        public bool DiscriminateArea(int textLength, int limitColumn, ref int num)
        {
            List<IBarrageMarqueeDisplay> value = new List<IBarrageMarqueeDisplay>();
            // Scans only the first limitColumn rows, capped at the row count; for example,
            // limitColumn 2 with 4 rows checks rows 0 and 1, and a limitColumn of 0 or less always
            // returns false.
            int maxColumn = Mathf.Min(limitColumn, areaRegion.Count);
            for (int i = 0; i < maxColumn; i++)
            {
                if (areaRegion.TryGetValue(i, out value))
                {
                    if (value.Count > 0)
                    {
                        IBarrageMarqueeDisplay tempdata = value[value.Count - 1];
                        if (tempdata.IsPutDate(textLength))
                        {
                            num = i;
                            return true;
                        }
                    }
                    else
                    {
                        num = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 新增弹幕管理
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="tempSingle">标记的区域位</param>
        public void Add(int key, IBarrageMarqueeDisplay tempSingle)
        {
            List<IBarrageMarqueeDisplay> tempQueue;
            if (areaRegion.TryGetValue(key, out tempQueue))
            {
                // Adding the same comment twice to a row is refused and only logged, so each
                // comment appears at most once per row.
                if (!tempQueue.Contains(tempSingle))
                {
                    tempQueue.Add(tempSingle);
                }
                else
                {
                    DordatorLog.LogInfo("error: tempQueue", key);
                }
            }
            else
            {
                // An area outside 0..num-1 is logged and ignored.
                DordatorLog.LogInfo("error: key", key);
            }
        }

        /// <summary>
        /// Places a comment in a row: it enters at the right edge and leaves at the left, at the
        /// row's height.
        /// </summary>
        public void AddSingleArea(IBarrageMarqueeDisplay tempSingle, int area, ref Vector3 initialPostion, ref Vector3 endPostion)
        {
            Add(area, tempSingle);
            // The y value is the same for start and end, so the comment moves only horizontally
            // within its row.
            float y = CountHeight(area);
            // Positions are centred on the area: x runs from +width/2 to -width/2. SingleAreaCtrl
            // then pushes the end further left by the text length.
            initialPostion = new Vector3(this.width / 2, y, 0);
            endPostion = new Vector3(-this.width / 2, y, 0);
        }

        /// <summary>
        /// 在区域中移除
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="tempSingle">标记的区域位</param>
        public void Remove(int key, IBarrageMarqueeDisplay tempSingle)
        {
            List<IBarrageMarqueeDisplay> tempQueue;
            if (areaRegion.TryGetValue(key, out tempQueue))
            {
                if (tempQueue.Contains(tempSingle))
                {
                    // Removal is by reference; a comment that is not in this row is only logged.
                    tempQueue.Remove(tempSingle);
                }
                else
                {
                    DordatorLog.LogInfo("error: tempQueue", key);
                }
            }
            else
            {
                DordatorLog.LogInfo("error: key", key);
            }
        }

        /// <summary>
        /// 通知完成
        /// </summary>
        /// <param name="param"></param>
        public void OnFinishCallback(object param)
        {
            // Matches the Action<object> signature that SingleAreaCtrl.NotifyFinish stores. The
            // SingleInfo it sends carries the row the comment was placed in, so the comment is
            // removed from that row's list.
            if (param is SingleAreaCtrl.SingleInfo)
            {
                SingleAreaCtrl.SingleInfo info = (SingleAreaCtrl.SingleInfo)param;
                Remove(info.area, info.singleAreaCtrl);
            }
        }

        /// <summary>
        /// 截取高度
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        private float CountHeight(int area)
        {
            ///[height*num/2(画布一半长度) - (?个Tips * 每个Tips高) - (10)]
            double temp = (this.tempHeight * this.num) / 2 - (area * this.tempHeight) - this.distance;
            // tempHeight*num equals the total height, so the result is the top edge minus area
            // rows minus the 10-unit gap; for example, height 400 with num 4 gives 190 for row 0,
            // 90 for row 1 and -110 for row 3.
            return (float)temp;
        }
    }
}
