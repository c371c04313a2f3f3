using System;

namespace Obtano.Service.Components.Gain.ViewModels
{
    /// <summary>
    /// Усиление микрофона и видимость его регулятора; модель GainUserControl.
    /// </summary>
    internal sealed class GainManager : ViewModelBase
    {
        private static GainManager _instance;
        private double _gain;
        private bool _isVisible;

        public event EventHandler GainChanged;
        public event EventHandler IsVisibleChanged;

        private GainManager()
        {
        }

        public static GainManager Instance
        {
            get { return _instance ?? (_instance = new GainManager()); }
        }

        /// <summary>
        /// Усиление до последнего изменения.
        /// </summary>
        public double OldGain { get; private set; }

        public double Gain
        {
            get { return _gain; }
            set
            {
                if (_gain != value)
                {
                    OldGain = _gain;
                    _gain = value;
                    RaisePropertyChanged(() => Gain);
                    var handler = GainChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                    var handler = IsVisibleChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
