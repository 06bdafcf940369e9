using QYIVGUIMessageDefine;
using QYIVGTimeSeries;

namespace IVG
{
    public interface IVGModuleInterface
    {
        void ShutDown();
    }
}
