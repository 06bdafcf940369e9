namespace DORDATOR.LanlaRio
{
    /// <summary>
    /// The live-show user's requests; LoginService makes one on first use.
    /// </summary>
    public partial class LanlaRioUser
    {
    }
}
