namespace AsrThemeStudyUi.Documents
{
    /// <summary>
    /// Представляет отдельный файл.
    /// </summary>
    public sealed class FileDocument : Document
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// </summary>
        /// <param name="parent">Родительская группа.</param>
        /// <param name="path">Путь к файлу.</param>
        public FileDocument(Category parent, string path)
            : base(parent, path)
        {
        }
    }
}
