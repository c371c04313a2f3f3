using System;
using System.IO;
using System.Linq;

namespace AsrThemeStudy
{
    /// <summary>
    /// Ищет файлы с нужными расширениями в папке и всех вложенных.
    /// </summary>
    public sealed class FilteredFileSearcher
    {
        /// <summary>
        /// Обходит папки; каждый обратный вызов, вернувший false, останавливает поиск (результат - false).
        /// </summary>
        /// <param name="extensions">Расширения без точки</param>
        public bool SearchFiles(string root, string[] extensions, Func<string, bool> directoryChanged, Func<string[], bool> filesFound, Func<Exception, bool> errorHappened)
        {
            if (!directoryChanged(root))
            {
                return false;
            }
            try
            {
                string[] files = Directory.GetFiles(root)
                    .Where(file => extensions.Any(ext => string.Equals("." + ext, Path.GetExtension(file), StringComparison.OrdinalIgnoreCase)))
                    .ToArray();
                if (files.Length > 0 && !filesFound(files))
                {
                    return false;
                }
                foreach (string directory in Directory.GetDirectories(root))
                {
                    if (!SearchFiles(directory, extensions, directoryChanged, filesFound, errorHappened))
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is UnauthorizedAccessException || e is IOException)
                {
                    return errorHappened(e);
                }
                throw;
            }
            return true;
        }
    }
}
