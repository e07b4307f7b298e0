namespace CalbeNia.Http
{
    /// <summary>
    /// Request handler delegate
    /// </summary>
    /// <param name="server">Server</param>
    /// <param name="request">Request</param>
    public delegate void HttpServerRequestDelegate(HttpServer server, Request request);
}
