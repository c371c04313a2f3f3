namespace AsrThemeStudyUi.Documents
{
    /// <summary>
    /// Представляет отдельный почтовый ящик.
    /// </summary>
    public sealed class EmailDocument : Document
    {
        /// <summary>
        /// The mailbox name is stored as the document header.
        /// </summary>
        public EmailDocument(Category parent, string mailbox)
            : base(parent, mailbox)
        {
        }
    }
}
