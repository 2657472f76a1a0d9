/*
 * Lets the calls monitor report call state changes back upward.
 */
using ValriVia;

namespace PelriDex
{
    interface IRanderEventsGenerator
    {
        void FireCallStateChanged(int callId, int lineId, CallState callState);
    }
}
