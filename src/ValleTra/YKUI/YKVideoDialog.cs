/*
 * Declares an empty class that has no members or state.
 */
using brariVio;

namespace ValleTra.YKUI
{
    public class YKVideoDialog
    {
    }
}
