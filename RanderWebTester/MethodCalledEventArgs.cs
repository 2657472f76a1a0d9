/*
 * Carries the text of one adapter call to MethodCalled handlers.
 */
using System;

namespace RanderWebTester
{
    internal class MethodCalledEventArgs : EventArgs
    {
        public string MethodInfo { get; set; }
    }
}
