/*
 * Collects the recording host names and recording options, and on Next writes them to the engine
 * as MbaHostnames, MbaAccessFunction and MbaSendFullName. The two recording flags are combined
 * into a bit value, with screen recording as 1 and operator actions as 2, and the setters never
 * let both become false. Next is enabled only with a non-empty host list and at least one flag
 * set. The constructor hooks DoNext and DoBack, and a handler that succeeds removes both
 * subscriptions.
 */
using System;
using System.Linq;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    class HostSelectionViewModel : BaseUCViewModel
    {
        #region static properties
        /// <summary>
        /// Static, so entries persist across page instances. The constructor replaces them only
        /// from engine variables that exist, and it always turns ScreenRecording on first.
        /// </summary>
        private static string hostnames;
        private static bool screenRecording = false;
        private static bool operatorActRecording = false;
        private static bool sendFullName = false;
        #endregion

        #region public properties
        public string Hostnames
        {
            get { return hostnames; }
            set
            {
                hostnames = value;
                NotifyPropertyChanged("Hostnames");
                CheckNextActivity();
            }
        }

        public bool ScreenRecording
        {
            get { return screenRecording; }
            set
            {
                screenRecording = value;
                // An attempt to clear the last active flag is refused by setting it back to true,
                // so at least one of the two recording flags stays on.
                if (value == false && OperatorActRecording == false)
                {
                    screenRecording = true;
                }
                NotifyPropertyChanged("ScreenRecording");
                CheckNextActivity();
            }
        }
        public bool OperatorActRecording
        {
            get { return operatorActRecording; }
            set
            {
                operatorActRecording = value;
                if (value == false && ScreenRecording == false)
                {
                    operatorActRecording = true;
                }
                NotifyPropertyChanged("OperatorActRecording");
                CheckNextActivity();
            }
        }

        public bool SendFullName
        {
            get { return sendFullName; }
            set
            {
                sendFullName = value;
                NotifyPropertyChanged("SendFullName");
                CheckNextActivity();
            }
        }

        #endregion

        #region ctors
        public HostSelectionViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;

            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaHostnames"))
            {
                Hostnames = BAProcessor.Instance.Bootstrapper.Engine.FormatString(BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaHostnames"]);
                CheckNextActivity();
            }

            // Turned on first so that the two assignments below can never both end false. If
            // MbaAccessFunction is absent, OperatorActRecording keeps its static value.
            ScreenRecording = true;
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaAccessFunction"))
            {
                string accessFunc = BAProcessor.Instance.Bootstrapper.Engine.FormatString(BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaAccessFunction"]);
                // биты функции доступа, как их собирает Next: 1 - запись экрана, 2 - запись действий оператора
                int access;
                int.TryParse(accessFunc, out access);
                // Operator must be assigned before Screen. Access 2 turns operator on, and then
                // screen off is allowed. Access 0, or text that TryParse cannot read, leaves
                // operator off, so the refusal keeps screen on. In the reverse order, access 2
                // would end with both flags on.
                OperatorActRecording = (access & 2) != 0;
                ScreenRecording = (access & 1) != 0;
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
                // Example: both flags give 1 + 2 = 3, and operator only gives 2. These are the
                // same bits the constructor reads back.
                int accessFunc = 0;
                if (ScreenRecording)
                {
                    accessFunc += 1;
                }
                if (OperatorActRecording)
                {
                    accessFunc += 2;
                }
                Log.Instance.Information("HostSelectionViewModel.m_InstallationVM_DoNext(): hostnames = {0} AccessFunction = {1} ",
                    Hostnames, accessFunc.ToString());

                
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaHostnames"] = Hostnames;
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaAccessFunction"] = accessFunc.ToString();
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaSendFullName"] = SendFullName ? "1" : "0";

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
        /// A host string of spaces counts as filled. The host list itself is neither split nor
        /// checked.
        /// </summary>
        private void CheckNextActivity()
        {
            if (string.IsNullOrEmpty(Hostnames) == false
                && (OperatorActRecording == true || ScreenRecording == true))
            {
                m_InstallationVM.IsNextEnabled = true;
            }
            else
                m_InstallationVM.IsNextEnabled = false;
        }
        #endregion


    }
}
