/*
 * Shows four clusterer service settings: RMI port, pool size, service display name and
 * description. They are prefilled from same-named engine string variables and written back
 * unchanged on Next. Nothing is validated, because CheckNextActivity enables Next unconditionally,
 * so the setters' calls to it only keep the shared button on. The constructor hooks DoNext and
 * DoBack, and a handler that succeeds removes both subscriptions.
 */
using System;
using System.Linq;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class ClustererParamViewModel : BaseUCViewModel
    {
        #region static properties
        /// <summary>
        /// Static, so values entered here persist across page instances. The constructor overwrites
        /// only those whose engine variable exists.
        /// </summary>
        private static string rmiPort;
        private static string poolSize;
        private static string serviceDisplayName;
        private static string serviceDescription;
        #endregion
        #region public properties
        public string RmiPort
        {
            get { return rmiPort; }
            set
            {
                rmiPort = value;
                NotifyPropertyChanged("RmiPort");
                CheckNextActivity();
            }
        }

        public string PoolSize
        {
            get { return poolSize; }
            set
            {
                poolSize = value;
                NotifyPropertyChanged("PoolSize");
                CheckNextActivity();
            }
        }
        public string ServiceDisplayName
        {
            get { return serviceDisplayName; }
            set
            {
                serviceDisplayName = value;
                NotifyPropertyChanged("ServiceDisplayName");
                CheckNextActivity();
            }
        }
        public string ServiceDescription
        {
            get { return serviceDescription; }
            set
            {
                serviceDescription = value;
                NotifyPropertyChanged("ServiceDescription");
                CheckNextActivity();
            }
        }
        #endregion
        #region ctors
        public ClustererParamViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;

            // Runs before the variables are loaded. It does not look at the fields, so Next is
            // enabled whether or not any value is found.
            CheckNextActivity();
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaPoolSize"))
            {
                // The raw variable values are read here, without passing them through the engine's
                // FormatString as the other pages do.
                PoolSize = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaPoolSize"];
            }
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaRmiPort"))
            {
                // If ClustererLocationViewModel's Next ran earlier with a host:port entry,
                // MbaRmiPort already holds that port and it prefills RmiPort here.
                RmiPort = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaRmiPort"];
            }
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaServiceDescription"))
            {
                ServiceDescription = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaServiceDescription"];
            }
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaServiceDisplayName"))
            {
                ServiceDisplayName = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaServiceDisplayName"];
            }
        }

        #endregion ctors

        #region Private methods
        //called, when user presses Next button. 
        //return true, if there are no errors
        private bool m_InstallationVM_DoNext()
        {
            try
            {
                // All four values are written back every time, so a value cleared in the UI is
                // written as it stands. If a write throws, the catch logs it, the method returns
                // false and the handlers stay attached.
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaPoolSize"] = PoolSize;
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaRmiPort"] = RmiPort;
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaServiceDescription"] = ServiceDescription;
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaServiceDisplayName"] = ServiceDisplayName;

                Unsubscribe();
                return true;
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
            return false;
        }

        private void m_InstallationVM_DoBack()
        {
            Unsubscribe();
        }

        private void Unsubscribe()
        {
            m_InstallationVM.DoNext -= m_InstallationVM_DoNext;
            m_InstallationVM.DoBack -= m_InstallationVM_DoBack;
        }

        private void CheckNextActivity()
        {
                m_InstallationVM.IsNextEnabled = true;
        }
        #endregion


    }
}
