// Stand-in for the Unity engine: the types the program's scripts use, written from their callers.
namespace UnityEngine
{
}
