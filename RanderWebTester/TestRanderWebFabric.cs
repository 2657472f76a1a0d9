/*
 * A component fabric whose CreateRancom ignores the server, user name and password it is given and
 * returns the adapter passed to its constructor every time.
 */
using PelriDex;

namespace RanderWebTester
{
    class TestRanderWebFabric:IRanderWebComponentsFabric
    {
        private readonly IRanComAdapter _testRancomAdapter;

        public TestRanderWebFabric(IRanComAdapter testRancomAdapter)
        {
            _testRancomAdapter = testRancomAdapter;
        }

        public IRanComAdapter CreateRancom(string server, string userName, string password)
        {
            return _testRancomAdapter;
        }
    }
}
