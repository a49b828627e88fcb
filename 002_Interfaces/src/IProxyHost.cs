interface IProxyHost
{
    /// <summary>
    /// Listens on 127.0.0.1 at the profile's OperationPort until the process is stopped.
    /// </summary>
    Task StartAsync();
}
