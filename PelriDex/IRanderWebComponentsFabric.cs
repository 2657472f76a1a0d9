/*
 * Factory that lets RanderWebBuilder be given a different IRanComAdapter implementation.
 */
namespace PelriDex
{
    public interface IRanderWebComponentsFabric
    {
        IRanComAdapter CreateRancom(string server, string userName, string password);
    }
}
