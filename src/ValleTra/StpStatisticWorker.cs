/*
 * Posts stp records under the Stp tag with a send threshold of one, so each AddToCache call starts
 * a send unless one is already running, and appends the OS summary and the channel as mkey.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class StpStatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/v5/all/stp";
        }

        protected override string Tag()
        {
            return "Stp";
        }

        protected override int ThresholdSendEntityCount()
        {
            return 1;
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "os", GetOS());
            WriteProperties(writer, "mkey", GetChannel());
        }

    }
}
