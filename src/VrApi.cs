using ValleTra;

/// <summary>
/// The device API: registers this device with the VR server (RequestIvrReg) and keeps what the
/// server answers: the api key that the request headers and the player carry, and the register
/// info (upgrade notice, start pictures). Uuid is the channel uuid the registration sends.
/// </summary>
public class VrApi
{
    private static readonly VrApi _inst = new VrApi();

    public static VrApi GetVrApi()
    {
        return _inst;
    }

    public bool IsVrApiInit { get; private set; }

    public string ApiKey { get; private set; }

    public DordatorVideo.DeviceRegisterInfo DeviceRegisterInfo { get; private set; }

    public string Uuid
    {
        get { return VRServiceManager.GetSystemInfoService().ChannelUuid; }
    }

    /// <summary>
    /// param is the device type the registration sends. Returns the request's code: 0 when the
    /// server registered the device.
    /// </summary>
    public int Initialize(object param)
    {
        SystemInfoService info = VRServiceManager.GetSystemInfoService();
        DordatorVideo.SetClientVersion(info.AppVersionName);
        DordatorVideo.RequestIvrReg request = new DordatorVideo.RequestIvrReg(info.MacAddress, info.DeviceId, info.AppVersionName, Uuid, (int)param);
        int ret = request.Request();
        if (ret == 0)
        {
            DeviceRegisterInfo = request.Response() as DordatorVideo.DeviceRegisterInfo;
            ApiKey = DeviceRegisterInfo.apiKey;
            DordatorVideo.SetApiKey(ApiKey);
            IsVrApiInit = true;
        }
        return ret;
    }

    public int Uninitialize()
    {
        IsVrApiInit = false;
        return 0;
    }

    /// <summary>
    /// Fetches the watch history again (ProxyServer uploads the local records first) and tells the
    /// history view with the SyncRecordsDone message.
    /// </summary>
    public void SyncRecords()
    {
        ProxyServer.Inst.PrepareRecordHistory(ProxyServer.Inst.GetToken(), (token, ret) =>
        {
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnSyncRecordsDone, ret);
        });
    }
}
