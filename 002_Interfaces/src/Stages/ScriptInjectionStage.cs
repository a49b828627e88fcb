using AngleSharp.Html.Dom;
using Client.SpoofingEngine.Domain;
using Client.SpoofingEngine.Interfaces;
using System.Text.Json;

class ScriptInjectionStage(ISpoofingEngineSettings settings, ILocationInfo locationInfo)
{
    /// <summary>
    /// Puts the generated script first in head, so it runs before the page's own scripts. Where a
    /// lookup was made, the script finds its values in the variable locationInfo.
    /// </summary>
    public void Run(IHtmlDocument document)
    {
        var script = document.CreateElement("script");
        script.TextContent = settings.NeedLookup
            ? $"var locationInfo = {JsonSerializer.Serialize(locationInfo, JsonSerializerOptions.Web)};\n{settings.GeneratedCode.Script}"
            : settings.GeneratedCode.Script;
        document.Head.Prepend(script);
    }
}
