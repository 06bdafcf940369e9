/*
 * Posts error records to the err endpoint under the Err tag with a send threshold of one, so each
 * added entity starts a send unless one is running, and appends the OS summary and t=0.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class ErrStatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/v5/all/err";
        }

        protected override string Tag()
        {
            return "Err";
        }

        protected override int ThresholdSendEntityCount()
        {
            return 1;
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "os", GetOS());
            WriteProperties(writer, "t", "0");
        }
    }
}
