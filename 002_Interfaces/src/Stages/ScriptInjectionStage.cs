using AngleSharp.Html.Dom;
using Client.SpoofingEngine.Domain;
using Client.SpoofingEngine.Interfaces;
using System.Text.Json;

class ScriptInjectionStage(ISpoofingEngineSettings settings, ILocationInfo locationInfo)
{
    // First in head, the script runs before the page's own; locationInfo holds the lookup's values.
    public void Run(IHtmlDocument document)
    {
        var script = document.CreateElement("script");
        script.TextContent = settings.NeedLookup
            ? $"var locationInfo = {JsonSerializer.Serialize(locationInfo, JsonSerializerOptions.Web)};\n{settings.GeneratedCode.Script}"
            : settings.GeneratedCode.Script;
        document.Head.Prepend(script);
    }
}
