/*
 * An abstract, observable base for a named group of documents: a key, a display header, and a live
 * document collection that subclasses and callers fill.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace AsrThemeStudyUi.Documents
{
    public abstract class Category : ObservableObject
    {
        private string _key;
        private string _header;
        /// <summary>
        /// The list is readonly and has no setter, so bindings see one collection for the
        /// category's whole life; items are added and removed in place.
        /// </summary>
        private readonly ObservableCollection<Document> _items = new ObservableCollection<Document>();

        protected Category(string key, string header)
        {
            Key = key;
            Header = header;
        }

        public string Key
        {
            get { return _key; }
            set { Set(() => Key, ref _key, value); }
        }

        public string Header
        {
            get { return _header; }
            set { Set(() => Header, ref _header, value); }
        }

        public ObservableCollection<Document> Items
        {
            get { return _items; }
        }
    }
}
