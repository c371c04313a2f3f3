using System.Windows;

namespace DictationApp.Activation
{
    using GalaSoft.MvvmLight;

    public partial class ActivationWindow : Window
    {
        private static readonly DependencyPropertyKey ViewModelPropertyKey = DependencyProperty.RegisterReadOnly("ViewModel", typeof(ActivationViewModel), typeof(ActivationWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty ViewModelProperty = ViewModelPropertyKey.DependencyProperty; 

        public ActivationWindow()
        {
            InitializeComponent();

            SetValue(ViewModelPropertyKey, new ActivationViewModel(this));
        }

        public ActivationViewModel ViewModel
        {
            get { return (ActivationViewModel)GetValue(ViewModelProperty);}
        }
    }
}
