using AngleSharp;
using AngleSharp.Html.Dom;
using System.Text;

class HtmlRewriteStage
{
    public byte[] Run(IHtmlDocument document)
    {
        foreach (var meta in document.QuerySelectorAll("meta[http-equiv='Content-Security-Policy' i]"))
        {
            meta.Remove();
        }

        return Encoding.UTF8.GetBytes(document.ToHtml());
    }
}
