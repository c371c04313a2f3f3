using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Рабочее место администратора или пользователя (MbaArmMode: 0 - пользователь, 1 - администратор).
    /// </summary>
    public class ArmModeViewModel : BaseUCViewModel
    {
        public ArmModeViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.IsNextEnabled = true;
        }

        public bool IsAdminInstall
        {
            get { return Variable("MbaArmMode") == "1"; }
            set
            {
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaArmMode"] = value ? "1" : "0";
                NotifyPropertyChanged("IsAdminInstall");
                NotifyPropertyChanged("IsUserInstall");
            }
        }

        public bool IsUserInstall
        {
            get { return !IsAdminInstall; }
            set { IsAdminInstall = !value; }
        }
    }
}
