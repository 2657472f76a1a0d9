using System;
using System.Linq;
using PelriDex;

namespace RanderWebTester
{
    internal class TestRancomAdapter: IRanComAdapter
    {
        public void MakeCallFromExt(string extension, string destNumber)
        {
            OnMethodCalled(string.Format("MakeCallFromExt({0}, {1})", extension, destNumber));
        }

        public void AnswerCallOnExt(string extension)
        {
            OnMethodCalled(string.Format("AnswerCallOnExt({0})", extension));
        }

        public void DropCallOnExt(string extension)
        {
            OnMethodCalled(string.Format("DropCallOnExt({0})", extension));
        }

        public void TransferCallFromExt(string extension, string destNumber)
        {
            OnMethodCalled(string.Format("TransferCallFromExt({0}, {1})", extension, destNumber));
        }

        public void OpenLine(string extension)
        {
            OnMethodCalled(string.Format("OpenLine({0})", extension));
        }

        public void CompleteTransfer(string extension)
        {
            OnMethodCalled(string.Format("CompleteTransfer({0})", extension));
        }

        public int SubscribersCount
        {
            get
            {
                // Counts the handlers attached to the event's delegate, and returns 0 when none
                // are attached.
                return CallStateChanged != null ? CallStateChanged.GetInvocationList().Count() : 0;
            }
        }

        public event EventHandler<CallStateChangedEventArgs> CallStateChanged;
        public event EventHandler<MethodCalledEventArgs> MethodCalled;

        public virtual void FireCallStateChanged(string extension, string state, string phoneNumber)
        {
            // The logged text omits the phone number, although the event args carry it.
            OnMethodCalled(string.Format("FireCallStateChanged({0}, {1})", extension, state));
            // The handler is copied to a local so that a handler removed after the null check
            // cannot cause a null invocation.
            var handler = CallStateChanged;
            // CallId is the extension's string hash, so one extension gives the same id for every
            // event within a process run.
            var eventArgs = new CallStateChangedEventArgs(extension, state)
            {
                CallId = extension.GetHashCode().ToString(),
                Number = phoneNumber
            };
            // The call is logged even when no one is subscribed.
            if (handler != null)
                handler(this, eventArgs);
        }

        public void Dispose()
        {
        }

        protected virtual void OnMethodCalled(string methodInfo)
        {
            var handler = MethodCalled;
            // With no listener, the description is dropped.
            if (handler == null)
                return;
            var eventArgs = new MethodCalledEventArgs()
            {
                MethodInfo = methodInfo
            };
            handler(this, eventArgs);
        }
    }
}
