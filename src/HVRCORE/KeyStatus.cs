/*
 * Four key states; default(KeyStatus) is KeyDown, value 0.
 */
namespace HVRCORE
{
    internal enum KeyStatus
    {
        KeyDown = 0,
        KeyUp = 1,
        KeyPressed = 2,
        KeyRelease = 3
    }
}
