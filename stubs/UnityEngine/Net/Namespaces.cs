// Stand-in for engine types the program names but never calls into: TouchScreenKeyboardType, and one type each for the namespaces it imports unused (UnityEngine.VR, UnityEngine.Assertions).
namespace UnityEngine
{
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
