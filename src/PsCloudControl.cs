using static ValleTra.DordatorVideo;

/// <summary>
/// The cloud-control switches for one business (barrage, heat display).
/// </summary>
public class PsCloudControl
{
    private readonly CloudControlData _data;

    public PsCloudControl(CloudControlData data)
    {
        _data = data;
    }

    /// <summary>"1" shows the play count, "2" the heat; anything else shows neither.</summary>
    public string VvHeatEnable() => _data.VvHeatEnable;
    public bool ContentDisplayEnable() => _data.contentDisplayEnable;
    public bool InputBoxEnable() => _data.inputBoxEnable;
    public bool FakeWriteEnable() => _data.fakeWriteEnable;
}
