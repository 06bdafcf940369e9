/// <summary>
/// Records only t, the caller's type number as decimal text.
/// </summary>
internal class EventStatisticEntity : StatisticEntity
{
    public EventStatisticEntity(int pingbackType)
    {
        AddProperties("t", pingbackType.ToString());
    }
}
