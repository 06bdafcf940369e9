// Stand-in for engine namespaces the program imports without using their types: one type each for UnityEngine.VR and UnityEngine.Assertions.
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
