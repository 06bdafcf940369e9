/*
 * Holds one search keyword and the local time it was stored, with equality and hashing based only
 * on the keyword.
 */
using System;
using System.Collections.Generic;
using ValleTra.Utils;

public class PsSearchHistory
{
    public PsSearchHistory()
    {
    }
    public PsSearchHistory(string keyword)
    {
        this.keyword = keyword;
        this.cacheTime = DateTime.Now;
    }
    public string keyword { get; set; }

    public DateTime cacheTime { get; set; }

    public override bool Equals(object obj)
    {
        PsSearchHistory o = obj as PsSearchHistory;
        if (o == null)
        {
            return false;
        }
        // Entries with the same keyword but different cacheTime compare equal, so lists and sets
        // treat them as one entry.
        return this.keyword == o.keyword;
    }

    public override int GetHashCode()
    {
        return -1834187100 + EqualityComparer<string>.Default.GetHashCode(keyword);
    }

}
