// Stand-in for System.Web.Http.Owin's UseWebApi: the OWIN request goes through HttpServer with the
// OWIN user as its principal; a request that no route matches goes on to the next middleware.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Hosting;
using Microsoft.Owin;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            return app.Use(typeof(WebApiMiddleware), configuration);
        }
    }

    internal class WebApiMiddleware : OwinMiddleware
    {
        private readonly HttpConfiguration _configuration;
        private readonly HttpMessageInvoker _server;

        public WebApiMiddleware(OwinMiddleware next, HttpConfiguration configuration) : base(next)
        {
            _configuration = configuration;
            _server = new HttpMessageInvoker(new HttpServer(configuration));
        }

        public override async Task Invoke(IOwinContext context)
        {
            var request = new HttpRequestMessage(new HttpMethod(context.Request.Method), context.Request.Uri)
            {
                Content = new StreamContent(context.Request.Body)
            };
            foreach (var header in context.Request.Headers)
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            // No OWIN context or environment is attached to the request message, unlike the
            // library's adapter, which stores it so that Web API code can reach the OWIN context.
            request.SetRequestContext(new HttpRequestContext
            {
                Configuration = _configuration,
                Principal = context.Request.User,
                VirtualPathRoot = "/"
            });
            var response = await _server.SendAsync(request, context.Request.CallCancelled);
            if (response.StatusCode == HttpStatusCode.NotFound && request.Properties.ContainsKey(HttpPropertyKeys.NoRouteMatched))
            {
                await Next.Invoke(context);
                return;
            }
            context.Response.StatusCode = (int)response.StatusCode;
            context.Response.ReasonPhrase = response.ReasonPhrase;
            var headers = response.Content == null ? response.Headers : response.Headers.Concat(response.Content.Headers);
            foreach (var header in headers)
                context.Response.Headers.AppendValues(header.Key, header.Value.ToArray());
            if (response.Content != null)
                await response.Content.CopyToAsync(context.Response.Body);
        }
    }
}
