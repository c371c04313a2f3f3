/*
 * Reads the embedded UTF-8 resource Processor.templates.xml once and deserialises it into a list
 * of UserCommand. Create hands that same list to every ParserImpl it makes.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UserCommands;

namespace Processor
{
    public sealed class ParserFactory
    {
        private readonly List<UserCommand> list;

        public ParserFactory()
        {
            var templates = GetResourceTextFile("templates.xml");
            var deserializer = new UserCommandsDeserializer<UserCommand>();
            list = deserializer.LoadFromString(templates);
        }

        public Parser Create()
        {
            return new ParserImpl(list);
        }
        
        private string GetResourceTextFile(string filename)
        {
            string result = string.Empty;

            // The resource name is the namespace prefix plus the file name. If no such resource is
            // embedded, the stream is null and the StreamReader constructor throws.
            using (Stream stream = GetType().Assembly.
                       GetManifestResourceStream("Processor." + filename))
            {
                using (var sr = new System.IO.StreamReader(stream, Encoding.UTF8))
                {
                    result = sr.ReadToEnd();
                }
            }
            return result;
        }
    }
}
