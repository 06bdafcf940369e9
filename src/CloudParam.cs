/// <summary>
/// What a cloud-control request is asked for: the video, the page and block it is shown in, and
/// the page it came from. The default value means no cloud control is asked.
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
