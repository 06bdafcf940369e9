/*
 * Holds a key prefix string for stored preferences about live video preview.
 */
namespace brariVio
{
    public class PlayerPrefStringKeys
    {
        public static string VideoLivePreviewPrefix = "pref_video_live_preview_prefix";
    }
}
