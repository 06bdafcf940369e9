/*
 * Posts performance records to the qos path under the Perf2 tag, appending the OS summary, the
 * channel as mkey, t=11 and ct=perf after the common default properties of every record.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class Performance2StatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/qos";
        }

        protected override string Tag()
        {
            return "Perf2";
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "os", GetOS());
            WriteProperties(writer, "mkey", GetChannel());
            WriteProperties(writer, "t", "11");
            WriteProperties(writer, "ct", "perf");
        }

    }
}
