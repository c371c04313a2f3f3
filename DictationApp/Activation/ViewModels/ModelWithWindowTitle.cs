using GalaSoft.MvvmLight;
using VocoProjectResources;

namespace DictationApp.Activation.ViewModels
{
    public class ModelWithWindowTitle : ObservableObject
    {
        public string WindowTitle
        {
            get { return string.Format("{0} - Активация лицензии", ResourcesForVersions.Title); }
        }
    }
}
