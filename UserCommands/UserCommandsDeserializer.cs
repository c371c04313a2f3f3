/*
 * Reads a list of T from XML, either from a file path or from a string, with an XmlSerializer
 * built for List<T>. A missing file gives an empty list, not an error.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace UserCommands
{
    public sealed class UserCommandsDeserializer<T>
    {
        public List<T> LoadFromFile(string filename)
        {
            var xmlList = new List<T>();
            if (File.Exists(filename))
            {
                // FileShare.ReadWrite lets the file be read even while another handle has it open
                // for writing.
                using (var fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var xmlSerializer = new XmlSerializer(typeof (List<T>));
                    xmlList = (List<T>)xmlSerializer.Deserialize(fileStream);
                }
            }
            return xmlList;
        }


        public List<T> LoadFromString(string content)
        {
            using (StringReader reader = new StringReader(content))
            {
                var xmlSerializer = new XmlSerializer(typeof(List<T>));
                // Malformed XML makes Deserialize throw, and the exception reaches the caller.
                return (List<T>)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
