namespace Client.SpoofingEngine.Domain
{
    internal class LocationInfo : ILocationInfo
    {
        public string Ip { get; set; }

        public string TimeZone { get; set; }
    }
}
