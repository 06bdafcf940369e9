using System;
using System.Collections.Generic;

/// <summary>
/// The pingback values a recommended item carries (bucket, area, event, theme and the item's own
/// id, rank, source, channel and VIP flag), handed on to the statistics it shows up in.
/// </summary>
[Serializable]
public class PsPingback
{
    public string Bucket { get; set; }
    public string Area { get; set; }
    public string EventId { get; set; }
    public string ThemeId { get; set; }
    public string QpId { get; set; }
    public string Rank { get; set; }
    public string Source { get; set; }
    public string ChannelId { get; set; }
    public string Vip { get; set; }

    /// <summary>
    /// The value under one of the per-item statistics keys (r_rank, r_aidlist, r_cid, r_isVip,
    /// r_source); empty for any other key.
    /// </summary>
    public string GetValue(string key)
    {
        switch (key)
        {
            case "r_rank": return Rank;
            case "r_aidlist": return QpId;
            case "r_cid": return ChannelId;
            case "r_isVip": return Vip;
            case "r_source": return Source;
            default: return string.Empty;
        }
    }

    /// <summary>The block-level values of a shown block (no per-item keys).</summary>
    public Dictionary<string, string> ToT21Dict()
    {
        return new Dictionary<string, string>
        {
            { "bkt", Bucket ?? string.Empty },
            { "r_area", Area ?? string.Empty },
            { "e", EventId ?? string.Empty },
        };
    }

    /// <summary>The values of a click on one item.</summary>
    public Dictionary<string, string> ToT20Dict()
    {
        Dictionary<string, string> dict = ToT21Dict();
        dict.Add("r_rank", Rank ?? string.Empty);
        dict.Add("r_source", Source ?? string.Empty);
        dict.Add("r", QpId ?? string.Empty);
        return dict;
    }

    public Dictionary<string, string> ToBabelDict()
    {
        Dictionary<string, string> dict = ToT20Dict();
        dict.Add("r_themeid", ThemeId ?? string.Empty);
        dict.Add("c1", ChannelId ?? string.Empty);
        return dict;
    }
}
