/*
 * Posts local play records to the bdbf endpoint under the LocalPlay tag, appending the channel
 * name as mkey after the common default properties of every record.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class LocalPlayStatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/v5/vr/bdbf";
        }

        protected override string Tag()
        {
            return "LocalPlay";
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "mkey", GetChannel());
        }

    }
}
