using brariVio;
using ValleTra.Logic;
using ValleTra.Localization;
using ValleTra.Statistics;
using Utils.VR.FROMUTILS;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class YKVideoDialog
    {
    }
}
