/// <summary>
/// String codes for match state; PsSportSquare picks its id source by comparing with END.
/// </summary>
public class SportState
{
	public const string NOT_BEGIN = "0";
	public const string PLAYING = "1";
	public const string END = "2";
}
