using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Страница SQL Server: ставить ли SQL Server (MbaNotInstallSql).
    /// Не ставить можно, если SQL Server уже есть на компьютере (MbaSqlInstalled = 1).
    /// </summary>
    public class MssqlViewModel : BaseUCViewModel
    {
        public MssqlViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.IsNextEnabled = true;
        }

        public bool EnableNotInstallSqlCheckBox
        {
            get { return Variable("MbaSqlInstalled") == "1"; }
        }

        public bool NotInstallSql
        {
            get { return Variable("MbaNotInstallSql") == "1"; }
            set
            {
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaNotInstallSql"] = value ? "1" : "0";
                NotifyPropertyChanged("NotInstallSql");
            }
        }
    }
}
