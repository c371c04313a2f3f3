/*
 * Edits the data-service connections and two authentication flags for a client install, prefilled
 * from engine variables and written back on Next. The two numeric engine flags are packed into one
 * CheckAuthenticity value: LDAP in bit 1 (value 2) and Windows in bit 0 (value 1). DoNext unpacks
 * them again. The constructor hooks DoNext and DoBack, and a handler that succeeds unhooks both.
 * Only DataServiceConnections decides whether Next is enabled.
 */
using System;
using System.Linq;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;


namespace ProductInstallator.ViewModel
{
    class ClientClickOnceViewModel : BaseUCViewModel
    {
        #region static properties
        /// <summary>
        /// Static fields keep their values across instances of the page. The constructor resets
        /// only checkAuthenticity.
        /// </summary>
        private static string dataServiceConnections;
        private static string setupLanguage;
        private static long checkAuthenticity = 0;
        #endregion

        #region public properties
        public string DataServiceConnections
        {
            get { return dataServiceConnections; }
            set
            {
                dataServiceConnections = value;
                NotifyPropertyChanged("DataServiceConnections");
                CheckNextActivity();
            }
        }

        public string SetupLanguage
        {
            get { return setupLanguage; }
            set
            {
                setupLanguage = value;
                NotifyPropertyChanged("SetupLanguage");
                CheckNextActivity();
            }
        }

        public long CheckAuthenticity
        {
            get { return checkAuthenticity; }
            set
            {
                checkAuthenticity = value;
                NotifyPropertyChanged("CheckAuthenticity");
                CheckNextActivity();
            }
        }

        #endregion

        #region ctors
        public ClientClickOnceViewModel(InstallationViewModel _vm)
            : base(_vm)
        {

            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;

            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaDataServiceConnections"))
            {
                DataServiceConnections = BAProcessor.Instance.Bootstrapper.Engine.FormatString(BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaDataServiceConnections"]);
                CheckNextActivity();
            }

            // The value is reset before adding, because the static field would otherwise still
            // hold the bits of a previous instance. The += steps below would then add onto them.
            CheckAuthenticity = 0;

            if (BAProcessor.Instance.Bootstrapper.Engine.NumericVariables.Contains("MbaRegistryUseLdapAuthentication"))
            {
                // Example: LDAP 1 and Windows 1 give (1 << 1) + 1 = 3. LDAP 0 and Windows 1 give
                // 1.
                CheckAuthenticity += BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaRegistryUseLdapAuthentication"] << 1;
                CheckNextActivity();
            }
   
            if (BAProcessor.Instance.Bootstrapper.Engine.NumericVariables.Contains("MbaRegistryUseWindowsAuthentication"))
            {
                CheckAuthenticity += BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaRegistryUseWindowsAuthentication"];
                CheckNextActivity();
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
                Log.Instance.Information("ClientClickOnceViewModel.m_InstallationVM_DoNext(): DataServiceConnections = {0}",
                    DataServiceConnections);
                
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaDataServiceConnections"] = DataServiceConnections;

                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaSetupLanguage"] = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLang"];
                
                // Unpacks the bits. For 3, LDAP gets (3 & 2) >> 1 = 1 and Windows gets 3 & 1 = 1.
                // For 2, they get 1 and 0.
                BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaRegistryUseLdapAuthentication"] = (CheckAuthenticity & 0x02) >> 1;
                BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaRegistryUseWindowsAuthentication"] = (CheckAuthenticity & 0x01);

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

        /// <summary>
        /// The authentication bits never affect Next. A string of spaces counts as filled here.
        /// </summary>
        private void CheckNextActivity()
        {

            if (string.IsNullOrEmpty(DataServiceConnections) == false)
                m_InstallationVM.IsNextEnabled = true;
            else
                m_InstallationVM.IsNextEnabled = false;
        }
        #endregion


    }
}
