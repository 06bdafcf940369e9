/// <summary>
/// Records a focus pingback with t "23" and the duration as decimal text under c_fcstm; the first
/// constructor also adds the control, block and page ids, the second only vr_cj and duration.
/// </summary>
internal class ActionFocuseStatisticEntity : StatisticEntity
{
    public ActionFocuseStatisticEntity(string ctrlId, string block, string pageId, long duration, string vr_cj)
    {
        AddProperties("t", "23");
        AddProperties("rseat", ctrlId);
        AddProperties("block", block);
        AddProperties("rpage", pageId);
        AddProperties("c_fcstm", duration.ToString());
        AddProperties("vr_cj", vr_cj);
    }

    public ActionFocuseStatisticEntity(string vr_cj, long duration)
    {
        AddProperties("t", "23");
        AddProperties("vr_cj", vr_cj);
        AddProperties("c_fcstm", duration.ToString());
    }
}
