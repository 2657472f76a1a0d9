/*
 * Entry point that starts the web host and keeps it running until Enter disposes it.
 */
using System;

namespace PelriDex
{
    class Program
    {
        private static void Main()
        {
            using (RanderWebBuilder.Create())
            {
                Console.WriteLine("Press Enter to exit...");
                Console.ReadLine();
            }
        }
    }
}
