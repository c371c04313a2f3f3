using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Выбор режима работы (MbaMode): значение, которое пользователь вводит или оставляет предложенным.
    /// </summary>
    public class ModeChoiceViewModel : BaseUCViewModel
    {
        public ModeChoiceViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.IsNextEnabled = true;
        }

        public string Mode
        {
            get { return Variable("MbaMode"); }
            set
            {
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaMode"] = value;
                NotifyPropertyChanged("Mode");
            }
        }
    }
}
