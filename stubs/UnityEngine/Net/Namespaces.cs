// Stand-in for engine types the program names but never calls into: TouchScreenKeyboardType, and one type each for the namespaces it imports unused (UnityEngine.VR, UnityEngine.Assertions).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, Social = 8, Search = 9 }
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
