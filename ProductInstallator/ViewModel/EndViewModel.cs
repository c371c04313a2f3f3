using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Последняя страница: итог установки и нужна ли перезагрузка.
    /// </summary>
    public class EndViewModel : BaseUCViewModel
    {
        public EndViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.NextText = Properties.Resources.FinishButton;
            m_InstallationVM.IsNextEnabled = true;
            m_InstallationVM.NextVisibility = System.Windows.Visibility.Visible;
        }

        public string Header
        {
            get { return Properties.Resources.EndHeader; }
        }

        public string Result
        {
            get
            {
                if (ControlsProcessor.Instance.CancelInstall)
                {
                    return Properties.Resources.EndParagraphFirstCancel;
                }
                if (BAProcessor.Instance.InstallationStatus != 0)
                {
                    return Properties.Resources.EndParagraphFirstFailure;
                }
                return ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Remove ? Properties.Resources.EndParagraphFirstRemove : Properties.Resources.EndParagraphFirstSuccess;
            }
        }

        public bool NeedReset
        {
            get { return ControlsProcessor.Instance.NeedReset; }
        }

        public string ResetText
        {
            get { return Properties.Resources.EndParagraphNeedReset; }
        }
    }
}
