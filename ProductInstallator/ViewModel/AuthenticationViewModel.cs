using System;
using ProductInstallator.WorkFlow;
using UtilsLog = RALMEFEN.Utils.Log;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Вход в систему: учётная запись Windows или пользователь программы с паролем; выбор передаётся
    /// BAProcessor.ApplyCredentials (для учётной записи Windows - пустые логин и пароль).
    /// </summary>
    public class AuthenticationViewModel : BaseUCViewModel
    {
        private bool m_useSystemLogin = true;
        private string m_userLogin = string.Empty;
        private string m_errorText = string.Empty;

        public AuthenticationViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;
            m_InstallationVM.IsNextEnabled = true;
        }

        public bool UseSystemLogin
        {
            get { return m_useSystemLogin; }
            set
            {
                m_useSystemLogin = value;
                NotifyPropertyChanged("UseSystemLogin");
            }
        }

        public string UserLogin
        {
            get { return m_userLogin; }
            set
            {
                m_userLogin = value;
                NotifyPropertyChanged("UserLogin");
            }
        }

        public string Password { get; set; }

        public string ErrorText
        {
            get { return m_errorText; }
            set
            {
                m_errorText = value;
                NotifyPropertyChanged("ErrorText");
            }
        }

        private bool m_InstallationVM_DoNext()
        {
            try
            {
                if (!UseSystemLogin && string.IsNullOrWhiteSpace(UserLogin))
                {
                    ErrorText = Properties.Resources.LogOnError;
                    return false;
                }
                bool applied = UseSystemLogin ? BAProcessor.Instance.ApplyCredentials() : BAProcessor.Instance.ApplyCredentials(UserLogin, Password ?? string.Empty);
                if (!applied)
                {
                    ErrorText = Properties.Resources.LogOnApplyError;
                    return false;
                }
                Unsubscribe();
                return true;
            }
            catch (Exception ex)
            {
                UtilsLog.Instance.Exception(ex).Error("Exception occured");
                ErrorText = ex.Message;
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
    }
}
