/*
 * Turns a batch of statistic entities into the form-encoded POST body for the Babel collector. The
 * body holds one shared JSON object of default properties and a JSON array with one object per
 * entity, joined under "cm" and "cu" and sent as msg=<json>. When the debug key is set, posts go
 * to StatisticWorker's debug address. The base URL path is null, so subclasses supply it.
 */
using LitJson;
using ValleTra;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class BabelBaseStatisticWorker : StatisticWorker
{
    public BabelBaseStatisticWorker()
        : base()
    {

    }

    /// <summary>
    /// No path at this level; subclasses such as the act worker return theirs.
    /// </summary>
    protected override string GetUrlPath()
    {
        return null;
    }

    protected override string GetBaseUrl()
    {
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_statistic"))
        {
            return StatisticWorker.DEBUG_MOJING_ADDRESS;
        }
        return "http://stats-collector.example";
    }

    protected override Dictionary<string, string> GetStatisticPostHeader()
    {
        return new Dictionary<string, string>()
        {
            {"Content-Type", "application/x-www-form-urlencoded"}
        };
    }

    protected override string Tag()
    {
        return "BabelBase";
    }

    /// <summary>
    /// Writes the wrapper {"cm":0,"cu":1}, swaps the two digits for placeholder words, then swaps
    /// the placeholders for the prebuilt JSON, so the JSON goes in as raw values and not as quoted
    /// strings. Example: defaults {"p1":"a"} and one entity give {"cm":{"p1":"a"},"cu":[{...}]}.
    /// </summary>
    protected override byte[] buildStatisticPostData(KeyValuePair<string, StatisticEntity>[] entities)
    {
        this.PrintLog("buildStatisticPostData : {0}", entities.Count());

        StringBuilder sbDefault = new StringBuilder();
        JsonWriter writerDefault = new JsonWriter(sbDefault);
        writerDefault.WriteObjectStart();
        WriteDefaultProperties(writerDefault);
        writerDefault.WriteObjectEnd();

        StringBuilder sbData = new StringBuilder();
        JsonWriter writerData = new JsonWriter(sbData);
        writerData.WriteArrayStart();
        foreach (KeyValuePair<string, StatisticEntity> entity in entities)
        {
            writerData.WriteObjectStart();
            this.WriteProperties(writerData, entity.Value);
            writerData.WriteObjectEnd();
        }
        writerData.WriteArrayEnd();

        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("cm");
        writer.Write(0);
        writer.WritePropertyName("cu");
        writer.Write(1);
        writer.WriteObjectEnd();

        string test = sb.ToString();
        // The digits are replaced before any real JSON is inserted, so digits inside the defaults
        // or entity data stay untouched.
        test = test.Replace("0", "cmValue");
        test = test.Replace("1", "cnValue");
        test = test.Replace("cmValue", sbDefault.ToString());
        test = test.Replace("cnValue", sbData.ToString());

        // The JSON follows msg= as is, to match the form-urlencoded header, and the whole body is
        // encoded as UTF-8.
        string postData = string.Format("msg={0}", test);

        return Encoding.UTF8.GetBytes(postData);
    }

    protected override void WriteDefaultProperties(JsonWriter writer)
    {
        StatisticWorker.WriteBabelProperties(writer, BabelUtils.P1());
        StatisticWorker.WriteBabelProperties(writer, BabelUtils.P2());
        StatisticWorker.WriteBabelProperties(writer, BabelUtils.U());
        StatisticWorker.WriteBabelProperties(writer, BabelUtils.PU());
        StatisticWorker.WriteBabelProperties(writer, BabelUtils.Qyidv2());
    }
}
