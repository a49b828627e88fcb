namespace Client.SpoofingEngine.Domain
{
    internal class GeneratedCode
    {
        /// <summary>
        /// The profile's generated script, injected into every HTML page.
        /// </summary>
        public string Script { get; set; }
    }
}
