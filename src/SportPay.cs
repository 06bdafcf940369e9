/// <summary>
/// String codes for sport pay kinds: buy, VIP and free.
/// </summary>
public class SportPay
{
	public const string BUY = "A";
	public const string VIP = "B";
	public const string FREE = "C";
}
