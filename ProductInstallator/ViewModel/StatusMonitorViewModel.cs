/*
 * Backs a wizard page for a UI edit password kept in the engine variable MbaUiEditPassword.
 * Construction subscribes to the installation view model's DoNext and DoBack events and loads any
 * existing value. Every change re-evaluates Next, which stays disabled until the password is
 * non-empty. On Next the password is written to the engine and both handlers are removed; Back
 * removes them without saving.
 */
using System;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class StatusMonitorViewModel : BaseUCViewModel
    {
        public string UiEditPassword
        {
            get
            {
                return uiEditPassword;
            }
            set
            {
                uiEditPassword = value;
                NotifyPropertyChanged("UiEditPassword");
                CheckNextActivity();
            }
        }

        public StatusMonitorViewModel(InstallationViewModel _vm) : base(_vm)
        {
            m_InstallationVM.DoNext += new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack += new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);

            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaUiEditPassword"))
            {
                UiEditPassword = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaUiEditPassword"];
                CheckNextActivity();
            }
        }

        /// <summary>
        /// Static, so a typed password outlives this instance and reappears if the page is created
        /// again.
        /// </summary>
        private static string uiEditPassword;

        /// <summary>
        /// Any exception is logged and false is returned, which leaves both handlers attached
        /// because Unsubscribe is not reached.
        /// </summary>
        private bool m_InstallationVM_DoNext()
        {
            try
            {
                // Only a placeholder is logged: "<empty>" for null or empty, otherwise asterisks,
                // so this call does not write the password text itself.
                Log.Instance.Information("HostSelectionViewModel.m_InstallationVM_DoNext(): UiEditPassword = {0}", new object[] { string.IsNullOrEmpty(UiEditPassword) ? "<empty>" : "******" });

                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaUiEditPassword"] = UiEditPassword;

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
            if (!string.IsNullOrEmpty(UiEditPassword))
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
