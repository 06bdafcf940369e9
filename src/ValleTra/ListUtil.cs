/*
 * Null-tolerant helpers for List<T>. A null list counts as empty, and Add, Insert, GetRange and
 * Get return quietly, or give null or default, on bad input instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace ValleTra{
    public static class ListUtil
    {

	    public static int Size<T>(this List<T> list) 
        {
		    return list == null ? 0 : list.Count;
	    }

	    public static bool IsEmpty<T>(this List<T> list) 
        {
		    return list == null || 0 == list.Count;
	    }

	    public static bool IsNotEmpty<T>(this List<T> list) 
        {
		    return list != null && 0 < list.Count;
	    }

	    public static void Add<T>(List<T> source,T added)
        {
		    if(source == null || added == null)
			    return;
		
			source.Add (added);
	    }
	
	    /// <summary>
	    /// A negative index is ignored, but an index above Count still throws from List.Insert.
	    /// </summary>
	    public static void Insert<T>(List<T> source, int index, T added)
	    {
		    if( index < 0 || source == null || added == null )
			    return ;
		
		    source.Insert(index,added);
	    }
	
	    /// <summary>
	    /// Clamps count to the items that remain: with 5 items, index 3 and count 10 returns items
	    /// 3 and 4. Any bad argument gives null, not an empty list.
	    /// </summary>
	    public static List<T> GetRange<T>(List<T> source, int index, int count)
	    {
		    if( index < 0 || count <= 0 || IsEmpty(source) ) 
			    return null ;
		
		    if( index >= source.Count ){
			    return null;
		    }

		    if( index + count > source.Count ){
			    count = source.Count - index;
		    }
		
		    return source.GetRange(index,count);
	    }
	
	    /// <summary>
	    /// Returns default(T) for a null list or an out-of-range index, which cannot be told apart
	    /// from a stored default value.
	    /// </summary>
	    public static T Get<T>(this List<T> list, int index)
	    {
		    if( index >= 0 && IsNotEmpty(list) && index < list.Count) {
			    return list[index];
		    }else{
			    return default(T);
		    }
	    }

	    public static List<T> ValueOf<T>(T model){
		    List<T> array = new List<T>(1);
		    array.Add(model);
		    return array;
	    }
    }
}
