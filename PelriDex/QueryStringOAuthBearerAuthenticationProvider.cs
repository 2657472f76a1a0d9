/*
 * Finds the bearer token for incoming requests in a cookie named BearerToken or in the token query
 * parameter, in place of the Authorization header.
 */
using Microsoft.Owin.Security.OAuth;
using System;
using System.Threading.Tasks;

namespace PelriDex
{
    public class QueryStringOAuthBearerAuthenticationProvider : OAuthBearerAuthenticationProvider
    {
        public override Task RequestToken(OAuthRequestTokenContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var value = context.OwinContext.Request.Cookies["BearerToken"];
            if (!string.IsNullOrEmpty(value))
                context.Token = value;
            
            // This is checked after the cookie, so the query-string token wins when both are
            // present.
            var queryStringToken = context.Request.Query.Get("token");
            if (!string.IsNullOrEmpty(queryStringToken))
                context.Token = queryStringToken;

            // If neither source has a value, Token stays unset and this middleware authenticates
            // nothing for the request.
            return Task.FromResult<object>(null);
        }
    }
}
