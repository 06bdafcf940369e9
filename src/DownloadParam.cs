/// <summary>
/// What an offline metadata download works on (ProxyServer.DownloadMetaData and the crux parts).
/// </summary>
public class DownloadParam
{
    public long QpId;
    public long AlbumId;
    public CloudParam CloudParam;
    public bool ForceDownload;

    public DownloadParam(long qpId, long albumId, CloudParam cloudParam, bool forceDownload)
    {
        QpId = qpId;
        AlbumId = albumId;
        CloudParam = cloudParam;
        ForceDownload = forceDownload;
    }
}
