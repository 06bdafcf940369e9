/// <summary>
/// Who asks the cloud control: the video and the statistics page, block and source page sent with
/// the request. default(CloudParam) means "no cloud control".
/// </summary>
public struct CloudParam
{
    public long QpId;
    public string Rpage;
    public string Block;
    public string S2;

    public CloudParam(long qpId, string rpage, string block, string s2)
    {
        QpId = qpId;
        Rpage = rpage;
        Block = block;
        S2 = s2;
    }
}
