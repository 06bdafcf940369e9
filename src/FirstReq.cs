/// <summary>
/// Asks ProxyServer for metadata about an id and reports the outcome through handler, with
/// IsSuccess true only for status 0. Each request takes a fresh token, and callbacks carrying any
/// other token are ignored.
/// </summary>
public class FirstReq
{
    public Handler handler;

    uint _token;
    public long QpId;
    bool IsSuccess;

    public FirstReq()
    {
    }

    public void PrepareRecommend(long qpId)
    {
        _token = ProxyServer.Inst.GetToken();
        QpId = qpId;
        ProxyServer.Inst.PrepareIvrMeta(_token, PrepareDoneCallback, QpId, true);
    }

    public void PrepareDoneCallback(uint token, int status)
    {
        if (token == _token)
        {
            // Status 11 starts the offline request instead of reporting; its new token makes late
            // callbacks for this request ignored.
            if (status == 11)
            {
                PrepareGetDetailOffline(QpId);
                return;
            }
            IsSuccess = status == 0;
            // handler must be assigned before a callback arrives.
            handler(this);
        }
    }

    public void PrepareGetDetailOffline(long qpId)
    {
        QpId = qpId;
        _token = ProxyServer.Inst.GetToken();
        ProxyServer.Inst.PrepareOfflineMeta(_token, PrepareDoneOfflineCallback, QpId, 0L);
    }

    public void PrepareDoneOfflineCallback(uint token, int status)
    {
        if (token == _token)
        {
            IsSuccess = status == 0;
            handler(this);
        }
    }

    public delegate void Handler(FirstReq msg);
}
