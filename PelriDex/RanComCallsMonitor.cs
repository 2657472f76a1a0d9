/*
 * Keeps two maps keyed by line id: the latest call seen on each line and the call on local hold
 * there. Call events update both maps, then forward the change to the events generator. Extension
 * lookups go through the lines keeper.
 */
using System;
using System.Collections.Concurrent;
using ValriVia;

namespace PelriDex
{
    internal partial class RanComCallsMonitor : IDisposable
    {
        readonly _IRanComEvents_Event _rancom;
        readonly RanComLinesKeeper _linesKeeper;
        readonly IRanderEventsGenerator _eventsGenerator;
        readonly ConcurrentDictionary<int,int> _linesToCallsMap;
        readonly ConcurrentDictionary<int, int> _linesToHeldCallsMap;

        void _rancom_NewCall2(int lineId, int callId)
        {
            // Last write wins, so a new call on a line replaces any call id recorded for it
            // before.
            _linesToCallsMap[lineId] = callId;
        }

        void _rancom_CallStateChanged2(int callId, int lineId, CallState callState)
        {
            _linesToCallsMap[lineId] = callId;

            // A held entry is removed once its call reports any other state, so a later lookup
            // never returns a call that is no longer held.
            if (callState == CallState.CS_LOCAL_HOLD ) 
                _linesToHeldCallsMap[lineId] = callId;
            else if (_linesToHeldCallsMap.TryGetValue(lineId, out var heldCallId) && heldCallId == callId)
                _linesToHeldCallsMap.TryRemove(lineId, out _);

            // This fires after both maps are updated, so a listener that looks up calls on this
            // line sees the new state.
            _eventsGenerator.FireCallStateChanged(callId, lineId, callState);
        }
        public int GetActiveCallIdOnExtension(string extension)
        {
            var lineId = _linesKeeper.GetLineId(extension);
            // The indexer throws KeyNotFoundException when no call has been recorded for the line.
            return _linesToCallsMap[lineId];
        }
        public int GetHeldCallOnExtension(string extension)
        {
            var lineId = _linesKeeper.GetLineId(extension);
            // This throws KeyNotFoundException when no call on the line is on local hold.
            return _linesToHeldCallsMap[lineId];
        }

    }
}
