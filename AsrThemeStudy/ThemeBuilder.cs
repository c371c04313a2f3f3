using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DictationUtils;
using DictationUtils.CustomExceptions;
using log4net;

namespace AsrThemeStudy
{
    /// <summary>
    /// Строит тему пользователя: папку с файлами базовой темы и словарём пользователя (слова его текстов
    /// и добавленные им слова с частотами), которую сервер загружает как тему (ASRGrammarWrap.Load).
    /// </summary>
    public sealed class ThemeBuilder : IDisposable
    {
        public const string LexiconFileName = "user_words.txt";

        private static readonly ILog logger = LogManager.GetLogger(typeof(ThemeBuilder));
        private static readonly Regex word = new Regex(@"[^\W\d_]+(-[^\W\d_]+)*", RegexOptions.Compiled);

        private readonly string profile;
        private readonly Func<string, int, bool> progress;
        private readonly string tempPath;
        private volatile bool isBroken;

        /// <param name="progress">Этап и процент готовности; false - прервать</param>
        public ThemeBuilder(string profile, Func<string, int, bool> progress, string tempPath)
        {
            this.profile = profile;
            this.progress = progress;
            this.tempPath = tempPath;
        }

        /// <summary>Построение прервано; доступно и после Dispose</summary>
        public bool IsBroken
        {
            get { return isBroken; }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>Прерывает построение; можно вызывать из другого потока</summary>
        public void Break()
        {
            isBroken = true;
        }

        public void BuildTheme(string baseTheme, string textFile, List<string> words, string outputDir)
        {
            logger.InfoFormat("Building theme for profile '{0}' from '{1}' into '{2}'", profile, baseTheme, outputDir);
            Directory.CreateDirectory(outputDir);
            long freeSpace = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(outputDir))).AvailableFreeSpace;
            if (freeSpace < HardcodedSettings.Instance.MinAvailDiskSpaceForStudy)
            {
                throw new NotEnoughDiskSpaceException(string.Format("Free disk space {0} is less than {1}", freeSpace, HardcodedSettings.Instance.MinAvailDiskSpaceForStudy));
            }
            Directory.CreateDirectory(tempPath);

            Dictionary<string, int> counts = CountWords(textFile, words);
            string lexicon = Path.Combine(tempPath, LexiconFileName);
            File.WriteAllLines(lexicon, counts.OrderByDescending(pair => pair.Value).ThenBy(pair => pair.Key, StringComparer.Ordinal)
                .Select(pair => pair.Key + "\t" + pair.Value), Encoding.UTF8);
            if (!Report("Словарь пользователя", 90))
            {
                return;
            }

            foreach (string file in Directory.GetFiles(baseTheme))
            {
                File.Copy(file, Path.Combine(outputDir, Path.GetFileName(file)), true);
            }
            File.Copy(lexicon, Path.Combine(outputDir, LexiconFileName), true);
            Report("Тема построена", 100);
        }

        private Dictionary<string, int> CountWords(string textFile, IEnumerable<string> words)
        {
            var counts = new Dictionary<string, int>();
            long length = Math.Max(1, new FileInfo(textFile).Length);
            using (var reader = new StreamReader(textFile, Encoding.UTF8))
            {
                string line;
                while (!isBroken && (line = reader.ReadLine()) != null)
                {
                    Count(counts, line);
                    if (!Report("Обработка текста", (int)(80 * reader.BaseStream.Position / length)))
                    {
                        break;
                    }
                }
            }
            foreach (string userWord in words)
            {
                Count(counts, userWord);
            }
            return counts;
        }

        private static void Count(Dictionary<string, int> counts, string text)
        {
            foreach (Match match in word.Matches(text.ToLowerInvariant()))
            {
                int count;
                counts.TryGetValue(match.Value, out count);
                counts[match.Value] = count + 1;
            }
        }

        private bool Report(string stage, int percent)
        {
            if (!isBroken && !progress(stage, percent))
            {
                isBroken = true;
            }
            return !isBroken;
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }
                IsDisposed = true;
            }
        }
    }
}
