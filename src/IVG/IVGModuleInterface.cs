/*
 * Smallest module contract: implementers expose only ShutDown.
 */
using static IVG.QYIVGUIMessageDefine;

namespace IVG
{
    public interface IVGModuleInterface
    {
        void ShutDown();
    }
}
