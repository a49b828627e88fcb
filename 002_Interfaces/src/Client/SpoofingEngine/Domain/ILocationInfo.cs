namespace Client.SpoofingEngine.Domain
{
    /// <summary>
    /// What the lookup found for the profile's exit: its address and time zone.
    /// </summary>
    internal interface ILocationInfo
    {
        string Ip { get; set; }

        string TimeZone { get; set; }
    }
}
