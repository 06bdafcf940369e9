using System.Collections.Generic;

/// <summary>
/// The statistics a card or an item carries from the server, handed on with its show and click
/// records: the card's bucket, area, event and theme, and the item's id, rank, source, channel
/// and vip flag.
/// </summary>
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
    /// The value under one of the per-item keys the show statistics join (r_rank, r_aidlist,
    /// r_cid, r_isVip, r_source); empty when the key is unknown or the value unset.
    /// </summary>
    public string GetValue(string key)
    {
        string value;
        switch (key)
        {
            case "r_rank": value = Rank; break;
            case "r_aidlist": value = QpId; break;
            case "r_cid": value = ChannelId; break;
            case "r_isVip": value = Vip; break;
            case "r_source": value = Source; break;
            default: ToBabelDict().TryGetValue(key, out value); break;
        }
        return value ?? string.Empty;
    }

    /// <summary>
    /// Every value that is set.
    /// </summary>
    public Dictionary<string, string> ToBabelDict()
    {
        Dictionary<string, string> dict = ToT21Dict();
        Add(dict, "r", QpId);
        Add(dict, "rank", Rank);
        Add(dict, "source", Source);
        Add(dict, "c1", ChannelId);
        Add(dict, "vip", Vip);
        return dict;
    }

    /// <summary>
    /// The values of a click on an item.
    /// </summary>
    public Dictionary<string, string> ToT20Dict()
    {
        return ToBabelDict();
    }

    /// <summary>
    /// The card's values, for a card shown.
    /// </summary>
    public Dictionary<string, string> ToT21Dict()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        Add(dict, "bkt", Bucket);
        Add(dict, "area", Area);
        Add(dict, "e", EventId);
        Add(dict, "theme", ThemeId);
        return dict;
    }

    private static void Add(Dictionary<string, string> dict, string key, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            dict[key] = value;
        }
    }
}
