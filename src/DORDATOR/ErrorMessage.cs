namespace DORDATOR
{
    /// <summary>
    /// Result codes of the server requests: 0 is success, a reply that fails its own code check
    /// is a server error, and 28 is the transport's time-out.
    /// </summary>
    public enum ErrorMessage
    {
        Success = 0,
        PassportServerError = 1,
        SocketTimeout = 28,
    }
}
