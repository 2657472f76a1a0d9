/*
 * Issues OWIN OAuth tokens for the resource-owner password grant. Any client is accepted, and the
 * user name and password go to the injected authenticator. On success, a bearer ticket carrying
 * the user name is issued, and a cookie identity is also signed in on the same request.
 * CreateProperties builds the extra properties attached to that ticket.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.OAuth;

namespace PelriDex
{
    public class ApplicationOAuthProvider : OAuthAuthorizationServerProvider
    {
        /// <summary>
        /// Checks user name and password pairs; it is set once in the constructor.
        /// </summary>
        private readonly IAuthenticator _authenticator;

        public ApplicationOAuthProvider(IAuthenticator authenticator)
        {
            _authenticator = authenticator;
        }

        public override Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // The client is validated without inspecting any client id or secret, so every caller
            // reaches the password grant step.
            context.Validated();

            return base.ValidateClientAuthentication(context);
        }

        public override Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            // A false result rejects the grant, so no ticket or cookie is created.
            var isValid = _authenticator.CheckCredentials(context.UserName, context.Password);
            if (!isValid)
            {
                context.Rejected();
                return base.GrantResourceOwnerCredentials(context);
            }

            // The same two claims go into two identities: this one uses the server options'
            // authentication type and becomes the bearer ticket, while the one typed "Cookies" is
            // signed in for the cookie middleware.
            var oAuthIdentity = new ClaimsIdentity(context.Options.AuthenticationType);
            oAuthIdentity.AddClaim(new Claim("sub", context.UserName));
            oAuthIdentity.AddClaim(new Claim("name", context.UserName));

            var cookiesIdentity = new ClaimsIdentity("Cookies");
            cookiesIdentity.AddClaim(new Claim("sub", context.UserName));
            cookiesIdentity.AddClaim(new Claim("name", context.UserName));

            var properties = CreateProperties(context.UserName);
            var ticket = new AuthenticationTicket(oAuthIdentity, properties);
            context.Validated(ticket);

            // Signs in the cookie identity during the token request itself, alongside the bearer
            // ticket validated above.
            context.Request.Context.Authentication.SignIn(cookiesIdentity);

            return base.GrantResourceOwnerCredentials(context);
        }

        public static AuthenticationProperties CreateProperties(string userName)
        {
            // Only the user name is stored, under the key userName.
            IDictionary<string, string> data = new Dictionary<string, string>
            {
                { "userName", userName }
            };
            return new AuthenticationProperties(data);
        }
    }
}
