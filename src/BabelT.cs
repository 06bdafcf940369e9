/*
 * String-valued event type codes, one constant for each kind of Babel event such as startup, quit,
 * click or page show.
 */
using ValleTra;

public class BabelT
{
    public const string StartUp = "3";
    public const string Quit = "14";
    public const string PageShow = "22";
    public const string PageHold = "30";
    public const string BlockShow = "21";
    public const string ContentShow = "36";
    public const string Click = "20";
}
