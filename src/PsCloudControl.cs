using ValleTra;

/// <summary>
/// The feature switches of a cloud-control reply.
/// </summary>
public class PsCloudControl
{
    private readonly DordatorVideo.CloudControlData _data;

    public PsCloudControl(DordatorVideo.CloudControlData data)
    {
        _data = data;
    }

    /// <summary>
    /// "1" shows the play count, "2" the heat.
    /// </summary>
    public string VvHeatEnable()
    {
        return _data.VvHeatEnable;
    }

    public bool ContentDisplayEnable()
    {
        return _data.contentDisplayEnable;
    }

    public bool InputBoxEnable()
    {
        return _data.inputBoxEnable;
    }

    public bool FakeWriteEnable()
    {
        return _data.fakeWriteEnable;
    }
}
