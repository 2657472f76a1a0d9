using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace PelriDex
{
    /// <summary>
    /// Numbers controller to test Authorization
    /// </summary>
    public class NumbersController : ApiController
    {
        /// <summary>
        /// Returns 10 numbers
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> Get()
        {
            // Yields 1 through 10, because Range takes a start and a count, not an end.
            return Enumerable.Range(1, 10);
        }
    }
}
