/*
 * Builds the OWIN pipeline for the Web API. AppendConfiguration maps attribute and conventional
 * routes and swaps in the custom assembly resolver and controller activator. It then registers
 * cookie, OAuth token-server and bearer middleware before Web API itself. The adapter and
 * authenticator passed to the constructor end up in the controller activator and the OAuth
 * provider.
 */
using Microsoft.Owin.Security.OAuth;
using Microsoft.Owin.Security.Cookies;
using Owin;
using System;
using System.Web.Http;
using System.Web.Http.Dispatcher;

namespace PelriDex
{
    public class RanderWebApi : IOwinHandler, IDisposable
    {
        private readonly IRanComAdapter _ranCom;
        private readonly IAuthenticator _authenticator;

        public RanderWebApi(IRanComAdapter ranCom, IAuthenticator authenticator)
        {
            _ranCom = ranCom;
            _authenticator = authenticator;
        }

        public void AppendConfiguration(Owin.IAppBuilder app)
        {
            var config = new HttpConfiguration();

            // Attribute routes such as those under api/daldaren are mapped before the conventional
            // route, which serves controllers like NumbersController at api/numbers.
            config.MapHttpAttributeRoutes();
            config.Routes.MapHttpRoute(
                name: "Default",
                routeTemplate: "api/{controller}/{customerID}",
                defaults: new { customerID = RouteParameter.Optional }
            );
            
            var resolver = new CustomAssemblyResolver();
            // Without this replacement, Web API would scan every loaded assembly for controllers.
            config.Services.Replace(typeof(IAssembliesResolver), resolver);

            var activator = new ControllerActivator(_ranCom);
            config.Services.Replace(typeof(IHttpControllerActivator), activator);

            app.UseCookieAuthentication(new CookieAuthenticationOptions());
            app.UseExternalSignInCookie("ExternalCookie");

            // Tokens come from the /Token path and expire after 8 hours; AllowInsecureHttp lets
            // that endpoint answer over plain HTTP.
            var oAuthServerOptions = new OAuthAuthorizationServerOptions()
            {
                TokenEndpointPath = new Microsoft.Owin.PathString("/Token"),
                Provider = new ApplicationOAuthProvider(_authenticator),
                AccessTokenExpireTimeSpan = TimeSpan.FromHours(8),
                AllowInsecureHttp = true
            };
            app.UseOAuthBearerTokens(oAuthServerOptions);

            // Token can also be transmitted via cookie or query string
            app.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions
            {
                Provider = new QueryStringOAuthBearerAuthenticationProvider()
            });

            // Registered last so that all authentication middleware has run before controllers
            // check [Authorize].
            app.UseWebApi(config);
        }

        /// <summary>
        /// The class holds no resources of its own to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
