/*
 * Keeps the phone system connected by running a background thread. It checks the connection in a
 * tight loop and calls Connect whenever it finds itself disconnected. The thread gets all its
 * settings through one state object. Dispose stops it through a shared flag, then forces it down
 * if it does not exit in time.
 */
using System;
using System.Threading;
using ValriVia;

namespace PelriDex
{
    internal class RancomConnectionWatcher : IDisposable
    {
        readonly Thread _connectionWatchThread;
        readonly WatchThreadState _watchThreadState;

        public RancomConnectionWatcher(IRanCom rancom, string server, string userName, string password)
        {
            _watchThreadState = new WatchThreadState
            {
                IsAlive = true,
                RanCom = rancom,
                Server = server,
                UserName = userName,
                Password = password,
            };
            // As a background thread it does not keep the process alive.
            _connectionWatchThread = new Thread(ConnectionWatchThreadWorkFunc) { IsBackground = true };
            // The worker method is static, so the server, credentials and stop flag all reach it
            // only through this object.
            _connectionWatchThread.Start(_watchThreadState);
        }

        private static void ConnectionWatchThreadWorkFunc(    Object obj)
        {
            var watchThreadState = (WatchThreadState)obj;
            var rancom = watchThreadState.RanCom;
            while (watchThreadState.IsAlive)
            {
                try
                {
                    if (!rancom.IsConnectedToServer())
                    {
                        rancom.Connect(watchThreadState.Server, watchThreadState.UserName, watchThreadState.Password);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is only logged, so the loop goes on and a failed Connect is
                    // retried on the next pass.
                    Console.WriteLine("{0} - {1}", DateTime.Now, exception);
                }
                // This sleeps 1 ms between checks.
                Thread.Sleep(1);
            }
        }

        public void Dispose()
        {
            // The worker sees this flag at its next loop check and then returns.
            _watchThreadState.IsAlive = false;
            // It waits up to 2 seconds for a clean exit before aborting, then up to 1 second more.
            _connectionWatchThread.Join(2000);
            _connectionWatchThread.Abort();
            _connectionWatchThread.Join(1000);
        }

        private class WatchThreadState
        {
            /// <summary>
            /// The field is volatile so the worker thread reads the value Dispose writes from
            /// another thread.
            /// </summary>
            private volatile bool _isAlive;

            public bool IsAlive
            {
                get { return _isAlive; }
                set { _isAlive = value; }
            }

            public string Server { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }

            public IRanCom RanCom { get; set; }

        }
    }
}
