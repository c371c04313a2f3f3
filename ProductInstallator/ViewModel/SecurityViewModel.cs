/*
 * A wizard page model for choosing an optional network HASP server. It keeps the shared
 * InstallationViewModel's Next button enabled only when the network option is off or a server name
 * is filled in. On Next it passes the server to BAProcessor.AplyNetHasp, and it detaches its
 * DoNext and DoBack handlers when the user leaves the page either way.
 */
using System;
using System.Windows.Forms;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;
using UtilsLog = RALMEFEN.Utils.Log;

namespace ProductInstallator.ViewModel
{
    public class SecurityViewModel : BaseUCViewModel
    {
        private bool m_useNetHasp;
        private string m_server = string.Empty;

        public bool UseNetHasp
        {
            get { return m_useNetHasp; }
            set
            {
                m_useNetHasp = value;
                NotifyPropertyChanged("UseNetHasp");
                // Every change to either input re-evaluates the Next button.
                CheckNextActivity();
            }
        }

        public string HaspServer
        {
            get { return m_server; }
            set
            {
                m_server = value;
                NotifyPropertyChanged("HaspServer");
                CheckNextActivity();
            }
        }

        public SecurityViewModel()
            : base(null)
        {
        }

        public SecurityViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;
            // Sets the Next button from the initial state: with the network option off, Next
            // starts enabled.
            CheckNextActivity();
        }

        private bool m_InstallationVM_DoNext()
        {
            try
            {
                if (m_useNetHasp)
                {
                    UtilsLog.Instance.Information("SecurityViewModel.m_InstallationVM_DoNext(): NetHasp server = {0}", HaspServer);
                    BAProcessor.Instance.AplyNetHasp(HaspServer);
                }
                else
                {
                    UtilsLog.Instance.Information("SecurityViewModel.m_InstallationVM_DoNext(): Use NetHasp = {0}", m_useNetHasp);
                }
                // Handlers are removed only after success, so this check does not run again for
                // later pages.
                Unsubscribe();
                return true;
            }
            catch (Exception ex)
            {
                UtilsLog.Instance.Exception(ex).Error("Exception occured");
            }
            // A thrown exception is logged and returns false, which keeps the user on this page
            // with the handlers still attached.
            return false;
        }

        private void Unsubscribe()
        {
            m_InstallationVM.DoNext -= m_InstallationVM_DoNext;
            m_InstallationVM.DoBack -= m_InstallationVM_DoBack;
        }

        private void m_InstallationVM_DoBack()
        {
            Unsubscribe();
        }

        private void CheckNextActivity()
        {
            // && binds tighter than ||, so Next is enabled when the option is off or the server is
            // non-empty; a whitespace-only name counts as filled in.
            if (UseNetHasp && !string.IsNullOrEmpty(HaspServer) || !UseNetHasp)
            {
                m_InstallationVM.IsNextEnabled = true;
                return;
            }
            m_InstallationVM.IsNextEnabled = false;
        }
    }
}
