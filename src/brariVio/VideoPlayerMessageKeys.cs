/*
 * Names the message keys video code uses for login changes, material and render texture updates,
 * and media release.
 */
namespace brariVio
{
    public class VideoPlayerMessageKeys {
       public static string user_LoginStatusChanged = "MessageKeyPassportOptionEnd";

       public static string video_updateMaterialSettings = "video_updateMaterialsettings";

       public static string video_updateRenderTexture = "video_updateRenderTexture";

       public static string video_releaseMediaDone = "video_releaseMediaDone";
    }
}
