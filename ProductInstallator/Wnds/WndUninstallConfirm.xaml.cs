/*
 * Uninstall confirmation dialog that binds to its own properties through INotifyPropertyChanged.
 * On the uninstall click, CheckConditions rebuilds ProgramsToClose from running processes. If any
 * are listed, the warning appears, the goodbye text hides and the button is relabelled for a
 * retry; otherwise DialogResult becomes true. The title and prompt are built from BAProcessor's
 * ProductTitle.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.Wnds {

	/// <summary>
	/// Логика взаимодействия для WndUninstallConfirm.xaml
	/// </summary>
	public partial class WndUninstallConfirm : System.Windows.Window, System.ComponentModel.INotifyPropertyChanged
	{
		public WndUninstallConfirm()
		{
			InitializeComponent();
        }

		private void OnEmailNavigate(object sender, RequestNavigateEventArgs e)
		{
			Hyperlink link = sender as Hyperlink;
			if (link == null)
			{
				return;
			}

			// The link's URI text gets a mailto: prefix and is handed to Process.Start; any
			// failure to start is reported as an invalid address.
			string parameter = @"mailto:" + link.NavigateUri.ToString();
			try
			{
				Process.Start(parameter);
			}
			catch
			{
				System.Windows.MessageBox.Show("That e-mail address is invalid.", "E-mail error");
			}
		}

		/// <summary>
		/// Set only by UninstallClick; the computed properties below have no fields of their own,
		/// so they change only when NotifyPropertyChanged is raised for them.
		/// </summary>
		private bool showCloseProgramsWarning = false;
		private ObservableCollection<string> programsToClose = new ObservableCollection<string>();
        public ObservableCollection<string> ProgramsToClose{
			get { return programsToClose; } 
		}

		public Visibility CloseProgramsTextVisibility
		{
			get {
				if (showCloseProgramsWarning)
				{ return Visibility.Visible;	}
				return Visibility.Collapsed; 
		
		}
		}

		public Visibility GoodbuyTextVisibility
		{
			get { 
				if (showCloseProgramsWarning)
				{ return Visibility.Collapsed; }
				return Visibility.Visible;
			}
		}

		public string UninstallButtonText
		{
			get {
                if (showCloseProgramsWarning)
                { return "Повторить"; }
                return "Удалить";
			}
		}

		public string WindowTitle { get {
			return string.Format("{0} - Установка", BAProcessor.Instance.ProductTitle);
		} }

		public string ConfirmText { get {
			return string.Format("Удалить {0}?", BAProcessor.Instance.ProductTitle);
		} }

		private void UninstallClick(object sender, RoutedEventArgs e)
		{
			showCloseProgramsWarning = !CheckConditions();
			// The notifications follow the flag change so the texts and button label switch
			// together; the early return leaves the dialog open for another attempt.
			NotifyPropertyChanged("CloseProgramsTextVisibility");
			NotifyPropertyChanged("GoodbuyTextVisibility");
			NotifyPropertyChanged("UninstallButtonText");
			NotifyPropertyChanged("ProgramsToClose");

			if (showCloseProgramsWarning) return;

			DialogResult = true;
		}

		/// <summary>
		/// Put some validation in one place
		/// </summary>
		private bool CheckConditions()
		{
			programsToClose.Clear();
			// WINWORD matters only when an x86 or x64 Transcriber component is present. Example:
			// with Transcriber_x64, WINWORD and DictationApp all running, the list has two entries
			// and the method returns false.
			if (TranscriberIsInComponents() && WordIsRunning() && !programsToClose.Contains("Microsoft Word"))
			{
				programsToClose.Add("Microsoft Word");
			}
			if (DictationAppIsRunning())
			{
				string title = BAProcessor.Instance.ProductTitle;
				if (!programsToClose.Contains(title) )
				{   programsToClose.Add(title); }
			}

			return programsToClose.Count == 0;
		}

		private bool TranscriberIsInComponents()
		{
			return ComponentsProcessor.Instance.Contains("Transcriber_x86") ||
				ComponentsProcessor.Instance.Contains("Transcriber_x64");
		}

		private bool WordIsRunning()
		{
			Process[] dictation = Process.GetProcessesByName("WINWORD");
			return (dictation.Length > 0);
		}
	
		private bool DictationAppIsRunning()
		{
            Process[] dictation = Process.GetProcessesByName("DictationApp");
			return (dictation.Length > 0);
		}

		#region PropertyChange

		#region INotifyPropertyChanged implementation
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The default empty name tells WPF bindings that every property may have changed.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName = "")
		{
			if (this.PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#endregion
	}
}
