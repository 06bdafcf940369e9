/// <summary>
/// Records a startup pingback with the caller's type number as t and the consecutive startup day
/// count as days. It carries the same IDs and OS version as the quit event, with fixed tm "0" and
/// is_spt "2".
/// </summary>
internal class EventStartupStatisticEntity : StatisticEntity
{
    public EventStartupStatisticEntity(int pingbackType, int continueStartupDays)
    {
        AddProperties("t", pingbackType.ToString());
        AddProperties("days", continueStartupDays.ToString());
        AddProperties("Iqid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetIQID());
        AddProperties("biqid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetBIQID());
        AddProperties("rid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetRID());
        AddProperties("os", StatisticWorker.GetOSVersion());
        AddProperties("tm", "0");
        AddProperties("is_spt", "2");
    }
}
