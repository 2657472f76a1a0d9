/*
 * Turns each MethodCalled event of a TestRancomAdapter into a timestamped line, kept newest first
 * in a collection that callers can only read. The constructor captures the current synchronization
 * context, so the watcher must be built on the thread that owns the bound UI. Each insert is
 * posted to that thread instead of running on the raiser's thread. Dispose detaches the handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RanderWebTester
{
    internal class CalledMethodsWatcher:IDisposable
    {
        private readonly TestRancomAdapter _rancomAdapter;
        private readonly TaskScheduler _taskScheduler;
        private readonly ObservableCollection<string> _calledMethodsInfos = new ObservableCollection<string>();

        public CalledMethodsWatcher(TestRancomAdapter rancomAdapter)
        {
            _rancomAdapter = rancomAdapter;
            CalledMethods = new ReadOnlyObservableCollection<string>(_calledMethodsInfos);
            // Throws if the constructing thread has no synchronization context.
            _taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            _rancomAdapter.MethodCalled += _rancomAdapter_MethodCalled;
        }

        private void _rancomAdapter_MethodCalled(object sender, MethodCalledEventArgs e)
        {
            // The time is taken when the event arrives, not when the queued insert runs.
            var methodInfo = string.Format("{0} - {1}", DateTime.Now, e.MethodInfo);
            var task = new Task(() =>
            {
                _calledMethodsInfos.Insert(0, methodInfo);
            });
            task.Start(_taskScheduler);
        }

        public ReadOnlyObservableCollection<string> CalledMethods { get; private set; }

        public void Dispose()
        {
            _rancomAdapter.MethodCalled -= _rancomAdapter_MethodCalled;
        }
    }
}
