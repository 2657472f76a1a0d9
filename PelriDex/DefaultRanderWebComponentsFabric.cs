/*
 * Default factory that builds the real RancomAdapter from the server address and credentials.
 */
namespace PelriDex
{
    class DefaultRanderWebComponentsFabric : IRanderWebComponentsFabric
    {
        public IRanComAdapter CreateRancom(string server, string userName, string password)
        {
            return new RancomAdapter(server, userName, password);
        }
    }
}
