/// <summary>
/// Keys of the technical statistics shared by several pages.
/// </summary>
public class CommonStatisticKeys
{
    // Time from the home box's start of loading to its scene being ready.
    public const string StatisticMainpageSceneload = "vr_mainpage_sceneload";
}
