using System;
using System.Windows;

namespace Obtano.Service.Components.Monitor
{
    /// <summary>
    /// Manages test for animation levels and monitor.
    /// </summary>
    internal class SignalLevelManager : ViewModelBase
    {
        #region Fields (4) 

        public event EventHandler SignalLevelChanged;
        public event EventHandler SignalTypeChanged;
        private static SignalLevelManager _instance;

        /// <summary>
        /// Animations default to 80 ms.
        /// </summary>
        private Duration _animationDuration = TimeSpan.FromMilliseconds(80);
        private int _signalLevel;
        private SignalType _signalType = SignalType.Normal;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain a manager.
        /// </summary>
        private SignalLevelManager()
        {
        }

        #endregion Constructors 

        #region Properties (5) 
        /// <summary>
        /// Gets the instance of the signal level manager.
        /// </summary>
        public static SignalLevelManager Instance
        {
            get { return _instance ?? (_instance = new SignalLevelManager()); }
        }

        /// <summary>
        /// Gets or sets the duration of the animations.
        /// </summary>
        public Duration AnimationDuration
        {
            get { return _animationDuration; }
            set
            {
                if (_animationDuration != value)
                {
                    _animationDuration = value;
                    RaisePropertyChanged(() => AnimationDuration);
                }
            }
        }

        /// <summary>
        /// Gets or sets the signal level.
        /// </summary>
        /// <value>
        /// The signal level.
        /// </value>
        public int SignalLevel
        {
            get { return _signalLevel; }
            set
            {
                // Setting an equal value raises neither PropertyChanged nor SignalLevelChanged.
                if (_signalLevel != value)
                {
                    _signalLevel = value;
                    // PropertyChanged is raised before SignalLevelChanged, and the field is
                    // already updated when either one fires.
                    RaisePropertyChanged(() => SignalLevel);
                    var handler = SignalLevelChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the signal type.
        /// </summary>
        /// <value>
        /// The signal type.
        /// </value>
        public SignalType SignalType
        {
            get { return _signalType; }
            set
            {
                // As with SignalLevel, an unchanged value raises no events, and PropertyChanged
                // comes before SignalTypeChanged.
                if (_signalType != value)
                {
                    _signalType = value;
                    RaisePropertyChanged(() => SignalType);
                    var handler = SignalTypeChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion Properties 
    }
}
