class DisposalStage
{
    public void Run(IDisposable document, HttpResponseMessage upstream)
    {
        document?.Dispose();
        upstream.Dispose();
    }
}
