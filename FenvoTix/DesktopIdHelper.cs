using System;
using System.IO;
using System.Xml.Serialization;

namespace FenvoTix
{
    /// <summary>
    /// Reads and writes the client's settings (desktop id, server port) in the settings folder.
    /// </summary>
    public sealed class DesktopIdHelper
    {
        private readonly string fileName;

        public DesktopIdHelper(string settingsFolder)
        {
            fileName = Path.Combine(settingsFolder, "client.xml");
        }

        /// <summary>
        /// The stored settings; the first call makes and stores a new desktop id.
        /// </summary>
        public LorreviaClientSettings Read()
        {
            if (File.Exists(fileName))
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return (LorreviaClientSettings)new XmlSerializer(typeof(LorreviaClientSettings)).Deserialize(stream);
                }
            }
            var settings = new LorreviaClientSettings { Ip = "127.0.0.1", DesktopId = NewId() };
            Write(settings);
            return settings;
        }

        private static string NewId()
        {
            try
            {
                return LorreviaClientSettings.NewId();
            }
            catch (NotImplementedException)
            {
                return Guid.NewGuid().ToString(); // no Windows user SID (Mono)
            }
        }

        public void Write(LorreviaClientSettings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(LorreviaClientSettings)).Serialize(stream, settings);
            }
        }
    }
}
