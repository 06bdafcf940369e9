/*
 * Constant strings that name normal and panorama stream selections.
 */
namespace brariVio
{
    public class VideoStreamSelectedType
    {
        public const string NORMAL = "Normal_Video_Selected_Stream";

        public const string PANORAMA = "Panorama_Video_Selected_Stream";
    }
}
