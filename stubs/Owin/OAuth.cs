// Stand-in for Microsoft.Owin.Security.OAuth: the token endpoint for the password grant, run through
// the provider, and bearer authentication of the tokens it issues.
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json.Linq;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerOptions
    {
        public string AuthenticationType { get; set; } = "Bearer";
        public PathString TokenEndpointPath { get; set; }
        public OAuthAuthorizationServerProvider Provider { get; set; }
        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);
        public bool AllowInsecureHttp { get; set; }
    }

    public class OAuthBearerAuthenticationOptions
    {
        public OAuthBearerAuthenticationProvider Provider { get; set; }
    }

    public abstract class BaseValidatingContext
    {
        protected BaseValidatingContext(IOwinContext context, OAuthAuthorizationServerOptions options)
        {
            Request = context.Request;
            Options = options;
        }

        public IOwinRequest Request { get; private set; }
        public OAuthAuthorizationServerOptions Options { get; private set; }
        public bool IsValidated { get; private set; }

        public bool Validated()
        {
            IsValidated = true;
            return true;
        }

        public void Rejected()
        {
            IsValidated = false;
        }
    }

    public class OAuthValidateClientAuthenticationContext : BaseValidatingContext
    {
        public OAuthValidateClientAuthenticationContext(IOwinContext context, OAuthAuthorizationServerOptions options)
            : base(context, options) { }
    }

    public class OAuthGrantResourceOwnerCredentialsContext : BaseValidatingContext
    {
        public OAuthGrantResourceOwnerCredentialsContext(IOwinContext context, OAuthAuthorizationServerOptions options, string userName, string password)
            : base(context, options)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
        public AuthenticationTicket Ticket { get; private set; }

        public bool Validated(AuthenticationTicket ticket)
        {
            Ticket = ticket;
            return Validated();
        }
    }

    public class OAuthAuthorizationServerProvider
    {
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            return Task.FromResult<object>(null);
        }

        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            return Task.FromResult<object>(null);
        }
    }

    public class OAuthRequestTokenContext
    {
        public OAuthRequestTokenContext(IOwinContext context, string token)
        {
            OwinContext = context;
            Token = token;
        }

        public IOwinContext OwinContext { get; private set; }
        public IOwinRequest Request => OwinContext.Request;
        public string Token { get; set; }
    }

    public class OAuthBearerAuthenticationProvider
    {
        public virtual Task RequestToken(OAuthRequestTokenContext context)
        {
            return Task.FromResult<object>(null);
        }
    }

    internal class OAuthAuthorizationServerMiddleware : OwinMiddleware
    {
        private readonly OAuthAuthorizationServerOptions _options;

        public OAuthAuthorizationServerMiddleware(OwinMiddleware next, OAuthAuthorizationServerOptions options) : base(next)
        {
            _options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            if (context.Request.Path != _options.TokenEndpointPath || context.Request.Method != "POST"
                || !(_options.AllowInsecureHttp || context.Request.IsSecure))
            {
                await Next.Invoke(context);
                return;
            }
            var form = await context.Request.ReadFormAsync();
            var client = new OAuthValidateClientAuthenticationContext(context, _options);
            await _options.Provider.ValidateClientAuthentication(client);
            if (!client.IsValidated)
            {
                await WriteAsync(context, 400, new JObject { ["error"] = "invalid_client" });
                return;
            }
            // Only the password grant is answered here; the library's token endpoint also handles
            // authorization_code, refresh_token, client_credentials and custom grant types, each
            // through its own provider method.
            if (form["grant_type"] != "password")
            {
                await WriteAsync(context, 400, new JObject { ["error"] = "unsupported_grant_type" });
                return;
            }
            var grant = new OAuthGrantResourceOwnerCredentialsContext(context, _options, form["username"], form["password"]);
            await _options.Provider.GrantResourceOwnerCredentials(grant);
            if (!grant.IsValidated || grant.Ticket == null)
            {
                await WriteAsync(context, 400, new JObject { ["error"] = "invalid_grant" });
                return;
            }
            grant.Ticket.Properties.IssuedUtc = DateTimeOffset.UtcNow;
            grant.Ticket.Properties.ExpiresUtc = DateTimeOffset.UtcNow + _options.AccessTokenExpireTimeSpan;
            // The body holds just these three fields; the library also adds a refresh token when
            // one is issued and any extra parameters set in the provider's TokenEndpoint method.
            await WriteAsync(context, 200, new JObject
            {
                ["access_token"] = TicketProtector.Protect(grant.Ticket),
                ["token_type"] = "bearer",
                ["expires_in"] = (long)_options.AccessTokenExpireTimeSpan.TotalSeconds
            });
        }

        private static Task WriteAsync(IOwinContext context, int statusCode, JObject body)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.Headers.Set("Cache-Control", "no-cache");
            return context.Response.WriteAsync(body.ToString(Newtonsoft.Json.Formatting.None));
        }
    }

    internal class OAuthBearerAuthenticationMiddleware : OwinMiddleware
    {
        private readonly OAuthBearerAuthenticationProvider _provider;

        public OAuthBearerAuthenticationMiddleware(OwinMiddleware next, OAuthBearerAuthenticationOptions options) : base(next)
        {
            _provider = options.Provider ?? new OAuthBearerAuthenticationProvider();
        }

        public override async Task Invoke(IOwinContext context)
        {
            var authorization = context.Request.Headers.Get("Authorization");
            var token = authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? authorization.Substring("Bearer ".Length).Trim()
                : null;
            var tokenContext = new OAuthRequestTokenContext(context, token);
            await _provider.RequestToken(tokenContext);
            var ticket = TicketProtector.Unprotect(tokenContext.Token);
            if (ticket != null)
                context.Request.User = new ClaimsPrincipal(ticket.Identity);
            // A 401 from later middleware goes out without a WWW-Authenticate challenge, unlike
            // the library's bearer handler, which appends one; a missing or unreadable token just
            // leaves the request user unset.
            await Next.Invoke(context);
        }
    }
}

namespace Owin
{
    public static class OAuthExtensions
    {
        public static void UseOAuthBearerTokens(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            app.Use(typeof(OAuthAuthorizationServerMiddleware), options);
            app.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions());
        }

        public static IAppBuilder UseOAuthBearerAuthentication(this IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            return app.Use(typeof(OAuthBearerAuthenticationMiddleware), options);
        }
    }
}
