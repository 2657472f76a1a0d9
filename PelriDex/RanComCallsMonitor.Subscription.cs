/*
 * Construction creates empty line-to-call and line-to-held-call maps and subscribes the monitor's
 * handlers to the component's NewCall2 and CallStateChanged2 events right away; Dispose
 * unsubscribes both handlers so no further events reach the monitor.
 */
using System.Collections.Concurrent;
using ValriVia;

namespace PelriDex
{
    internal partial class RanComCallsMonitor
    {
        public RanComCallsMonitor(_IRanComEvents_Event rancom, RanComLinesKeeper linesKeeper, IRanderEventsGenerator eventsGenerator)
        {
            _rancom = rancom;
            _linesKeeper = linesKeeper;
            _eventsGenerator = eventsGenerator;
            _linesToCallsMap = new ConcurrentDictionary<int, int>();
            _linesToHeldCallsMap = new ConcurrentDictionary<int, int>();
            _rancom.NewCall2 += _rancom_NewCall2;
            _rancom.CallStateChanged2 += _rancom_CallStateChanged2;
        }

        public void Dispose()
        {
            _rancom.NewCall2 -= _rancom_NewCall2;
            _rancom.CallStateChanged2 -= _rancom_CallStateChanged2;
        }
    }
}
