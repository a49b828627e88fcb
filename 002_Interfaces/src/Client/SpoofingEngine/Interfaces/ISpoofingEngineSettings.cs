using System;
using Client.SpoofingEngine.Domain;

namespace Client.SpoofingEngine.Interfaces
{
    internal interface ISpoofingEngineSettings
    {
        Guid ProfileId { get; set; }

        GeneratedCode GeneratedCode { get; set; }

        string ProxyConnectionType { get; set; }

        Server ProxyServer { get; set; }

        /// <summary>
        /// ushort limits the local port to 0–65535, so no range check is needed for larger values.
        /// </summary>
        ushort OperationPort { get; set; }

        bool NeedLookup { get; set; }

        /// <summary>
        /// Takes its values from another settings object and returns an ISpoofingEngineSettings.
        /// </summary>
        ISpoofingEngineSettings Update(ISpoofingEngineSettings settings);
    }
}
