class ApplicationState
{
    // When set, traffic is still routed but no response is altered.
    public bool DummySpoofing { get; set; }
}
