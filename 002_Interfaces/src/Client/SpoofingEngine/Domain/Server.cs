namespace Client.SpoofingEngine.Domain
{
    // The profile's upstream proxy; Login stays null when it needs none.
    internal class Server
    {
        public string Host { get; set; }

        public ushort Port { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }
    }
}
