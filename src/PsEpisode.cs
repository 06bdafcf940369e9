/*
 * Holds one show's episode list as a sparse, index-addressed cache. Append writes a server page at
 * its start index, fills any gap before it with null placeholders, and tracks the largest known
 * total. Readers ask for a run by index or by episode order. They get null whenever any slot in
 * that run is still a placeholder, which tells them to fetch that page. Copy gives a new list over
 * the same squares, so pages can be added without touching a list already handed out. Order
 * lookups rely on loaded squares being sorted ascending by Order().
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValleTra;
using static ValleTra.DordatorVideo;
using Eppy;

public class PsEpisode
{
    const string TAG = "PsEpisode";
    /// <summary>
    /// Null marks a slot whose page has not been loaded yet; every reader below treats it as a gap.
    /// </summary>
    const PsEpisodeSquare PLACEHOLDER = null;

    public readonly List<PsEpisodeSquare> Data = new List<PsEpisodeSquare>();

	public PsEpisode()
	{
		// -1 means no total is known yet; GetRangeByIndex only clamps to the total when it is
		// positive.
		ServerTotalCount = -1;
	}
    public int FirstOrder { get; private set; }
    public int ServerTotalCount { get; private set; }

	public int Count { get { return Data.Count; } }

    /// <summary>
    /// A copy that takes new pages while readers of this one see it unchanged.
    /// </summary>
    public PsEpisode Copy()
    {
        PsEpisode copy = new PsEpisode();
        // Copies references only, so both lists share the same PsEpisodeSquare objects.
        copy.Data.AddRange(Data);
        copy.FirstOrder = FirstOrder;
        copy.ServerTotalCount = ServerTotalCount;
        return copy;
    }

    public PsEpisodeSquare GetSquareAt(int index)
    {
        return ListUtil.Get(Data, index);
    }

    public PsEpisodeSquare GetEpisodeByQpId(long id)
    {
        if (ListUtil.IsEmpty(Data)) { return null; }

        return Data.FirstOrDefault(
            item => item.QipuId() == id
            );
    }

    public void Append(int serverTotal, List<EpisodeItem> list, int index)
    {
		if (ListUtil.IsEmpty(list)) { return; }
		
        // Pads with placeholders up to the start index, so each item lands at its absolute
        // position. Example: an empty list, index 20 and 10 items give 20 nulls then 10 squares,
        // Count 30.
        if (Data.Count < index)
        {
            for (int i = Data.Count; i < index; i++)
            {
                Data.Add(PLACEHOLDER);
            }
            DordatorLog.LogDebug(TAG, string.Format("PsEpisode#Append add placeholder, index=[{0}, {1})", Data.Count, index));
        }

		int end = index + list.Count;
		for (int n = index; n < end; n++)
		{
			PsEpisodeSquare square = new PsEpisodeSquare(list[n - index]);
			// Slots already present, placeholder or not, are overwritten; later ones are appended.
			if (n < Data.Count)
			{
				Data[n] = square;
			}
			else {
				Data.Add(square);
			}
		}

		// The total never drops below what is held. With Count 30 and serverTotal 50 it is 50;
		// with serverTotal 25 it is 30.
		ServerTotalCount = Data.Count > serverTotal ? Data.Count : serverTotal;
        // Only the first page sets FirstOrder, from its first item.
        if (index == 0)
        {
            FirstOrder = list[0].order;
        }
    }    

    /// <summary>
    /// 获取指定范围内的剧集
    /// </summary>
    /// <returns>The range by order.</returns>
    /// <param name="orderFrom">Order from. >= ?</param>
    /// <param name="orderTo">Order to. <= ?</param>
    public List<PsEpisodeSquare> GetRangeByOrder(int orderFrom, int orderTo)
    {
        List<PsEpisodeSquare> list = new List<PsEpisodeSquare>();
        EppyTuple<int, int> tuple = GetRangeOrderIndex(orderFrom, orderTo);
        int from = tuple.Item1;
        int to = tuple.Item2;

        // Both -1 means no loaded episode has an order inside the range.
        if (from == -1 && to == -1)
        {
            return null;
        }

        for (int i = from; i <= to; i++)
        {
            // A placeholder inside the range makes the whole result null rather than a partial
            // list.
            if (Data[i] != null)
            {
                list.Add(Data[i]);
            }
            else {
                return null;
            }
        }

        return list;
    }

    /// <summary>
    /// 获取指定范围的集数
    /// </summary>
    /// <returns>The range by index.</returns>
    /// <param name="index">下标 >= ?</param>
    /// <param name="count">数量</param>
    public List<PsEpisodeSquare> GetRangeByIndex(int index, int count)
    {
        //处理从服务器获取的总数量比实际资源数量大的情况，如获取后台全局配置的数量等
        if (ServerTotalCount > 0 && ServerTotalCount < index + count)
        {
            // Example: total 25, index 20 and count 10 give count 5. A total at or below index
            // gives a zero or negative count, which yields an empty list when index is within
            // Data.
            count = ServerTotalCount - index;
        }

        List<PsEpisodeSquare> list = new List<PsEpisodeSquare>();
        int listSize = Data.Count;
        // Asking past what is held returns null, as does any placeholder in the run.
        if (index >= listSize || index + count > listSize)
        {
            return null;
        }

        for (int n = index; n < index + count; n++)
        {
            if (Data[n] == null)
            {
                return null;
            }

            list.Add(Data[n]);
        }

        return list;
    }

    EppyTuple<int, int> GetRangeOrderIndex(int orderFrom, int orderTo)
    {
        int indexFrom = -1;
        int indexTo = -1;

        // Forward scan finds the first loaded square with order at or above orderFrom. It skips
        // placeholders and stops early once an order passes orderTo, relying on ascending order.
        for (int i = 0; i < Count; i++)
        {
            if (Data[i] == null) { continue; }

            if (Data[i].Order() > orderTo)
            {
                break;
            }

            if (Data[i].Order() >= orderFrom)
            {
                indexFrom = i; break;
            }
        }

        // Backward scan finds the last loaded square with order at or below orderTo, stopping once
        // orders fall below orderFrom. Example: orders 1..10 and range 3..5 give indices 2 and 4.
        for (int i = Count - 1; i >= 0; i--)
        {
            if (Data[i] == null) { continue; }

            if (Data[i].Order() < orderFrom)
            {
                break;
            }
            if (Data[i].Order() <= orderTo)
            {
                indexTo = i; break;
            }
        }

        return EppyTuple.Create<int, int>(indexFrom, indexTo);
    }
}
