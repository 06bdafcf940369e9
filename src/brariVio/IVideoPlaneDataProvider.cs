namespace brariVio
{
    /// <summary>
    /// What a video plane handler reads its data from; the panorama and live-show providers add
    /// their own members.
    /// </summary>
    public interface IVideoPlaneDataProvider
    {
    }
}
