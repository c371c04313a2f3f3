using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Сервер MRCP: число движков распознавания (MbaMrcpAsrEngines) и синтеза (MbaMrcpTtsEngines), ставить ли
    /// распознавание (MbaMrcpInstallAsr) и синтез (MbaMrcpInstallTts), профиль по умолчанию (MbaMrcpProfile: rus, eng).
    /// </summary>
    public class MrcpServerViewModel : BaseUCViewModel
    {
        public MrcpServerViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            CheckNextActivity();
        }

        public string AsrEnginesCount
        {
            get { return Variable("MbaMrcpAsrEngines", "1"); }
            set { Set("MbaMrcpAsrEngines", value, "AsrEnginesCount"); }
        }

        public string TtsEnginesCount
        {
            get { return Variable("MbaMrcpTtsEngines", "1"); }
            set { Set("MbaMrcpTtsEngines", value, "TtsEnginesCount"); }
        }

        public bool InstallAsr
        {
            get { return Variable("MbaMrcpInstallAsr", "1") == "1"; }
            set { Set("MbaMrcpInstallAsr", value ? "1" : "0", "InstallAsr"); }
        }

        public bool InstallTts
        {
            get { return Variable("MbaMrcpInstallTts", "1") == "1"; }
            set { Set("MbaMrcpInstallTts", value ? "1" : "0", "InstallTts"); }
        }

        public bool IsRussianProfile
        {
            get { return Variable("MbaMrcpProfile", "rus") == "rus"; }
            set { Set("MbaMrcpProfile", value ? "rus" : "eng", "IsRussianProfile"); }
        }

        private void Set(string name, string value, string property)
        {
            BAProcessor.Instance.Bootstrapper.Engine.StringVariables[name] = value;
            NotifyPropertyChanged(property);
            CheckNextActivity();
        }

        private void CheckNextActivity()
        {
            int asr, tts;
            m_InstallationVM.IsNextEnabled = int.TryParse(AsrEnginesCount, out asr) && asr >= 0 && int.TryParse(TtsEnginesCount, out tts) && tts >= 0;
        }
    }
}
