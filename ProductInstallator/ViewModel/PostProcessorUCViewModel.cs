/*
 * Backs a wizard page where the user enters a server host for the bootstrapper variable
 * MbaServerHost. On construction it subscribes to the shared installation view model's DoNext and
 * DoBack events and pre-fills the host from that variable if it exists. Every change to the host
 * re-evaluates whether Next is enabled. When Next fires, the host is written back to the engine
 * and both handlers are removed; Back removes them without saving.
 */
using System;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class PostProcessorServerViewModel : BaseUCViewModel
    {
        public string ServerHost
        {
            get
            {
                return serverHost;
            }
            set
            {
                serverHost = value;
                NotifyPropertyChanged("ServerHost");
                // Next is enabled only while the host is non-empty, so clearing the field disables
                // navigation at once.
                CheckNextActivity();
            }
        }

        public PostProcessorServerViewModel(InstallationViewModel _vm) : base(_vm)
        {
            m_InstallationVM.DoNext += new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack += new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);

            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaServerHost"))
            {
                ServerHost = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaServerHost"];
                CheckNextActivity();
            }
        }

        /// <summary>
        /// Static, so the value is shared by all instances and survives when the page is built
        /// again. A new instance still shows the last typed host if the engine variable is absent.
        /// </summary>
        private static string serverHost;

        /// <summary>
        /// Returning true lets the wizard advance. Any exception is logged and false is returned;
        /// Unsubscribe is then skipped, so the handlers stay attached.
        /// </summary>
        private bool m_InstallationVM_DoNext()
        {
            try
            {
                Log.Instance.Information("HostSelectionViewModel.m_InstallationVM_DoNext(): ServerHost = {0}", new object[] { ServerHost });

                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaServerHost"] = ServerHost;                

                Unsubscribe();
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
            return false;
        }

        private void Unsubscribe()
        {
            m_InstallationVM.DoNext -= new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack -= new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);
        }

        private void m_InstallationVM_DoBack()
        {
            Unsubscribe();
        }

        private void CheckNextActivity()
        {
            if (!string.IsNullOrEmpty(ServerHost))
            {
                m_InstallationVM.IsNextEnabled = true;
            }
            else
            {
                m_InstallationVM.IsNextEnabled = false;
            }
        }
    }
}
