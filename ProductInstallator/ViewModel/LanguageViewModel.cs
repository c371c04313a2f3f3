/*
 * Backs the language choice dialog, holding the available languages, the selected ID and the
 * window title. Invoking SetLanguageCommand records the chosen culture name in the registry and in
 * the bootstrapper engine, sets Result to OK and asks the view to close.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using ProductInstallator.Commands;
using ProductInstallator.Helpers;
using ProductInstallator.Models;
using ProductInstallator.WorkFlow;
using Resources = ProductInstallator.Properties.Resources;

namespace ProductInstallator.ViewModel
{
    public class LanguageViewModel : BaseNotifier
    {
        #region Fields

        /// <summary>
        /// Compared with each Language's ID, not used as a position in Languages.
        /// </summary>
        int m_selectedLanguageIndx;

        string m_title;
        DialogResult m_result;

        DelegateCommand m_setLanguageCommand;

        #endregion

        #region Props

        public string Title
        {
            get { return m_title; }
            set
            {
                m_title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public DialogResult Result
        {
            get { return m_result; }
            set
            {
                m_result = value;
                NotifyPropertyChanged("Result");
            }
        }

        public ObservableCollection<Language> Languages { get; set; }

        public int SelectedLanguageIndx
        {
            get { return m_selectedLanguageIndx; }
            set
            {
                m_selectedLanguageIndx = value;
                NotifyPropertyChanged("SelectedLanguageIndx");
            }
        }

        #endregion

        #region Constructor

        public LanguageViewModel()
        {
            // Title is still null at this point, so the check below always sets the language
            // caption.
            Languages = new ObservableCollection<Language>();

            if (string.IsNullOrEmpty(Title))
                Title = Resources.Language;
        }

        /// <summary>
        /// The chained constructor first sets the default title; a non-empty _title then replaces
        /// it, so "Product" gives the installation caption followed by " Product".
        /// </summary>
        public LanguageViewModel(string _title) : this()
        {
            if (string.IsNullOrEmpty(_title))
                Title = Resources.Language;
            else
                Title = Resources.Installation + " " + _title;
        }

        #endregion

        #region Commands

        public ICommand SetLanguageCommand
        {
            // The command is created on first read, and the same instance is returned afterwards.
            get { return m_setLanguageCommand ?? (m_setLanguageCommand = new DelegateCommand(SetLanguage)); }
        }

        void SetLanguage()
        {
            // Expects Languages to hold an entry whose ID, cast to int, equals the selected value.
            Language selectedLanguage = Languages.FirstOrDefault(x => (int)x.ID == SelectedLanguageIndx);

            RALMEFEN.Utils.Log.Instance.Debug("LanguageViewModel.SetLanguage(): Language = '{0}'.", selectedLanguage.Culture.Name);
            RegistryWork.RegistrateLanguage(selectedLanguage.Culture.Name);
            BAProcessor.Instance.SetLanguage(selectedLanguage.Culture.Name);

            // Result is set before the close request so the dialog's caller can read OK once the
            // window closes.
            Result = DialogResult.OK;
            OnRequestClose();
        }

        #endregion
    }
}
