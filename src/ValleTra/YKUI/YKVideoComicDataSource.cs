/*
 * Backs a looping scroll list of episodes: the scroll view reads the count and asks for each entry
 * by index, while outside callers refill the whole list at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using YKLoopScrollRectFrameWork;
namespace ValleTra.YKUI
{
    public class YKVideoComicDataSource : YKBaseDataSource
    {
        public List<PsEpisodeSquare> list = new List<PsEpisodeSquare>();
        public override void ProvideData(Transform transform, int dataIndex)
        {

        }
        public override int GetDataCount()
        {
            return list.Count;
        }
        public override object GetProvideData(int idx)
        {
            if (idx >= 0 && idx < list.Count)
            {
                return list[idx];
            }

            return null;
        }

        /// <summary>
        /// This replaces the contents rather than appending to them: a list of 3 refilled with 2
        /// entries ends up with 2.
        /// </summary>
        public void AddRange(List<PsEpisodeSquare> dataList)
        {
            list.Clear();
            list.AddRange(dataList);
        }

        public void Clear()
        {
            list.Clear();
        }
    }
}
