/*
 * Starts Windows Explorer with the /select switch so the given file is shown highlighted in its
 * folder.
 */
using System.Diagnostics;
using System.IO;

namespace DictationApp.Helpers
{
    public class ProcessHelper
    {
        public static void OpenInExplorer(string path)
        {
            // показать файл в папке с файлом выбранным
            var directory = Path.GetDirectoryName(path);
            Process.Start("explorer.exe", string.Format("/select,\"{0}\"", path));
        }
    }
}
