class CspHeaderStage
{
    private const string PolicyHeader = "Content-Security-Policy";

    // Removes the policy when it restricts scripts, since it would block the injected one.
    public void Run(HttpResponseMessage upstream)
    {
        if (upstream.Headers.TryGetValues(PolicyHeader, out var policies)
            && policies.Any(policy => policy.Contains("script-src") || policy.Contains("default-src")))
        {
            upstream.Headers.Remove(PolicyHeader);
        }
    }
}
