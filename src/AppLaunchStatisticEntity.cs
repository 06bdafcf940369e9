/*
 * Records an app launch pingback with t "3", the OS version, the channel name, a fixed is_spt of
 * "2" and three IDs fetched from the system info service.
 */
using System.Collections.Generic;

internal class AppLaunchStatisticEntity : StatisticEntity
{
    public AppLaunchStatisticEntity()
    {
        // The inherited list is replaced with a new empty one first, so anything it held before is
        // dropped.
        mPropertyList = new List<KeyValuePair<string, string>>();
        AddProperties("os", StatisticWorker.GetOSVersion());
        AddProperties("tm", "??");
        AddProperties("t", "3");
        AddProperties("days", "??");
        AddProperties("mkey", global::ValleTra.VRServiceManager.GetSystemInfoService().ChannelName);
        AddProperties("is_spt", "2");
        AddProperties("Iqid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetIQID());
        AddProperties("biqid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetBIQID());
        AddProperties("rid", global::ValleTra.VRServiceManager.GetSystemInfoService().GetRID());
    }
}
