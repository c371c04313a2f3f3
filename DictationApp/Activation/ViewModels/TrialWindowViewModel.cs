using WsCommands;

namespace DictationApp.Activation.ViewModels
{
    public class TrialWindowViewModel : ModelWithWindowTitle
    {
        public TrialWindowViewModel(ProtectionData pd)
        {
            int daysLeft = pd.m_DaysLeft;

            if (pd.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_TRIAL)
                Message = string.Format("Программа работает в пробном режиме. Осталось {0} дней.", pd.m_DaysLeft);
            else if (pd.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_EXPIRATION)
                Message = string.Format("Программа работает в режиме ограничения времени использования. Осталось {0} дней.", pd.m_DaysLeft);
            else
            {
                Message = string.Format("Лицензия не обнаружена");
                daysLeft = 0;
            }

            if (daysLeft <= 0)
            {
                IsProceedTrialEnabled = false;
                return;
            }

            IsProceedTrialEnabled = true;
        }

        public string Message { get; private set; }

        public bool IsProceedTrialEnabled { get; private set; }
    }
}
