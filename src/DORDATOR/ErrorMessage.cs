namespace DORDATOR
{
    /// <summary>
    /// Result codes of the server requests: 0 is success, a reply that fails its own code check
    /// is a server error, and 13 is the transport's time-out (the request library's code).
    /// </summary>
    public enum ErrorMessage
    {
        Success = 0,
        PassportServerError = 1,
        SocketTimeout = 13,
    }
}
