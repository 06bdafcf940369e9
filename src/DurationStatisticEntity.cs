/// <summary>
/// The constructor ignores pageId and duration and adds no properties.
/// </summary>
internal class DurationStatisticEntity : StatisticEntity
{
    public DurationStatisticEntity(string pageId, long duration)
    {

    }
}
