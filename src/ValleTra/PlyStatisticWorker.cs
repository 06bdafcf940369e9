/*
 * Posts play records to the ply endpoint under the Ply tag, appending the channel name as mkey
 * after the common default properties of every record.
 */
using ValleTra;
using LitJson;

namespace ValleTra
{
    class PlyStatisticWorker : StatisticWorker
    {
        protected override string GetUrlPath()
        {
            return "/v5/all/ply";
        }

        protected override string Tag()
        {
            return "Ply";
        }

        protected override void WriteDefaultProperties(JsonWriter writer)
        {
            base.WriteDefaultProperties(writer);
            WriteProperties(writer, "mkey", GetChannel());
        }

    }
}
