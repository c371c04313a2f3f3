/*
 * Holds a word list as an observable copy of the given array, in two comma-joined forms. Header is
 * built once at construction by Aggregate, and Text is recomputed from Words on each read.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text;
using GalaSoft.MvvmLight;
using System.Linq.Expressions;

namespace AsrThemeStudyUi.Documents
{
    /// <summary>
    /// Представляет список слов.
    /// </summary>
    public sealed class WordsDocument : Document
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="parent">Родительская папка.</param>
        /// <param name="words">Слова.</param>
        public WordsDocument(Category parent, string[] words)
            :base(parent, Aggregate(words))
        {
            Words = new ObservableCollection<string>(words);
        }

        /// <summary>
        /// Возвращает список слов.
        /// </summary>
        public ObservableCollection<string> Words
        {
            get { return _words; }
            private set
            {
                // Going through this setter also raises the change notification for Text, which is
                // derived from Words.
                Set(() => Words, ref _words, value);
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Возвращает полный текст слов, разделённых запятыми.
        /// </summary>
        public string Text
        {
            get { return Words != null ? string.Join(", ", Words) : null; }
        }

        /// <summary>
        /// Adds the separator only before the second and later words. For example, { "cat", "dog" }
        /// gives "cat, dog", one word gives that word, and an empty array gives an empty string.
        /// </summary>
        static string Aggregate(IEnumerable<string> words)
        {
            var sb = new StringBuilder();
            foreach (var word in words)
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append(word);
            }
            return sb.ToString();
        }

        private ObservableCollection<string> _words;
    }
}
