namespace Client.SpoofingEngine.Domain
{
    internal class GeneratedCode
    {
        public string Script { get; set; }
    }
}
