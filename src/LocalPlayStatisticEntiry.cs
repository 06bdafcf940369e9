/// <summary>
/// Records a local playback pingback with t "13" and thirteen caller strings added in parameter
/// order, each under a key spelled like its parameter, from name and size to video and audio, null
/// or empty values included.
/// </summary>
internal class LocalPlayStatisticEntiry : StatisticEntity
{
    public LocalPlayStatisticEntiry(string name, string size, string ext, string height, string width, string vra, string pv, string ptp, string vtm, string ptm, string vs, string video, string audio)
    {
        AddProperties("t", "13");
        AddProperties("name", name);
        AddProperties("size", size);
        AddProperties("ext", ext);
        AddProperties("height", height);
        AddProperties("width", width);
        AddProperties("vra", vra);
        AddProperties("pv", pv);
        AddProperties("ptp", ptp);
        AddProperties("vtm", vtm);
        AddProperties("ptm", ptm);
        AddProperties("vs", vs);
        AddProperties("video", video);
        AddProperties("audio", audio);
    }
}
