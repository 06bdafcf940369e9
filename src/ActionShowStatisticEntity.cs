/*
 * Records show pingbacks: t "22" for a page shown from a parent page, and t "21" for a block shown
 * on a page, each with bstp.
 */
using System.Collections.Generic;

internal class ActionShowStatisticEntity : StatisticEntity
{
    /// <summary>
    /// The parent page, block and seat go into s2, s3 and s4 in that order, and are added even when
    /// null.
    /// </summary>
    public ActionShowStatisticEntity(string rpage, string parentRpage, string parentBlock, string parentRseat)
    {
        AddProperties("t", "22");
        AddProperties("rpage", rpage);
        AddProperties("s2", parentRpage);
        AddProperties("s3", parentBlock);
        AddProperties("s4", parentRseat);
        AddProperties("bstp", "0");
    }

    public ActionShowStatisticEntity(string block, string rpage)
    {
        AddProperties("t", "21");
        AddProperties("block", block);
        AddProperties("rpage", rpage);
        AddProperties("bstp", "0");
    }

    public ActionShowStatisticEntity(string block, string rpage, string CRtype)
    {
        AddProperties("t", "21");
        AddProperties("block", block);
        AddProperties("rpage", rpage);
        AddProperties("c_rtype", CRtype);
        AddProperties("bstp", "0");
    }

    public ActionShowStatisticEntity(string block, string rpage, string CRtype, Dictionary<string, string> custom, string bstp = "0")
    {
        AddProperties("t", "21");
        AddProperties("block", block);
        AddProperties("rpage", rpage);
        // Unlike the three-argument overload, bstp comes before c_rtype, and c_rtype is skipped
        // when null or empty; custom entries with empty keys are skipped too.
        AddProperties("bstp", bstp);

        if(!string.IsNullOrEmpty(CRtype))
        {
            AddProperties("c_rtype", CRtype);
        }
        if(custom != null)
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
}
