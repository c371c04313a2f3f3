/*
 * Lets the user enter one clusterer host with an optional ":port" and checks it against a pattern
 * before enabling Next. On Next it stores the whole entry in MbaHostname and the port, if there is
 * one, in MbaRmiPort. The constructor hooks DoNext and DoBack, and a handler that succeeds drops
 * both subscriptions.
 */
using System;
using System.Linq;
using RALMEFEN.Utils;
using System.Text.RegularExpressions;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class ClustererLocationViewModel : BaseUCViewModel
    {
        #region static properties
        /// <summary>
        /// Static, so the entered host is kept across page instances unless MbaHostname is present
        /// and overrides it.
        /// </summary>
        private static string hostname;
        #endregion

        #region public properties
        public string Hostname
        {
            get { return hostname; }
            set
            {
                hostname = value;
                NotifyPropertyChanged("Hostname");
                CheckNextActivity();
            }
        }
        #endregion
        #region ctors
        public ClustererLocationViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;

            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaHostname"))
            {
                Hostname = BAProcessor.Instance.Bootstrapper.Engine.FormatString(BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaHostname"]);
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
                Log.Instance.Information("HostSelectionViewModel.m_InstallationVM_DoNext(): hostnames = {0}",
                    Hostname);
                
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaHostname"] = Hostname;

                // Example: "node1:1099" splits into "node1" and "1099", so MbaRmiPort becomes
                // "1099". "node1" alone leaves MbaRmiPort unchanged. If Hostname is null, Split
                // throws and the catch returns false.
                string[] spltted = Hostname.Split(':');
                if (spltted.Length > 1)
                {
                    string port = spltted[1];
                    BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaRmiPort"] = port;
                }
               
                Unsubscribe();
                return true;
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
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

        /// <summary>
        /// The pattern is rebuilt on every check. "node1" and "node1:1099" match. "node 1",
        /// "node1:" and "node1:abc" do not, because a colon is only allowed directly before digits
        /// at the end.
        /// </summary>
        private void CheckNextActivity()
        {
                //test regular expression
                //-Everyting but not " ",!,",#,$,%,&,',(,),@,^,*,=,+"
                //-Options-ends with (:port)
            Regex expr = new Regex("^[^\\s:!-)\\@\\^\\*\\=\\+]+?(:[0-9]+)?$", RegexOptions.IgnoreCase);
            

            if (string.IsNullOrEmpty(Hostname) == false)

                m_InstallationVM.IsNextEnabled = expr.IsMatch(Hostname);
            else
                m_InstallationVM.IsNextEnabled = false;
        }
        #endregion


    }
}
