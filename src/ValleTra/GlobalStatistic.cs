/*
 * A single process-wide flag, false until some code sets it.
 */
namespace ValleTra
{
    class GlobalStatistic
    {
        public static bool isInSandboxMenuAnimate = false;
    }    
}
