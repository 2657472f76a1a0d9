/*
 * Wraps the phone system object behind extension-based commands. Extensions map to line ids
 * through the lines keeper, which opens each line once and caches it. Call ids come from the calls
 * monitor, which hands state changes back through FireCallStateChanged. There they become
 * CallStateChanged events carrying the extension name and dialled number.
 */
using System;
using System.Runtime.InteropServices;
using ValriVia;

namespace PelriDex
{
    public class RancomAdapter : IRanComAdapter, IDisposable, IRanderEventsGenerator
    {
        public event EventHandler<CallStateChangedEventArgs> CallStateChanged;

        private readonly RanCom _rancom;
        private readonly RanComLinesKeeper _linesKeeper;
        private readonly RanComCallsMonitor _callsMonitor;
        private readonly RancomConnectionWatcher _rancomConnectionWatcher;

        public RancomAdapter(string server, string userName, string password)
        {
            _rancom = new RanComClass();
            // The watcher starts its reconnect thread right away, so connecting goes on in the
            // background instead of blocking the constructor.
            _rancomConnectionWatcher = new RancomConnectionWatcher(_rancom, server, userName, password);
            _linesKeeper = new RanComLinesKeeper(_rancom);
            // The monitor gets this adapter as its events generator, which is how its state
            // changes reach FireCallStateChanged.
            _callsMonitor = new RanComCallsMonitor(_rancom, _linesKeeper, this);
        }

        public void MakeCallFromExt(string fromExtension, string destNumber)
        {
            var lineId = _linesKeeper.GetLineId(fromExtension);
            _rancom.Dial2(lineId, destNumber);
        }

        public void AnswerCallOnExt(string extension)
        {
            // This throws if no call has been seen on the extension's line yet.
            var activeCall = _callsMonitor.GetActiveCallIdOnExtension(extension);
            _rancom.Answer(activeCall);
        }

        public void DropCallOnExt(string extension)
        {
            var activeCall = _callsMonitor.GetActiveCallIdOnExtension(extension);
            _rancom.Drop(activeCall);
        }

        public void TransferCallFromExt(string fromExtension, string destNumber)
        {
            var oldActiveCallOfExtension = _callsMonitor.GetActiveCallIdOnExtension(fromExtension);
            _rancom.Transfer(oldActiveCallOfExtension, destNumber);
        }

        public void OpenLine(string extension)
        {
            // This only opens and caches the line, so later commands and events on it find an id.
            _linesKeeper.GetLineId(extension);
        }

        public void CompleteTransfer(string extension)
        {
            var activeCall = _callsMonitor.GetActiveCallIdOnExtension(extension);
            var heldCall = _callsMonitor.GetHeldCallOnExtension(extension);
            // The held call is passed first and the active call second.
            _rancom.CompleteTransfer(heldCall, activeCall);
        }

        public void FireCallStateChanged(int callId, int lineId, CallState callState)
        {
            // Copying the delegate keeps a handler removed after the null check from causing a
            // null call.
            var callStateChanged = CallStateChanged;
            // With no listeners, the call info lookup is skipped entirely.
            if (callStateChanged == null) return;
            // A line id that is not in the keeper gives "N/A" here.
            var extension = _linesKeeper.GetLineName(lineId);
            var callInfo = _rancom.GetCallInfo2(callId);
            var args = new CallStateChangedEventArgs(extension, callState.ToString())
            {
                Number = callInfo.Phone,
                CallId = callId.ToString()
            };
            callStateChanged(this, args);
        }

        /// <summary>
        /// Lines are closed before the watcher stops, and the watcher stops before Disconnect, so
        /// it cannot reconnect afterwards.
        /// </summary>
        public void Dispose()
        {
            _callsMonitor.Dispose();
            _linesKeeper.Dispose();
            _rancomConnectionWatcher.Dispose();
            _rancom.Disconnect();
            // The stand-in phone system off Windows is no COM object.
            if (Marshal.IsComObject(_rancom))
                Marshal.ReleaseComObject(_rancom);
        }
    }
}
