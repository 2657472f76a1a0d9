/*
 * Starts the back end for the tests. It writes config.xml with a free loopback port and calls
 * RanderWebBuilder.Create, passing itself as the fabric unless one is given. As the fabric, it
 * hooks every adapter it creates so that call states are recorded under a lock. Helpers get tokens
 * with the config password, send bearer GETs, and open SignalR connections wrapped in HubClient.
 * Parallel runs are disabled because tests share one config.xml in the working folder and some of
 * them change the current directory or Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using PelriDex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// The back end as Program starts it, from a config.xml on a free port in the working folder;
    /// without a fabric given, the adapter that the default fabric makes is kept, with the call
    /// states it raises.
    /// </summary>
    internal sealed class TestServer : IRanderWebComponentsFabric, IDisposable
    {
        private readonly RanderWebBuilder _builder;
        private readonly List<CallStateChangedEventArgs> _events = new List<CallStateChangedEventArgs>();

        public TestServer(IRanderWebComponentsFabric fabric = null)
        {
            // WriteConfig must run before Create, because the back end reads the port and
            // credentials from that file.
            Url = $"http://127.0.0.1:{WriteConfig()}/";
            // Cookies are off so that a Set-Cookie from the token endpoint is never sent back.
            // Each request then carries only the token it is given, which the 401 checks rely on.
            Http = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = new Uri(Url) };
            _builder = RanderWebBuilder.Create(fabric ?? this);
        }

        public string Url { get; }
        public HttpClient Http { get; }

        public IRanComAdapter CreateRancom(string server, string userName, string password)
        {
            var adapter = new DefaultRanderWebComponentsFabric().CreateRancom(server, userName, password);
            // Events may be raised on other threads, so adding here and copying in EventsSnapshot
            // both lock the same list.
            adapter.CallStateChanged += (sender, e) => { lock (_events) _events.Add(e); };
            return adapter;
        }

        public static int WriteConfig()
        {
            // Port 0 asks the OS for a free port. The listener is stopped at once so that the back
            // end can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            File.WriteAllText("config.xml",
                "<RanderWebConfig><RanderServerAddress>127.0.0.1</RanderServerAddress><Login>admin</Login>" +
                $"<Password>1234</Password><ListenPort>{port}</ListenPort></RanderWebConfig>");
            return port;
        }

        /// <summary>
        /// Sends a password grant as admin and returns the raw response, so callers can inspect
        /// both success and failure bodies.
        /// </summary>
        public async Task<HttpResponseMessage> PostTokenAsync(string password)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" }, { "username", "admin" }, { "password", password }
            });
            return await Http.PostAsync("Token", form);
        }

        public async Task<string> TokenAsync()
        {
            var response = await PostTokenAsync("1234");
            return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["access_token"];
        }

        public async Task<HttpStatusCode> GetAsync(string path, string token)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, path);
            // TryAddWithoutValidation sends any token text exactly as given, including
            // deliberately broken ones.
            request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);
            return (await Http.SendAsync(request)).StatusCode;
        }

        /// <summary>
        /// A real SignalR client on DaldarenHub, its OnCallState calls collected.
        /// </summary>
        public async Task<HubClient> ConnectAsync(string token)
        {
            // The token goes into the connection's query string under "token", which is where the
            // bearer provider looks first.
            var client = new HubClient(new HubConnection(Url, new Dictionary<string, string> { { "token", token } }));
            await client.Connection.Start();
            return client;
        }

        public List<CallStateChangedEventArgs> EventsSnapshot()
        {
            lock (_events) return _events.ToList();
        }

        public void Dispose()
        {
            Http.Dispose();
            _builder.Dispose();
        }

        public static void WaitFor(Func<bool> condition)
        {
            // The condition is tested before each 20 ms sleep, so one that is already true returns
            // at once. After 15 seconds, Assert.True fails the test.
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(20);
            }
        }
    }

    internal sealed class HubClient : IDisposable
    {
        public HubClient(HubConnection connection)
        {
            Connection = connection;
            // The SignalR client needs hub proxies and their handlers in place before
            // Connection.Start, and ConnectAsync starts the connection only after this constructor
            // has run.
            Daldaren = connection.CreateHubProxy("DaldarenHub");
            My = connection.CreateHubProxy("MyHub");
            // Callbacks arrive on the connection's threads, so both this handler and States lock
            // CallStates.
            Daldaren.On<JObject>("OnCallState", e => { lock (CallStates) CallStates.Add(e); });
        }

        public HubConnection Connection { get; }
        public IHubProxy Daldaren { get; }
        public IHubProxy My { get; }
        public List<JObject> CallStates { get; } = new List<JObject>();

        public List<string> States(string extension)
        {
            // Returns the State of each OnCallState for one extension, in arrival order.
            lock (CallStates)
                return CallStates.Where(e => (string)e["Extension"] == extension).Select(e => (string)e["State"]).ToList();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
