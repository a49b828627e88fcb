namespace Client.SpoofingEngine.Domain
{
    internal interface ILocationInfo
    {
        string Ip { get; set; }

        string TimeZone { get; set; }
    }
}
