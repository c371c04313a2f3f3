/*
 * Base class for sidebar items. It holds a Header text that raises change notifications and the
 * owning Category, which DataManager uses to remove items and empty categories.
 */
using GalaSoft.MvvmLight;

namespace AsrThemeStudyUi.Documents
{
    public abstract class Document : ObservableObject
    {
        protected Document(Category parent, string text)
        {
            Parent = parent;
            Header = text;
        }

        public string Header
        {
            get { return _header; }
            set { Set(() => Header, ref _header, value); }
        }

        public Category Parent { get; set; }
        private string _header;
    }
}
