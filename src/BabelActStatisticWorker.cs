/*
 * Configures the Babel base worker to post to the "/act" path, with its own log tag and its own
 * send threshold.
 */
using ValleTra;

public class BabelActStatisticWorker : BabelBaseStatisticWorker
{
    public BabelActStatisticWorker()
        : base()
    {

    }

    protected override string GetUrlPath()
    {
        return "/act";
    }

    protected override string Tag()
    {
        return "BabelAct";
    }

    /// <summary>
    /// Returns 1 while the debug_statistic key is set, otherwise 20.
    /// </summary>
    protected override int ThresholdSendEntityCount()
    {
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_statistic"))
        {
            return 1;
        }
        return 20;
    }

    protected override void WriteDefaultProperties(LitJson.JsonWriter writer)
    {
        base.WriteDefaultProperties(writer);
    }
}
