/// <summary>
/// Records a quit pingback: the caller's type number becomes t, duration becomes tm and the
/// hardware check result becomes is_spt, followed by three IDs from the system info service and the
/// OS version.
/// </summary>
internal class EventQuitStatisticEntity : StatisticEntity
{
    public EventQuitStatisticEntity(int pingbackType, long duration, string checkHardwareResult)
    {
        AddProperties("t", pingbackType.ToString());
        AddProperties("tm", duration.ToString());
        AddProperties("is_spt", checkHardwareResult);
        AddProperties("Iqid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetIQID());
        AddProperties("biqid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetBIQID());
        AddProperties("rid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetRID());
        AddProperties("os", StatisticWorker.GetOSVersion());
    }
}
