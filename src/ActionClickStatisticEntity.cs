/*
 * Turns a click into pingback properties with t fixed at "20". Every constructor first calls
 * AddItems, which adds the shared fields. It then adds its own extras after them, such as c_rtype
 * or caller-supplied pairs. The overloads differ in whether rseat, position or both are recorded,
 * and in whether vr_cj, qpid and s_token or a custom bstp are passed.
 */
using System.Collections.Generic;

internal class ActionClickStatisticEntity : StatisticEntity
{
    /// <summary>
    /// Chooses which seat fields AddItems records: RSEAT adds only rseat, POSITION adds only
    /// position, and RSEAT_POSTION adds both.
    /// </summary>
    public enum Pingback_Type
    {
        RSEAT,
        POSITION,
        RSEAT_POSTION
    }

    public ActionClickStatisticEntity(string rpage, string block, string rseat, bool useRseat, string vr_cj, string qpid, string s_token)
    {
        // The rseat string is passed as both rseat and position, so when useRseat is false the
        // position field carries the rseat value; for example, rseat "play" with useRseat false
        // yields position=play and no rseat key.
        AddItems(rpage, block, rseat, rseat, useRseat ? Pingback_Type.RSEAT : Pingback_Type.POSITION, vr_cj, qpid, s_token);
    }

    public ActionClickStatisticEntity(string rpage, string block, string rseat, string postion, string vr_cj, string qpid, string s_token)
    {
        AddItems(rpage, block, rseat, postion, Pingback_Type.RSEAT_POSTION, vr_cj, qpid, s_token);
    }

    public ActionClickStatisticEntity(string rpage, string block, string rseat, string postion, string vr_cj, string qpid, string s_token, string c_rtype)
    {
        AddItems(rpage, block, rseat, postion, Pingback_Type.RSEAT_POSTION, vr_cj, qpid, s_token);
        // c_rtype is added even when null or empty, unlike the optional fields inside AddItems.
        AddProperties("c_rtype", c_rtype);
    }

    public ActionClickStatisticEntity(string rpage, string block, string rseat, string postion, string vr_cj, string qpid, string s_token, string c_rtype, Dictionary<string, string> custom)
    {
        AddItems(rpage, block, rseat, postion, Pingback_Type.RSEAT_POSTION, vr_cj, qpid, s_token);
        AddProperties("c_rtype", c_rtype);
        if (custom != null)
        {
            foreach (KeyValuePair<string, string> item in custom)
            {
                // Entries with a null or empty key are skipped; values are added as they are, even
                // when null.
                if (!string.IsNullOrEmpty(item.Key))
                {
                    AddProperties(item.Key, item.Value);
                }
            }
        }
    }

    public ActionClickStatisticEntity(string rpage, string block, string rseat, Dictionary<string, string> custom, string bstp = "0")
    {
        // Type RSEAT records only rseat, so the second rseat argument goes unused; passing null
        // for vr_cj, qpid and s_token makes AddItems leave those keys out.
        AddItems(rpage, block, rseat, rseat, Pingback_Type.RSEAT, null, null, null, bstp);
        if (custom != null)
        {
            foreach (var item in custom)
            {
                if (!string.IsNullOrEmpty(item.Key))
                {
                    AddProperties(item.Key, item.Value);
                }
            }
        }
    }

    public ActionClickStatisticEntity(string rpage, string block, string rseat, string postion, Dictionary<string, string> custom, string bstp = "0")
    {
        AddItems(rpage, block, rseat, postion, Pingback_Type.RSEAT_POSTION, null, null, null, bstp);
        if (custom != null)
        {
            foreach (var item in custom)
            {
                if (!string.IsNullOrEmpty(item.Key))
                {
                    AddProperties(item.Key, item.Value);
                }
            }
        }
    }

    /// <summary>
    /// Adds the base fields in a fixed order: t, rpage, block, the seat fields chosen by type, then
    /// any non-empty optional fields, then bstp last. rpage and block are added even when null.
    /// </summary>
    private void AddItems(string rpage, string block, string rseat, string position, Pingback_Type type, string vr_cj = null, string qpid = null, string s_token = null, string bstp = "0")
    {
        AddProperties("t", "20");
        AddProperties("rpage", rpage);
        AddProperties("block", block);
        switch (type)
        {
            case Pingback_Type.RSEAT:
                AddProperties("rseat", rseat);
                break;
            case Pingback_Type.POSITION:
                AddProperties("position", position);
                break;
            case Pingback_Type.RSEAT_POSTION:
                AddProperties("rseat", rseat);
                AddProperties("position", position);
                break;
        }
        if (!string.IsNullOrEmpty(vr_cj))
        {
            AddProperties("vr_cj", vr_cj);
        }
        if (!string.IsNullOrEmpty(qpid))
        {
            AddProperties("qpid", qpid);
        }
        if (!string.IsNullOrEmpty(s_token))
        {
            AddProperties("s_token", s_token);
        }
        // bstp is always added; callers that omit it get "0".
        AddProperties("bstp", bstp);
    }
}
