// Stand-in for Microsoft.Owin.Security and Microsoft.Owin.Security.Cookies: tickets protected with
// one key per process, and cookie authentication (a SignIn grant for the options' type becomes a
// protected cookie; the cookie sets the request user).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;

namespace Microsoft.Owin.Security
{
    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties ?? new AuthenticationProperties();
        }

        public ClaimsIdentity Identity { get; private set; }
        public AuthenticationProperties Properties { get; private set; }
    }

    /// <summary>
    /// Serializes a ticket, encrypts it and signs it; Unprotect gives null for a text that was not
    /// made here or whose ticket has expired.
    /// </summary>
    internal static class TicketProtector
    {
        /// <summary>
        /// Both keys are random per process, so every issued token and cookie becomes unreadable
        /// when the process restarts, unlike the library, whose default protection on a self host
        /// is DPAPI-based and outlives restarts.
        /// </summary>
        private static readonly byte[] EncryptionKey = RandomBytes(32);
        private static readonly byte[] SigningKey = RandomBytes(32);

        public static string Protect(AuthenticationTicket ticket)
        {
            var plain = new MemoryStream();
            using (var writer = new BinaryWriter(plain))
            {
                writer.Write(ticket.Identity.AuthenticationType);
                WritePairs(writer, ticket.Identity.Claims.Select(c => new KeyValuePair<string, string>(c.Type, c.Value)).ToList());
                WritePairs(writer, ticket.Properties.Dictionary.ToList());
            }
            using (var aes = Aes.Create())
            {
                aes.Key = EncryptionKey;
                var bytes = plain.ToArray();
                var cipher = aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                var data = aes.IV.Concat(cipher).ToArray();
                var signature = new HMACSHA256(SigningKey).ComputeHash(data);
                return Convert.ToBase64String(data.Concat(signature).ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        public static AuthenticationTicket Unprotect(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                var base64 = text.Replace('-', '+').Replace('_', '/');
                var bytes = Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
                var data = bytes.Take(bytes.Length - 32).ToArray();
                if (!new HMACSHA256(SigningKey).ComputeHash(data).SequenceEqual(bytes.Skip(data.Length)))
                    return null;
                using (var aes = Aes.Create())
                {
                    aes.Key = EncryptionKey;
                    aes.IV = data.Take(16).ToArray();
                    var plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
                    using (var reader = new BinaryReader(new MemoryStream(plain)))
                    {
                        var identity = new ClaimsIdentity(reader.ReadString());
                        identity.AddClaims(ReadPairs(reader).Select(p => new Claim(p.Key, p.Value)));
                        var properties = new AuthenticationProperties(ReadPairs(reader).ToDictionary(p => p.Key, p => p.Value));
                        if (properties.ExpiresUtc < DateTimeOffset.UtcNow)
                            return null;
                        return new AuthenticationTicket(identity, properties);
                    }
                }
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }

        private static void WritePairs(BinaryWriter writer, IList<KeyValuePair<string, string>> pairs)
        {
            writer.Write(pairs.Count);
            foreach (var pair in pairs)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value ?? "");
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> ReadPairs(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            var pairs = new List<KeyValuePair<string, string>>();
            for (var i = 0; i < count; i++)
                pairs.Add(new KeyValuePair<string, string>(reader.ReadString(), reader.ReadString()));
            return pairs;
        }
    }
}

namespace Microsoft.Owin.Security.Cookies
{
    public class CookieAuthenticationOptions
    {
        public string AuthenticationType { get; set; } = "Cookies";
        public string CookieName { get; set; }
    }

    internal class CookieAuthenticationMiddleware : OwinMiddleware
    {
        private readonly CookieAuthenticationOptions _options;
        private readonly string _cookieName;

        public CookieAuthenticationMiddleware(OwinMiddleware next, CookieAuthenticationOptions options) : base(next)
        {
            _options = options;
            _cookieName = options.CookieName ?? ".AspNet." + options.AuthenticationType;
        }

        public override Task Invoke(IOwinContext context)
        {
            var ticket = TicketProtector.Unprotect(context.Request.Cookies[_cookieName]);
            if (ticket != null)
                context.Request.User = new ClaimsPrincipal(ticket.Identity);
            context.Response.OnSendingHeaders(_ => SignIn(context), null);
            return Next.Invoke(context);
        }

        private void SignIn(IOwinContext context)
        {
            var grant = context.Authentication.AuthenticationResponseGrant;
            var identity = grant?.Principal.Identities.FirstOrDefault(i => i.AuthenticationType == _options.AuthenticationType);
            if (identity == null)
                return;
            var ticket = new AuthenticationTicket(identity, grant.Properties);
            // Only IssuedUtc is set, so unless the sign-in properties carry ExpiresUtc the cookie
            // ticket never expires; the library sets ExpiresUtc from the options' ExpireTimeSpan,
            // fourteen days by default.
            ticket.Properties.IssuedUtc = DateTimeOffset.UtcNow;
            context.Response.Cookies.Append(_cookieName, TicketProtector.Protect(ticket), new CookieOptions { HttpOnly = true });
        }
    }
}

namespace Owin
{
    public static class CookieAuthenticationExtensions
    {
        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            return app.Use(typeof(CookieAuthenticationMiddleware), options);
        }

        public static void UseExternalSignInCookie(this IAppBuilder app, string externalAuthenticationType)
        {
            // The library also makes this cookie passive with a five-minute lifetime and sets this
            // type as the default sign-in type; here it is active, so its cookie sets the request
            // user, and it never expires.
            app.UseCookieAuthentication(new CookieAuthenticationOptions { AuthenticationType = externalAuthenticationType });
        }
    }
}
