/*
 * Splits an IvrMetaInfo's contentByMonth string into a list of one-entry dictionaries, one per
 * '#'-separated block, keyed by the block's first space-separated token.
 */
using System.Collections.Generic;

/// <summary>
/// 虚拟旅游VR视频扩展方法
/// </summary>
namespace ValleTra
{
    public static class IvrMetaInfoEx
    {
        /// <summary>
        /// Returns null when the string is null or empty, or when no block has two or more tokens,
        /// since the list is created only for the first usable block; e.g. "3 a b#4 c#x" gives
        /// [{3:[a,b]}, {4:[c]}], and x is dropped.
        /// </summary>
        public static List<Dictionary<string, List<string>>> SerializeContentByMonth(this DordatorVideo.IvrMetaInfo metaInfo)
        {
            List<Dictionary<string, List<string>>> contentByMonth = null;
            if (string.IsNullOrEmpty(metaInfo.contentByMonth))
            {
                return null;
            }
            string[] blocks = metaInfo.contentByMonth.Split('#');
            foreach (string block in blocks)
            {
                string[] infos = block.Split(' ');
                if (infos.Length >= 2)
                {
                    string month = infos[0];
                    if (contentByMonth == null)
                    {
                        contentByMonth = new List<Dictionary<string, List<string>>>();
                    }
                    // A new dictionary per block means a repeated month gives two entries instead
                    // of a duplicate-key exception.
                    Dictionary<string, List<string>> temp = new Dictionary<string, List<string>>();
                    List<string> values = new List<string>();
                    values.AddRange(infos);
                    values.RemoveAt(0);
                    temp.Add(month, values);
                    contentByMonth.Add(temp);
                }
            }
            return contentByMonth;
        }
    }
}
