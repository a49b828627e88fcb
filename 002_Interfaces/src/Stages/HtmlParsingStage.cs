using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;

class HtmlParsingStage
{
    public async Task<IHtmlDocument> RunAsync(HttpResponseMessage upstream)
    {
        if (upstream.Content.Headers.ContentType?.MediaType != "text/html")
        {
            return null;
        }

        return new HtmlParser().ParseDocument(await upstream.Content.ReadAsStringAsync());
    }
}
