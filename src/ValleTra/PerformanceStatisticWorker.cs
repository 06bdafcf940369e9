/*
 * Posts performance records to the same err path as the error worker but under the Perf tag, which
 * gives it its own save file, and appends the OS summary, the channel as mkey and t=0.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class PerformanceStatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/v5/all/err";
        }

        protected override string Tag()
        {
            return "Perf";
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "os", GetOS());
            WriteProperties(writer, "mkey", GetChannel());
            WriteProperties(writer, "t", "0");
        }
    }
}
