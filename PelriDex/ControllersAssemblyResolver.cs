/*
 * Returns the assembly holding this code, which CustomAssemblyResolver offers for controller
 * discovery.
 */
using System.Reflection;

namespace PelriDex
{
    class ControllersAssemblyResolver
    {
        public static Assembly GetAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }
    }
}
