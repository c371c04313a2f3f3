/*
 * Binds a data-source field directly to the engine string variable MbaDataSource, with no local
 * copy. Reads return the variable, or an empty string if it is missing. Writes store the value at
 * once and enable Next only for a non-empty value.
 */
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
                m_InstallationVM.IsNextEnabled = !string.IsNullOrEmpty(value);
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaDataSource"] = value;
                NotifyPropertyChanged("DataSource");
            }
        }

        public SmdrDataSourceViewModel(InstallationViewModel _instVM)
            : base(_instVM)
        {
            m_InstallationVM.IsNextEnabled = !string.IsNullOrEmpty(DataSource);
        }
    }
}
