/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
namespace ValleTra
{
    public class InteractiveCommomInfo
    {
        public InteractiveCommomInfo()
        {
        }
    }
}
