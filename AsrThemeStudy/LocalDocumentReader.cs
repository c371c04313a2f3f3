using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using log4net;

namespace AsrThemeStudy
{
    /// <summary>
    /// Извлекает текст из документов пользователя: простой текст и документы Word (.docx).
    /// </summary>
    public sealed class LocalDocumentReader
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LocalDocumentReader));

        public static LocalDocumentReader Instance { get; private set; }

        public static void Init()
        {
            Instance = new LocalDocumentReader();
        }

        private LocalDocumentReader()
        {
        }

        /// <summary>Расширения без точки</summary>
        public IEnumerable<string> SupportedExtensions
        {
            get { return new[] { "txt", "docx" }; }
        }

        /// <summary>
        /// Читает файлы по очереди; обратный вызов, вернувший false, останавливает чтение (результат - false).
        /// </summary>
        public bool ExtractTextFromFiles(IEnumerable<string> files, Func<string, bool> fileStarted, Func<string, string, bool> textExtracted, Func<Exception, bool> onError)
        {
            foreach (string file in files)
            {
                if (!fileStarted(file))
                {
                    return false;
                }
                string text;
                try
                {
                    text = Read(file);
                }
                catch (Exception e)
                {
                    logger.Warn("Cannot read " + file, e);
                    if (!onError(e))
                    {
                        return false;
                    }
                    continue;
                }
                if (!textExtracted(file, text))
                {
                    return false;
                }
            }
            return true;
        }

        private static string Read(string file)
        {
            if (string.Equals(Path.GetExtension(file), ".docx", StringComparison.OrdinalIgnoreCase))
            {
                using (WordprocessingDocument document = WordprocessingDocument.Open(file, false))
                {
                    var paragraphs = document.MainDocumentPart.Document.Body
                        .Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>()
                        .Select(paragraph => paragraph.InnerText);
                    return string.Join(Environment.NewLine, paragraphs);
                }
            }
            return File.ReadAllText(file, Encoding.UTF8);
        }
    }
}
