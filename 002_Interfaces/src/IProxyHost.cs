interface IProxyHost
{
    // Listens on 127.0.0.1 at the profile's OperationPort until the process is stopped.
    Task StartAsync();
}
