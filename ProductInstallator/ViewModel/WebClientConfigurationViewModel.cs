/*
 * Backs a wizard page for web client settings: a protocol chosen from http or https, a reporting
 * service host and a reporting service URL. These are saved to MbaProtocol,
 * MbaReportingServiceHost and MbaReportingServiceUrl on Next. The constructor selects http, fills
 * the protocol list, subscribes to the installation view model's DoNext and DoBack events, and
 * pre-fills host and URL from engine variables if present. Next depends on the host alone: it is
 * enabled while the host is non-empty, and changing the URL re-checks the host rather than the
 * URL.
 */
using System;
using RALMEFEN.Utils;
using System.Collections.ObjectModel;

namespace ProductInstallator.ViewModel
{
    public class WebClientConfigurationViewModel : BaseUCViewModel
    {
        /// <summary>
        /// Set once in the constructor. The auto-property raises no change notification, so the
        /// list has to be in place before the view binds to it.
        /// </summary>
        public ObservableCollection<string> Protocols { get; set; }

        private string m_selectedProtocol;

        public string SelectedProtocol
        {
            get
            {
                return m_selectedProtocol;
            }
            set
            {
                m_selectedProtocol = value;
                NotifyPropertyChanged("SelectedProtocol");
            }
        }

        /// <summary>
        /// Unlike the static backing fields of the other pages, these are instance fields. Host and
        /// URL are therefore restored only from the engine variables each time the page is built.
        /// </summary>
        private string serverHost;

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
                CheckNextActivity(serverHost);
            }
        }

        private string reportingServiceUrl;

        public string ReportingServiceUrl
        {
            get
            {
                return reportingServiceUrl;
            }
            set
            {
                reportingServiceUrl = value;
                NotifyPropertyChanged("ReportingServiceUrl");
                CheckNextActivity(ServerHost);
            }
        }

        public WebClientConfigurationViewModel(InstallationViewModel _vm) : base(_vm)
        {
            // The protocol is not read back from the engine, so each new instance starts at http
            // even if MbaProtocol was saved earlier.
            SelectedProtocol = "http";
            setProtocolsList();
            m_InstallationVM.DoNext += new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack += new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);
            setDefaultFieldValues();
        }
        
        private void setProtocolsList()
        {
            Protocols = new ObservableCollection<string>();
            Protocols.Add("http");
            Protocols.Add("https");
        }

        private void setDefaultFieldValues()
        {
            setDefaultFieldValueServerHost("MbaReportingServiceHost");
            setDefaultFieldValueReportingService("MbaReportingServiceUrl");
        }

        private void setDefaultFieldValueServerHost(string msiProperty)
        {
            if (ProductInstallator.WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains(msiProperty))
            {
                ServerHost = ProductInstallator.WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables[msiProperty];
                CheckNextActivity(ServerHost);
            }
        }

        private void setDefaultFieldValueReportingService(string msiProperty)
        {
            if (ProductInstallator.WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains(msiProperty))
            {
                ReportingServiceUrl = ProductInstallator.WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables[msiProperty];
                CheckNextActivity(ServerHost);
            }
        }

        /// <summary>
        /// Any exception from logging or saving is logged and false is returned. In that case
        /// Unsubscribe is not reached and both handlers remain attached.
        /// </summary>
        private bool m_InstallationVM_DoNext()
        {
            try
            {
                return DoNext();
            }
            catch (System.Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
            return false;
        }

        private bool DoNext()
        {
            logPropertyValues();
            setMsiProperties();
            Unsubscribe();
            return true;
        }

        private void logPropertyValues()
        {
            log("ServerHost", ServerHost);
            log("ReportingServiceUrl", ReportingServiceUrl);
            log("SelectedProtocol", SelectedProtocol);
        }

        private void log(string propertyName, string property)
        {
            Log.Instance.Information("HostSelectionViewModel.m_InstallationVM_DoNext(): {0} = {1}", new object[] { propertyName, property });
        }

        private void setMsiProperties()
        {
            setMsiProperty("MbaReportingServiceHost", ServerHost);
            setMsiProperty("MbaReportingServiceUrl", ReportingServiceUrl);
            setMsiProperty("MbaProtocol", SelectedProtocol);
        }

        /// <summary>
        /// Writes the value as given with no emptiness check, so an empty or unset URL is passed to
        /// the engine unchanged.
        /// </summary>
        private void setMsiProperty(string msiProperty, string property)
        {
            ProductInstallator.WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables[msiProperty] = property;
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

        /// <summary>
        /// Takes the value to test as a parameter, but every caller passes the host, so the URL
        /// never affects whether Next is enabled.
        /// </summary>
        private void CheckNextActivity(string property)
        {
            if (!string.IsNullOrEmpty(property))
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
