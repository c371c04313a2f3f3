/*
 * A fixed category keyed "Words" with a Russian header, for manually added words.
 */
namespace AsrThemeStudyUi.Documents
{
    public sealed class WordsCategory : Category
    {
        public WordsCategory() : base("Words", "Слова, добавленные вручную")
        {
        }
    }
}
