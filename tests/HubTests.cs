/*
 * Checks the backend through a TestServer, using the SignalR .NET client for hub calls and plain
 * HTTP for CORS. The tests cover four things: a hub connection without a token is refused, call
 * states of an extension reach only the client that opened it, a Send on the My hub reaches every
 * connected client, and signalr requests get CORS answers. Messages arrive asynchronously, so each
 * test waits with TestServer.WaitFor before asserting on what the clients received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Http;
using Xunit;

namespace Backend.Tests
{
    public class HubTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test and calls Dispose after it, so
        /// each test runs against its own server.
        /// </summary>
        private readonly TestServer _server = new TestServer();

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public async Task WithoutATokenTheConnectionIsRefused()
        {
            using (var connection = new HubConnection(_server.Url))
            {
                connection.CreateHubProxy("DaldarenHub");
                // Start fails with an HttpClientException, and only the 401 in its message shows
                // that the refusal came from the missing token.
                var error = await Assert.ThrowsAsync<HttpClientException>(() => connection.Start());
                Assert.Contains("401", error.Message);
            }
        }

        [Fact]
        public async Task CallStatesReachOnlyTheClientsThatOpenedTheExtension()
        {
            // One token serves both connections, so the clients differ only in the extensions they
            // open.
            var token = await _server.TokenAsync();
            using (var caller = await _server.ConnectAsync(token))
            using (var other = await _server.ConnectAsync(token))
            {
                await caller.Daldaren.Invoke("OpenLine", "101");
                await other.Daldaren.Invoke("OpenLine", "102");
                await other.Daldaren.Invoke("OpenLine", "103");
                // ThrowsAnyAsync also accepts exception types derived from
                // InvalidOperationException; an empty extension must be refused with a message
                // that mentions the extension.
                var error = await Assert.ThrowsAnyAsync<InvalidOperationException>(() => caller.Daldaren.Invoke("OpenLine", ""));
                Assert.Contains("extension", error.Message);

                await caller.Daldaren.Invoke("MakeCall", "101", "102");
                // Waits until the dial has given exactly one state to each side, the caller's on
                // 101 and the other client's on 102, before the first state is inspected.
                TestServer.WaitFor(() => caller.States("101").Count == 1 && other.States("102").Count == 1);
                var dialing = caller.CallStates[0];
                Assert.Equal("CS_DIALING", (string)dialing["State"]);
                Assert.Equal("102", (string)dialing["Number"]);
                Assert.Equal(_server.EventsSnapshot()[0].CallId, (string)dialing["CallId"]);

                await other.Daldaren.Invoke("Answer", "102");
                await caller.Daldaren.Invoke("Transfer", "101", "103");
                await other.Daldaren.Invoke("Answer", "103");
                await caller.Daldaren.Invoke("CompleteTransfer", "101");
                await other.Daldaren.Invoke("Drop", "102");
                var states = new[] { "CS_DIALING", "CS_CONNECTED", "CS_LOCAL_HOLD", "CS_DIALING", "CS_CONNECTED", "CS_IDLE", "CS_IDLE" };
                TestServer.WaitFor(() => caller.States("101").Count == states.Length && other.States("102").Count == 4);
                Assert.Equal(states, caller.States("101"));
                // Both lines take part in the same calls, yet each client must get no state for
                // the extension it did not open.
                Assert.Empty(caller.States("102").Concat(other.States("101")));

                await caller.Daldaren.Invoke("CloseLine", "101");
                await caller.Daldaren.Invoke("MakeCall", "101", "103");
                // Waiting for a fifth state on 103 makes sure the new call reached the other
                // client before checking that, after CloseLine, the caller's count for 101 stayed
                // at seven.
                TestServer.WaitFor(() => other.States("103").Count == 5);
                Assert.Equal(states.Length, caller.States("101").Count);
            }
        }

        [Fact]
        public async Task MyHubSendsTheMessageToEveryClient()
        {
            var token = await _server.TokenAsync();
            using (var sender = await _server.ConnectAsync(token))
            using (var receiver = await _server.ConnectAsync(token))
            {
                var received = new List<string>();
                foreach (var client in new[] { sender, receiver })
                    client.My.On<string, string>("addMessage", (name, message) => { lock (received) received.Add(name + ": " + message); });
                await sender.My.Invoke("Send", "ann", "hi");
                TestServer.WaitFor(() => received.Count == 2);
                Assert.All(received, m => Assert.Equal("ann: hi", m));
            }
        }

        [Fact]
        public async Task SignalRRequestsAnswerCors()
        {
            // Negotiate is the one command here that needs no hub or transport, so a bare GET with
            // an Origin header is enough to see the CORS header.
            var request = new HttpRequestMessage(HttpMethod.Get, "signalr/negotiate?clientProtocol=2.1");
            request.Headers.Add("Origin", "http://example.test");
            var response = await _server.Http.SendAsync(request);
            Assert.Equal("http://example.test", response.Headers.GetValues("Access-Control-Allow-Origin").Single());

            // The dispatcher would answer this transport-less request with 400, so a success
            // status shows the preflight was answered before it.
            var preflight = new HttpRequestMessage(HttpMethod.Options, "signalr/send");
            preflight.Headers.Add("Origin", "http://example.test");
            preflight.Headers.Add("Access-Control-Request-Method", "POST");
            preflight.Headers.Add("Access-Control-Request-Headers", "content-type");
            response = await _server.Http.SendAsync(preflight);
            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal("POST", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
            Assert.Equal("content-type", response.Headers.GetValues("Access-Control-Allow-Headers").Single());
        }
    }
}
