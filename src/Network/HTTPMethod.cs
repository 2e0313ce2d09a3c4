namespace ValleRia.Network
{
    /// <summary>
    /// HTTP request methods; UNKNOWN stands for any other method string.
    /// </summary>
    public enum HTTPMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        UNKNOWN
    }
}
