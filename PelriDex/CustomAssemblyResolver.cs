/*
 * Limits Web API controller discovery to the single assembly returned by
 * ControllersAssemblyResolver, so controllers in other loaded assemblies are not found.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Web.Http.Dispatcher;

namespace PelriDex
{
    class CustomAssemblyResolver : IAssembliesResolver
    {
        public ICollection<Assembly> GetAssemblies()
        {
            var baseAssemblies = new List<Assembly>();

            var assembly = ControllersAssemblyResolver.GetAssembly();
            baseAssemblies.Add(assembly);

            return baseAssemblies;
        }
    }
}
