using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Выбор компонентов: отмеченные становятся обязательными для плана установки (RequiredComponents).
    /// </summary>
    public class ChoiceViewModel : BaseUCViewModel
    {
        public ChoiceViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            Components = new ObservableCollection<Component>(ComponentsProcessor.Instance.SetupComponents.Where(c => c.IsVisible == Visibility.Visible));
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += Unsubscribe;
            m_InstallationVM.IsNextEnabled = true;
        }

        public ObservableCollection<Component> Components { get; private set; }

        public string MainText
        {
            get { return ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Remove ? Properties.Resources.LabelMainChoiceRemove : Properties.Resources.LabelMainChoice; }
        }

        public string AdditionalText
        {
            get { return ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Remove ? Properties.Resources.LabelAdditionalChoiceRemove : Properties.Resources.LabelAdditionalChoice; }
        }

        private bool m_InstallationVM_DoNext()
        {
            ComponentsProcessor.Instance.SetRequiredComponents(ComponentsProcessor.Instance.SetupComponents.Where(c => c.IsChecked).ToList());
            Unsubscribe();
            return true;
        }

        private void Unsubscribe()
        {
            m_InstallationVM.DoNext -= m_InstallationVM_DoNext;
            m_InstallationVM.DoBack -= Unsubscribe;
        }
    }
}
