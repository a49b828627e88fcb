/// <summary>
/// Run-time state that the startup worker sets and the request pipeline reads.
/// </summary>
class ApplicationState
{
    /// <summary>
    /// When set, traffic is still routed but no response is altered.
    /// </summary>
    public bool DummySpoofing { get; set; }
}
