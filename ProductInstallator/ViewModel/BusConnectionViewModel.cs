/*
 * Collects a message-bus address as hostname, user name and password, and writes it back to the
 * engine as one amqp URI when the user presses Next. The constructor subscribes to the
 * installation view model's DoNext and DoBack events and prefills the fields from the engine's
 * MbaBusConnection URI. When either handler succeeds it removes both subscriptions, so this
 * instance stops reacting to later page changes. Every property setter re-runs CheckNextActivity,
 * so the shared Next button is enabled only while all three fields are filled.
 */
using System;
using ProductInstallator.WorkFlow;
using ProductInstallator.Commands;
using RALMEFEN.Utils;
using Microsoft.Win32;

namespace ProductInstallator.ViewModel
{
    internal class BusConnectionViewModel : BaseUCViewModel
    {

        #region static properties
        /// <summary>
        /// Static, so the values are shared by every instance and survive when the page is built
        /// again, for example after Back. The constructor overwrites them only when
        /// MbaBusConnection exists.
        /// </summary>
        private static string m_hostname;
        private static string m_username;
        private static string m_password;
        #endregion

        #region public properties
        public String Hostname
        {
            get { return m_hostname; }
            set
            {
                m_hostname = value;
                NotifyPropertyChanged("Hostname");
                CheckNextActivity();
            }
        }

        public String Username
        {
            get { return m_username; }
            set
            {
                m_username = value;
                NotifyPropertyChanged("Username");
                CheckNextActivity();
            }
        }
        public String Password
        {
            get { return m_password; }
            set
            {
                m_password = value;
                NotifyPropertyChanged("Password");
                CheckNextActivity();
            }
        }


        #endregion

        #region ctors
        public BusConnectionViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;

            // If the stored text is not a valid URI, ParseString throws. The catch logs it and
            // leaves the fields as they were, so the page still opens.
            try
            {
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaBusConnection"))
                {
                    String busConnectionString = BAProcessor.Instance.Bootstrapper.Engine.FormatString(BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaBusConnection"]);
                    ParseString(busConnectionString);
                    CheckNextActivity();
                }
            }
            catch(Exception ex)
            {
                Log.Instance.Exception(ex).Error("BusConnectionViewModel ctr");
            }
           }

        private void ParseString(String _uriString)
        {
            Uri busConnection = new Uri(_uriString);
            Hostname = busConnection.Host;
            string userInfo = busConnection.UserInfo;
            if (!String.IsNullOrEmpty(userInfo))
            {
                string[] ui = userInfo.Split(':');
                if ((ui.Length <= 2))
                {
                    Username = Uri.UnescapeDataString(ui[0]);
                    if(ui.Length == 2)
                    {
                        Password = Uri.UnescapeDataString(ui[1]);
                    }
                }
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
                // Both parts are escaped, so a ':' or '@' inside them becomes %3A or %40. That
                // lets ParseString split the stored value again on its single colon.
                String busConnectionString = "amqp://" + Uri.EscapeDataString(Username) + ":" + Uri.EscapeDataString(Password) + "@" + Hostname + "/";
                Log.Instance.Information("BusConnectionViewModel.m_InstallationVM_DoNext(): MbaBusConnection = {0}",
                        "amqp://" + Username + ":***@" + Hostname + "/");

                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaBusConnection"] = busConnectionString;
                // The handlers are detached only on success. After an exception the method returns
                // false and the handlers stay attached for another try.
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
        /// Whitespace-only values count as empty, so a field holding only spaces keeps Next
        /// disabled.
        /// </summary>
        private void CheckNextActivity()
        {
            if ((string.IsNullOrWhiteSpace(Hostname) == false)
                && (string.IsNullOrWhiteSpace(Username) == false)
                && (string.IsNullOrWhiteSpace(Password) == false))
            {
                m_InstallationVM.IsNextEnabled = true;
            }
            else
            {
                m_InstallationVM.IsNextEnabled = false;
            }
        }
        #endregion
    }
}
