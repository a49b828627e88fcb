using AngleSharp.Html.Dom;
using Microsoft.AspNetCore.Http;

// Runs the stages on one upstream response and writes the result to the client.
class RequestPipeline(ApplicationState state, HtmlParsingStage htmlParsing, ScriptInjectionStage scriptInjection,
    HtmlRewriteStage htmlRewrite, HeaderRewriteStage headerRewrite, CspHeaderStage cspHeader, DisposalStage disposal)
{
    public async Task RunAsync(HttpContext context, HttpResponseMessage upstream)
    {
        IHtmlDocument document = null;
        try
        {
            var body = await upstream.Content.ReadAsByteArrayAsync();
            if (!state.DummySpoofing)
            {
                // Null for anything but an HTML page, which then skips the HTML stages.
                document = await htmlParsing.RunAsync(upstream);
            }

            if (document != null)
            {
                scriptInjection.Run(document);
                body = htmlRewrite.Run(document);
                cspHeader.Run(upstream);
            }

            headerRewrite.Run(upstream, body.Length, document != null);

            context.Response.StatusCode = (int)upstream.StatusCode;
            foreach (var header in upstream.Headers.NonValidated.Concat(upstream.Content.Headers.NonValidated))
            {
                context.Response.Headers[header.Key] = header.Value.ToArray();
            }

            await context.Response.Body.WriteAsync(body);
        }
        finally
        {
            disposal.Run(document, upstream);
        }
    }
}
