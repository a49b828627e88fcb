using Client.SpoofingEngine.Interfaces;

namespace Client.SpoofingEngine.Domain
{
    internal class SpoofingEngineSettings : ISpoofingEngineSettings
    {
        public Guid ProfileId { get; set; }

        public GeneratedCode GeneratedCode { get; set; }

        public string ProxyConnectionType { get; set; }

        public Server ProxyServer { get; set; }

        public ushort OperationPort { get; set; }

        public bool NeedLookup { get; set; }

        public ISpoofingEngineSettings Update(ISpoofingEngineSettings settings)
        {
            ProfileId = settings.ProfileId;
            GeneratedCode = settings.GeneratedCode;
            ProxyConnectionType = settings.ProxyConnectionType;
            ProxyServer = settings.ProxyServer;
            OperationPort = settings.OperationPort;
            NeedLookup = settings.NeedLookup;
            return this;
        }
    }
}
