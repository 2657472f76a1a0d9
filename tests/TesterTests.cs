/*
 * Uses one TestRancomAdapter in two places: behind the server, through TestRanderWebFabric, and
 * under the view model. Calls made through Web API routes or the hub show up in the view model's
 * CalledMethods. States fired from the view model must reach a connected SignalR client. Dispose
 * releases the view model first and then the server.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RanderWebTester;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The tester as MainWindow joins it: one TestRancomAdapter behind the server and the view model.
    /// </summary>
    public class TesterTests : IDisposable
    {
        private readonly TestRancomAdapter _rancom = new TestRancomAdapter();
        private readonly TestServer _server;
        private readonly TestRancomAdapterVm _vm;

        public TesterTests()
        {
            _server = new TestServer(new TestRanderWebFabric(_rancom));
            // The view model is built while a plain SynchronizationContext is current, which posts
            // to the thread pool. The previous context is restored right after.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            _vm = new TestRancomAdapterVm(_rancom);
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public void Dispose()
        {
            _vm.Dispose();
            _server.Dispose();
        }

        [Fact]
        public async Task AFiredCallStateReachesTheClientOnTheExtension()
        {
            using (var client = await _server.ConnectAsync(await _server.TokenAsync()))
            {
                await client.Daldaren.Invoke("OpenLine", "107");
                // With the second entry of CallStates chosen, the fired state must reach the
                // client exactly once for 107, with the values checked below.
                _vm.State = _vm.CallStates.ElementAt(1);
                _vm.FireCallStateChangedCommand.Execute(null);
                TestServer.WaitFor(() => client.CallStates.Count == 1);
                Assert.Equal("107", (string)client.CallStates[0]["Extension"]);
                Assert.Equal("state_connected", (string)client.CallStates[0]["State"]);
                Assert.Equal("89000000000", (string)client.CallStates[0]["Number"]);
            }
        }

        [Fact]
        public async Task CallsThroughTheWebApiAndTheHubAreLoggedNewestFirst()
        {
            var token = await _server.TokenAsync();
            await _server.GetAsync("api/daldaren/makecall/107/108", token);
            // Waiting here before the hub call makes the order of the two log entries certain; the
            // newest comes first.
            TestServer.WaitFor(() => _vm.CalledMethods.Count == 1);
            using (var client = await _server.ConnectAsync(token))
                await client.Daldaren.Invoke("Transfer", "107", "109");
            TestServer.WaitFor(() => _vm.CalledMethods.Count == 2);
            Assert.EndsWith("TransferCallFromExt(107, 109)", _vm.CalledMethods[0]);
            Assert.EndsWith("MakeCallFromExt(107, 108)", _vm.CalledMethods[1]);
        }

        [Fact]
        public void TheSubscribersCountIsShownOnUpdate()
        {
            // The count shows 0 until the update command reads it, and then one subscriber is
            // expected.
            Assert.Equal(0, _vm.StateChangedSubscribersCount);
            _vm.UpdateStateChangedSubscribersCountCommand.Execute(null);
            Assert.Equal(1, _vm.StateChangedSubscribersCount);
        }
    }
}
