/*
 * Configures the base worker for the act endpoint under the Act tag, appending pru, a fixed mod
 * value and the channel name as mkey after the common default properties of every record.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class ActStatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/v5/alt/act";
        }

        protected override string Tag()
        {
            return "Act";
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "pru", GetPru());
            WriteProperties(writer, "mod", "cn_s");
            WriteProperties(writer, "mkey", GetChannel());
        }

    }
}
