/// <summary>
/// Android phone statistics service: Initialize and Uninitialize return the base class results,
/// while the startup, quit and app-launch hooks have empty bodies, so those events are dropped.
/// </summary>
public class AndroidCellPhoneStatisticService : CommonStatisticService
{
    public AndroidCellPhoneStatisticService()
        : base()
    {
    }

    public override int Initialize(object param)
    {
        return base.Initialize(param);
    }

    public override int Uninitialize()
    {
        return base.Uninitialize();
    }

    public override void OnEventStartup(string eventId, int continueStartupDays)
    {
    }

    public override void OnEventQuit(string eventId, long duration)
    {
    }

    public override void OnAppLaunch()
    {
    }

}
