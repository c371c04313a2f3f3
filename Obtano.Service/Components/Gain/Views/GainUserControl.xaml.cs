/*
 * Switches this control between its "Visible" and "Hidden" visual states to follow
 * GainManager.Instance.IsVisible. It subscribes to the singleton's IsVisibleChanged on Loaded and
 * unsubscribes on Unloaded, so the shared manager keeps no reference to an unloaded control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Obtano.Service.Components.Gain.ViewModels;

namespace Obtano.Service.Components.Gain.Views
{
    /// <summary>
    /// Gain user control.
    /// </summary>
    internal partial class GainUserControl : UserControl
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="GainUserControl"/> class.
        /// </summary>
        public GainUserControl()
        {
            InitializeComponent();
            Loaded += (sender, args) =>
                      {
                          GainManager.Instance.IsVisibleChanged += OnIsVisibleChanged;
                          // Re-syncs on every load, because visibility may have changed while the
                          // control was unloaded and had no handler attached.
                          UpdateStates(false);
                      };
            Unloaded += (sender, args) => 
                        {
                            GainManager.Instance.IsVisibleChanged -= OnIsVisibleChanged;
                        };
        }

        #endregion Constructors 

        #region Methods (2) 

        private void UpdateStates(bool useTransitions)
        {
            VisualStateManager.GoToElementState(this, GainManager.Instance.IsVisible ? "Visible" : "Hidden", useTransitions);
        }

        private void OnIsVisibleChanged(object sender, EventArgs e)
        {
            // Jumps straight to the new state without transitions.
            UpdateStates(false);
        }

        #endregion Methods 
    }
}
