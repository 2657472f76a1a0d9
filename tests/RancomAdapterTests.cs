using System;
using System.Collections.Generic;
using System.Linq;
using PelriDex;
using ValriVia;
using Xunit;

namespace Backend.Tests
{
    public class RancomAdapterTests : IDisposable
    {
        private readonly IRanComAdapter _adapter = new DefaultRanderWebComponentsFabric().CreateRancom("127.0.0.1", "admin", "1234");
        /// <summary>
        /// Last reads back from this list, so the order of events here is the order the adapter
        /// raised them.
        /// </summary>
        private readonly List<CallStateChangedEventArgs> _events = new List<CallStateChangedEventArgs>();

        public RancomAdapterTests()
        {
            // The handler is attached before any line is opened, so events raised while opening
            // lines are recorded too.
            _adapter.CallStateChanged += (sender, e) => _events.Add(e);
            foreach (var extension in new[] { "101", "102", "103" })
                _adapter.OpenLine(extension);
        }

        public void Dispose()
        {
            _adapter.Dispose();
        }

        /// <summary>
        /// Returns the index-th most recent event of one extension as "State Number", with 1
        /// meaning the newest. For example, after a transfer Last("101", 2) is the hold that came
        /// just before the new dialing. ElementAt throws if the extension has fewer events than
        /// index.
        /// </summary>
        private string Last(string extension, int index = 1)
        {
            var e = _events.Where(a => a.Extension == extension).Reverse().ElementAt(index - 1);
            return $"{e.State} {e.Number}";
        }

        private void Call(string from, string to)
        {
            Call(_adapter, from, to);
        }

        /// <summary>
        /// This is static and takes the adapter as a parameter so PhoneLineTests can use it with an
        /// adapter it builds itself.
        /// </summary>
        internal static void Call(IRanComAdapter adapter, string from, string to)
        {
            // The watcher connects in the background shortly after the adapter is made.
            TestServer.WaitFor(() =>
            {
                // InvalidOperationException is taken to mean "not connected yet", and the call is
                // retried every 20 ms until WaitFor's 15-second limit. Any other exception escapes
                // and fails the test.
                try { adapter.MakeCallFromExt(from, to); return true; }
                catch (InvalidOperationException) { return false; }
            });
        }

        [Fact]
        public void ACallRingsTheOtherLineAndIsAnsweredAndDroppedOnBoth()
        {
            Call("101", "102");
            Assert.Equal("CS_DIALING 102", Last("101"));
            Assert.Equal("CS_RINGING 101", Last("102"));
            // The first two recorded events are the two legs of one call, and each leg must carry
            // its own call id.
            Assert.NotEqual(_events[0].CallId, _events[1].CallId);

            _adapter.AnswerCallOnExt("102");
            Assert.Equal("CS_CONNECTED 101", Last("102"));
            Assert.Equal("CS_CONNECTED 102", Last("101"));

            _adapter.DropCallOnExt("101");
            Assert.Equal("CS_IDLE 102", Last("101"));
            Assert.Equal("CS_IDLE 101", Last("102"));
        }

        [Fact]
        public void ATransferHoldsTheCallAndCompletingItJoinsTheHeldPartyToTheTarget()
        {
            Call("101", "102");
            _adapter.AnswerCallOnExt("102");

            _adapter.TransferCallFromExt("101", "103");
            // The transfer raises two events on 101: the existing call is put on local hold, and
            // then the call to 103 starts dialing. Index 2 reads the hold.
            Assert.Equal("CS_LOCAL_HOLD 102", Last("101", 2));
            Assert.Equal("CS_DIALING 103", Last("101"));
            Assert.Equal("CS_RINGING 101", Last("103"));

            _adapter.AnswerCallOnExt("103");
            _adapter.CompleteTransfer("101");
            Assert.Equal("CS_CONNECTED 103", Last("102"));
            Assert.Equal("CS_CONNECTED 102", Last("103"));
            // Before completion 101 has five events: dialing, connected, local hold, dialing 103
            // and connected. Completing the transfer must then idle both of its calls.
            Assert.Equal(new[] { "CS_IDLE", "CS_IDLE" }, _events.Where(e => e.Extension == "101").Skip(5).Select(e => e.State));
        }

        [Fact]
        public void AnsweringOnAnExtensionWithNoCallThrows()
        {
            // Extension 103 has no call at this point, so looking up its call fails with
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => _adapter.AnswerCallOnExt("103"));
        }

    }

    public class PhoneLineTests
    {
        [Fact]
        public void DisposeStopsTheWatcherAndDisconnects()
        {
            // This adapter is not wrapped in a using because its Dispose is what the test checks.
            var adapter = new DefaultRanderWebComponentsFabric().CreateRancom("127.0.0.1", "admin", "1234");
            adapter.OpenLine("101");
            RancomAdapterTests.Call(adapter, "101", "102");
            adapter.Dispose();
            System.Threading.Thread.Sleep(100);
            // After Dispose, a call must fail with the same exception that Call treats as "not
            // connected yet".
            Assert.Throws<InvalidOperationException>(() => adapter.MakeCallFromExt("101", "102"));
        }

        [Fact]
        public void TheWatcherConnectsAndReconnectsAfterADisconnect()
        {
            var rancom = new RanComClass();
            // Disconnect drops the link between the two waits, so the second WaitFor passes only
            // if the watcher connects again on its own.
            using (new RancomConnectionWatcher(rancom, "127.0.0.1", "admin", "1234"))
            {
                TestServer.WaitFor(rancom.IsConnectedToServer);
                rancom.Disconnect();
                TestServer.WaitFor(rancom.IsConnectedToServer);
            }
        }

        [Fact]
        public void ALineIsOpenedOnceAndClosedOnDispose()
        {
            var rancom = new RanComClass();
            var keeper = new RanComLinesKeeper(rancom);
            var line = keeper.GetLineId("101");
            // Asking again for the same name returns the id already opened, while a new name gets
            // a new id. GetLineName maps an id back to its name.
            Assert.Equal(line, keeper.GetLineId("101"));
            Assert.NotEqual(line, keeper.GetLineId("102"));
            Assert.Equal("102", keeper.GetLineName(keeper.GetLineId("102")));
            keeper.Dispose();
            // CloseLine rejects the id after the keeper's Dispose, which shows the keeper already
            // closed that line.
            Assert.Throws<ArgumentException>(() => rancom.CloseLine(line));
        }

        [Fact]
        public void TheMonitorFollowsTheLatestCallOfALineAndKeepsItsHeldCallWhileHeld()
        {
            var rancom = new RanComClass();
            var keeper = new RanComLinesKeeper(rancom);
            var fired = new List<int>();
            // The generator keeps the call id of every state change the monitor forwards, so
            // fired.Last() is the newest call.
            var monitor = new RanComCallsMonitor(rancom, keeper, new EventsGenerator(fired));
            rancom.Connect("127.0.0.1", "admin", "1234");
            keeper.GetLineId("102");
            rancom.Dial2(keeper.GetLineId("101"), "102");
            var first = fired.Last();
            Assert.Equal(first, monitor.GetActiveCallIdOnExtension("102"));
            Assert.Throws<KeyNotFoundException>(() => monitor.GetHeldCallOnExtension("101"));

            // Transferring holds 101's call and starts a new one. The newest id becomes 101's
            // active call, the old one becomes its held call, and 102 keeps its first call.
            rancom.Transfer(monitor.GetActiveCallIdOnExtension("101"), "103");
            Assert.Equal(fired.Last(), monitor.GetActiveCallIdOnExtension("101"));
            Assert.NotEqual(fired.Last(), monitor.GetHeldCallOnExtension("101"));
            Assert.Equal(first, monitor.GetActiveCallIdOnExtension("102"));

            // Dropping the held call clears the held entry for 101.
            rancom.Drop(monitor.GetHeldCallOnExtension("101"));
            Assert.Throws<KeyNotFoundException>(() => monitor.GetHeldCallOnExtension("101"));

            monitor.Dispose();
            rancom.Dial2(keeper.GetLineId("102"), "101");
            // The total is checked after Dispose and after the new dial from 102, so any event
            // forwarded from that dial would change the count.
            Assert.Equal(6, fired.Count);
        }

        /// <summary>
        /// Keeps only the call id of each state change and ignores the line and the state.
        /// </summary>
        private class EventsGenerator : IRanderEventsGenerator
        {
            private readonly List<int> _fired;

            public EventsGenerator(List<int> fired)
            {
                _fired = fired;
            }

            public void FireCallStateChanged(int callId, int lineId, CallState callState)
            {
                _fired.Add(callId);
            }
        }
    }
}
