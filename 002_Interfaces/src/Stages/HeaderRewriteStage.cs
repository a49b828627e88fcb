class HeaderRewriteStage
{
    private static readonly string[] HopByHopHeaders =
        { "Connection", "Keep-Alive", "Proxy-Authenticate", "Proxy-Connection", "TE", "Trailer", "Transfer-Encoding", "Upgrade" };

    // Drops the upstream connection's headers; a rewritten page gets its new length and charset.
    public void Run(HttpResponseMessage upstream, long bodyLength, bool rewritten)
    {
        foreach (var header in HopByHopHeaders)
        {
            upstream.Headers.Remove(header);
        }

        if (rewritten)
        {
            upstream.Content.Headers.ContentLength = bodyLength;
            upstream.Content.Headers.ContentType.CharSet = "utf-8";
        }
    }
}
