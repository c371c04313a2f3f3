using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Сервер Operator Probe: адрес (MbaOperatorProbeHost) и порт (MbaOperatorProbePort).
    /// </summary>
    public class OperatorProbeServerViewModel : BaseUCViewModel
    {
        public OperatorProbeServerViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            CheckNextActivity();
        }

        public string ServerHost
        {
            get { return Variable("MbaOperatorProbeHost"); }
            set { Set("MbaOperatorProbeHost", value, "ServerHost"); }
        }

        public string ServerPort
        {
            get { return Variable("MbaOperatorProbePort"); }
            set { Set("MbaOperatorProbePort", value, "ServerPort"); }
        }

        private void Set(string name, string value, string property)
        {
            BAProcessor.Instance.Bootstrapper.Engine.StringVariables[name] = value;
            NotifyPropertyChanged(property);
            CheckNextActivity();
        }

        private void CheckNextActivity()
        {
            int port;
            m_InstallationVM.IsNextEnabled = !string.IsNullOrEmpty(ServerHost) && int.TryParse(ServerPort, out port) && port > 0 && port < 65536;
        }
    }
}
