/*
 * Sport page that opens three sport views on show and, while it is the active page, disables the
 * sandbox menu and listens for joystick cancel messages so it can report a back action to the
 * sport statistics. OnHide and OnClose undo both settings; OnBack restores them and logs the page
 * view again, relying on the base class to reshow the views.
 */
using ValleTra;
using ValleTra.YKUI;

public class YKSportPage : YKBasePage {
	public YKSportPage() : base() {}

	public override void OnShow(ViewData data)
	{
		base.OnShow(data);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowPage();
        SandBoxManager.GetInstance.SetMenuEnable(false);
        RegisterGlobalCancel(true);
        OpenView(data);
	}

    /// <summary>
    /// Overload of the base OpenView that a subclass can override to open a different set of views.
    /// </summary>
    protected virtual void OpenView(ViewData data)
    {
        OpenView(YKViewType.SportTags, data);
        OpenView(YKViewType.SportStarted, data);
        OpenView(YKViewType.SportPreview, data);
    }

    /// <summary>
    /// Skips reporting while the current page shows a pop view; that page need not be this one.
    /// </summary>
    private void OnGlobalCancel(object msg)
    {
        if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop())
        {
            return;
        }
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().OnControlBack();
    }

    public override void OnHide()
    {
        SandBoxManager.GetInstance.SetMenuEnable(true);
        RegisterGlobalCancel(false);
        base.OnHide();
    }

    public override void OnClose()
    {
        SandBoxManager.GetInstance.SetMenuEnable(true);
        RegisterGlobalCancel(false);
        base.OnClose();
    }

    public override void OnBack()
    {
        SandBoxManager.GetInstance.SetMenuEnable(false);
        RegisterGlobalCancel(true);
        YKStatisticMgr.GetInstance().GetSportSecondaryStatistic().ShowPage();
        base.OnBack();
    }

    private void RegisterGlobalCancel(bool register) {
        if (register)
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
        }
        else
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
        }
    }
}
