class HeaderRewriteStage
{
    private static readonly string[] HopByHopHeaders =
        { "Connection", "Keep-Alive", "Proxy-Authenticate", "Proxy-Connection", "TE", "Trailer", "Transfer-Encoding", "Upgrade" };

    /// <summary>
    /// Drops the headers that belong to the upstream connection; for a rewritten page, makes the
    /// length and charset those of the new UTF-8 body.
    /// </summary>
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
