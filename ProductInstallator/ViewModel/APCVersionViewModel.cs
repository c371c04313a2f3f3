using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Версия АТС (MbaApcVersion: 4 или 5) и адрес её OAI (MbaOaiAddress).
    /// </summary>
    public class APCVersionViewModel : BaseUCViewModel
    {
        public APCVersionViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            CheckNextActivity();
        }

        public bool IsVersion5
        {
            get { return Variable("MbaApcVersion") == "5"; }
            set
            {
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaApcVersion"] = value ? "5" : "4";
                NotifyPropertyChanged("IsVersion5");
                NotifyPropertyChanged("IsVersion4");
            }
        }

        public bool IsVersion4
        {
            get { return !IsVersion5; }
            set { IsVersion5 = !value; }
        }

        public string OaiAddress
        {
            get { return Variable("MbaOaiAddress"); }
            set
            {
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaOaiAddress"] = value;
                NotifyPropertyChanged("OaiAddress");
                CheckNextActivity();
            }
        }

        private void CheckNextActivity()
        {
            m_InstallationVM.IsNextEnabled = !string.IsNullOrEmpty(OaiAddress);
        }
    }
}
