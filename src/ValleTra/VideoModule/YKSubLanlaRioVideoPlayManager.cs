using ValleTra.YKUI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Play manager of the live-show rooms; the live-show console binds it as the source of its
    /// room functions.
    /// </summary>
    public class YKSubLanlaRioVideoPlayManager : YKSubVideoPlayBaseManager, ILanlaRioTaskeSource, ILanlaRioVoiceSource,
        ILanlaRioChangeSource, ILanlaRioDisplaytSource
    {
    }
}
