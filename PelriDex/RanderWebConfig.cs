/*
 * Settings stored in config.xml. XmlSerializer runs the parameterless constructor before reading
 * elements, so the defaults fill a new file and any element an existing file lacks.
 */
using System;

namespace PelriDex
{
    [Serializable]
    public class RanderWebConfig
    {
        public RanderWebConfig()
        {
            //set default values
            RanderServerAddress = "192.168.0.144";
            Login = "admin";
            Password = "1234";
            ListenPort = "5357";
        }

        public string RanderServerAddress { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string ListenPort { get; set; }
    }
}
