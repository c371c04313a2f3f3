/*
 * Writes a stored List<T> to a file as UTF-8 XML. The list is serialized when save runs, so
 * changes made to it before then are written.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace UserCommands
{
    public sealed class UserCommandsSerializer<T>
    {
        private readonly string filename;
        private readonly List<T> list;

        public UserCommandsSerializer(string filename, List<T> list)
        {
            this.filename = filename;
            this.list = list;
        }

        public void save()
        {
            // Passing false replaces any existing file content instead of appending to it.
            using (var sw = new StreamWriter(filename, false, Encoding.UTF8))
            {
                var xs = new XmlSerializer(list.GetType());
                xs.Serialize(sw, list);
            }
        }
    }
}
