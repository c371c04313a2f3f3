/*
 * A fixed category keyed "Documents" with a Russian header; its internal constructor limits
 * creation to this assembly.
 */
namespace AsrThemeStudyUi.Documents
{
    public sealed class FileCategory : Category
    {
        internal FileCategory() : base("Documents", "Документы")
        {
        }
    }
}
