using System;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class SmdrDataSourceViewModel : BaseUCViewModel
    {
        public string DataSource
        {
            get
            {
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaDataSource"))
                {
                    return BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaDataSource"];
                }
                return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_InstallationVM.IsNexEnabled = true;
                    BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaDataSource"] = value;
                    NotifyPropertyChanged("DataSource");
                }
            }
        }

        public SmdrDataSourceViewModel(InstallationViewModel _instVM)
            : base(_instVM)
        {
            m_InstallationVM.IsNexEnabled = false;
        }
    }
}
