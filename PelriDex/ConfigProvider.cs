/*
 * Loads application settings from an XML file in the working directory. If no file exists, it
 * first writes one holding RanderWebConfig's defaults and then deserializes it, so a first run
 * leaves an editable file on disk.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace PelriDex
{
    class ConfigProvider
    {
        private const string ConfigFilePath = "config.xml";

        public static RanderWebConfig ReadConfig()
        {
            if (!File.Exists(ConfigFilePath))
                WriteConfig(new RanderWebConfig());

            var serializer = new XmlSerializer(typeof(RanderWebConfig));
            using (var fs = File.OpenRead(ConfigFilePath))
                return (RanderWebConfig)serializer.Deserialize(fs);
        }

        private static void WriteConfig(RanderWebConfig config)
        {
            var settings = new XmlWriterSettings
            {
                NewLineChars = "\r\n",
                Indent = true
            };

            // The writer is indented and uses CRLF line breaks so the file can be edited by hand.
            XmlSerializer serializer = new XmlSerializer(config.GetType());
            using (FileStream fs = File.Create(ConfigFilePath))
            using (XmlWriter writer = XmlWriter.Create(fs, settings))
                serializer.Serialize(writer, config);
        }
    }
}
