/*
 * Each test gets its own TestServer with its recording fabric and disposes it afterwards. The
 * tests cover files and a listing from the html folder next to the binaries, and a token endpoint
 * that accepts only the config password. They also cover an open numbers route and a run of GET
 * routes that drive a whole transfer on the adapter. Three tests cover the places a token may come
 * from and their precedence. The rest check that an adapter failure becomes a 500 naming the
 * action, and that paths with no route fall through to SignalR.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json.Linq;
using PelriDex;
using Xunit;

namespace Backend.Tests
{
    public class WebApiTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public async Task FilesInTheHtmlFolderAreServedAndTheFolderIsListed()
        {
            // The html folder is created under the base directory, where the server looks for
            // static files and lists them.
            var html = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "html")).FullName;
            File.WriteAllText(Path.Combine(html, "page.html"), "<p>hi</p>");

            var file = await _server.Http.GetAsync("page.html");
            Assert.Equal("text/html", file.Content.Headers.ContentType.MediaType);
            Assert.Equal("<p>hi</p>", await file.Content.ReadAsStringAsync());
            Assert.Contains("href=\"/page.html\"", await _server.Http.GetStringAsync(""));
        }

        [Fact]
        public async Task TheTokenEndpointSignsInWithTheConfigCredentialsOnly()
        {
            var good = await _server.PostTokenAsync("1234");
            var body = JObject.Parse(await good.Content.ReadAsStringAsync());
            Assert.Equal("bearer", (string)body["token_type"]);
            // The token lifetime is 8 hours, given in seconds as 28800.
            Assert.Equal(8 * 3600, (int)body["expires_in"]);
            Assert.False(string.IsNullOrEmpty((string)body["access_token"]));
            // Signing in also sets exactly one cookie, which a later test uses as a token source.
            Assert.StartsWith(".AspNet.Cookies=", good.Headers.GetValues("Set-Cookie").Single());

            var bad = await _server.PostTokenAsync("wrong");
            Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
            Assert.Equal("invalid_grant", (string)JObject.Parse(await bad.Content.ReadAsStringAsync())["error"]);
        }

        [Fact]
        public async Task NumbersAreOpenToAll()
        {
            Assert.Equal("[1,2,3,4,5,6,7,8,9,10]", await _server.Http.GetStringAsync("api/numbers"));
        }

        [Fact]
        public async Task ThePhoneApiDrivesTheAdapter()
        {
            var token = await _server.TokenAsync();
            // These routes replay the adapter's transfer flow, then drop 102 and call test/101.
            // Every one must answer 200.
            foreach (var path in new[] { "openline/101", "openline/102", "openline/103", "makecall/101/102", "answer/102",
                "transfer/101/103", "answer/103", "completetransfer/101", "drop/102", "test/101" })
                Assert.Equal(HttpStatusCode.OK, await _server.GetAsync("api/daldaren/" + path, token));

            var states = _server.EventsSnapshot().Select(e => $"{e.Extension} {e.State} {e.Number}").ToList();
            // The expected list ends with the drop's two idle events, so test/101 must raise no
            // call state.
            Assert.Equal(new[] { "101 CS_DIALING 102", "102 CS_RINGING 101", "102 CS_CONNECTED 101", "101 CS_CONNECTED 102",
                "101 CS_LOCAL_HOLD 102", "101 CS_DIALING 103", "103 CS_RINGING 101", "103 CS_CONNECTED 101", "101 CS_CONNECTED 103",
                "101 CS_IDLE 102", "101 CS_IDLE 103", "102 CS_CONNECTED 103", "103 CS_CONNECTED 102", "102 CS_IDLE 103", "103 CS_IDLE 102" }, states);
        }

        [Fact]
        public async Task ThePhoneApiTakesTheTokenFromTheHeaderTheQueryOrACookieAndRefusesWithoutOne()
        {
            var signIn = await _server.PostTokenAsync("1234");
            var token = (string)JObject.Parse(await signIn.Content.ReadAsStringAsync())["access_token"];
            // Only the name=value part of the cookie is kept; its attributes after ';' are
            // dropped.
            var signInCookie = signIn.Headers.GetValues("Set-Cookie").Single().Split(';')[0];

            Assert.Equal(HttpStatusCode.OK, await _server.GetAsync("api/daldaren/openline/101", token));
            Assert.Equal(HttpStatusCode.OK, (await _server.Http.GetAsync("api/daldaren/openline/101?token=" + token)).StatusCode);
            // The header, the query, a BearerToken cookie and the sign-in cookie are each accepted
            // alone.
            foreach (var cookie in new[] { "BearerToken=" + token, signInCookie })
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/daldaren/openline/101");
                request.Headers.Add("Cookie", cookie);
                Assert.Equal(HttpStatusCode.OK, (await _server.Http.SendAsync(request)).StatusCode);
            }
            Assert.Equal(HttpStatusCode.Unauthorized, (await _server.Http.GetAsync("api/daldaren/openline/101")).StatusCode);
            // A token with one extra character is refused just like a request with no token.
            Assert.Equal(HttpStatusCode.Unauthorized, await _server.GetAsync("api/daldaren/openline/101", token + "x"));
        }

        [Fact]
        public async Task AnAdapterFailureAnswers500WithTheAction()
        {
            // Extension 109 has no call here, so the adapter fails, and the response is a 500
            // whose reason phrase names the action.
            var response = await _server.Http.GetAsync("api/daldaren/answer/109?token=" + await _server.TokenAsync());
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("Answer", response.ReasonPhrase);
        }

        [Fact]
        public async Task APathNoRouteMatchesGoesOnDownThePipeline()
        {
            // signalr/ping matches no Web API route, so the request reaches SignalR, which answers
            // with pong.
            Assert.Contains("pong", await _server.Http.GetStringAsync("signalr/ping"));
        }

        [Fact]
        public async Task TheQueryTokenWinsOverTheCookieTokenWhichWinsOverTheHeader()
        {
            // The same context is reused and a source is added at each step. The token starts as
            // the header value it was created with, a cookie then replaces it, and a query
            // replaces that.
            var provider = new QueryStringOAuthBearerAuthenticationProvider();
            var context = new OwinContext();
            var tokenContext = new OAuthRequestTokenContext(context, "header");
            await provider.RequestToken(tokenContext);
            Assert.Equal("header", tokenContext.Token);

            context.Request.Headers["Cookie"] = "BearerToken=cookie";
            await provider.RequestToken(tokenContext);
            Assert.Equal("cookie", tokenContext.Token);

            context.Request.QueryString = new QueryString("token=query");
            await provider.RequestToken(tokenContext);
            Assert.Equal("query", tokenContext.Token);
        }
    }
}
