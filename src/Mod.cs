/// <summary>
/// String constants for mod values; BabelUtils.MOD sends cn_s.
/// </summary>
public class Mod
{
    public const string tw_s = "tw_s";
    public const string tw_t = "tw_t";
    public const string cn_s = "cn_s";
    public const string cn_t = "cn_t";
}
