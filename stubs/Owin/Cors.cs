// Stand-in for Microsoft.Owin.Cors: CorsOptions.AllowAll lets any origin in and answers preflights.
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.Cors;

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        public static CorsOptions AllowAll { get; } = new CorsOptions();
    }

    internal class CorsMiddleware : OwinMiddleware
    {
        /// <summary>
        /// The options are never read, so every request gets the AllowAll behaviour whatever is
        /// passed in, unlike the library, whose middleware applies the policy the options supply.
        /// </summary>
        public CorsMiddleware(OwinMiddleware next, CorsOptions options) : base(next) { }

        public override Task Invoke(IOwinContext context)
        {
            var origin = context.Request.Headers.Get("Origin");
            if (origin == null)
                return Next.Invoke(context);
            context.Response.Headers.Set("Access-Control-Allow-Origin", origin);
            context.Response.Headers.Set("Access-Control-Allow-Credentials", "true");
            var method = context.Request.Headers.Get("Access-Control-Request-Method");
            if (context.Request.Method != "OPTIONS" || method == null)
                return Next.Invoke(context);
            context.Response.Headers.Set("Access-Control-Allow-Methods", method);
            var headers = context.Request.Headers.Get("Access-Control-Request-Headers");
            if (headers != null)
                context.Response.Headers.Set("Access-Control-Allow-Headers", headers);
            return Task.FromResult(0);
        }
    }
}

namespace Owin
{
    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return app.Use(typeof(CorsMiddleware), options);
        }
    }
}
