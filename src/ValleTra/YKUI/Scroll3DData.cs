/*
 * Maps display positions to pages. indexAry holds, for each position, an offset into
 * mPageDataList. GetPageByIndex and GetCurrentIndex read that mapping forwards. GetItemAtIndex and
 * GetItemAtIndexByPageId search it backwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace ValleTra.YKUI
{
    public class Scroll3DData
    {
        public List<PsPage> mPageDataList = new List<PsPage>();
        public List<int> indexAry;

        /// <summary>
        /// Returns null instead of throwing when indexAry is unset, the position is out of range,
        /// or the stored offset is past the page list; with indexAry [2, 0, 1], position 0 yields
        /// mPageDataList[2].
        /// </summary>
        public PsPage GetPageByIndex(int index)
        {
            if (this.indexAry != null && index >= 0 && index < this.indexAry.Count)
            {
                int indexValue = indexAry[index];
                if (mPageDataList != null && indexValue < mPageDataList.Count)
                {
                    return mPageDataList[indexValue];
                }
            }

            return null;
        }

        public int GetCurrentIndex(int index)
        {
            if (this.indexAry == null || this.indexAry.Count == 0 || index >= indexAry.Count)
            {
                DordatorLog.LogError("selectfilm", $"dev : indexAry Error : ({indexAry}) index = ({index})");
            }
            return indexAry[index];
        }

        public int GetItemAtIndex(int itemValue)
        {
            int index = indexAry.IndexOf(itemValue);

            return index;
        }

        /// <summary>
        /// Finds the first page with the id, then returns the display position holding its offset,
        /// or -1 when no page matches or no position holds it.
        /// </summary>
        public int GetItemAtIndexByPageId(int pageId)
        {
            for (int i = 0; i < mPageDataList.Count; i++)
            {
                if (mPageDataList[i].Id() == pageId)
                {
                    return GetItemAtIndex(i);
                }
            }
            return -1;
        }
    }
}
