/*
 * An empty class with no members and no base type beyond object.
 */
namespace ValleTra.ThreeD.Widgets
{
    public class ThreeDWidget
    {
    }
}
