using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Вход в систему: учётная запись Windows (MbaUseSystemLogin = 1) или пользователь программы (MbaUserLogin).
    /// </summary>
    public class AuthenticationViewModel : BaseUCViewModel
    {
        public AuthenticationViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.IsNexEnabled = true;
        }

        public bool UseSystemLogin
        {
            get { return Variable("MbaUseSystemLogin", "1") == "1"; }
            set
            {
                Variables["MbaUseSystemLogin"] = value ? "1" : "0";
                NotifyPropertyChanged("UseSystemLogin");
                m_InstallationVM.IsNexEnabled = value || !string.IsNullOrEmpty(UserLogin);
            }
        }

        public string UserLogin
        {
            get { return Variable("MbaUserLogin"); }
            set
            {
                Variables["MbaUserLogin"] = value;
                NotifyPropertyChanged("UserLogin");
                m_InstallationVM.IsNexEnabled = UseSystemLogin || !string.IsNullOrEmpty(value);
            }
        }

        private static Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Variables<string> Variables
        {
            get { return BAProcessor.Instance.Bootstrapper.Engine.StringVariables; }
        }
    }
}
