using System;

namespace Obtano.Service
{
    /// <summary>
    /// Event arguments describing a change on the IsVisibleChanged event.
    /// </summary>
    public class IsVisibleChangedEventArgs : ServicePropertyChangedEventArgs<bool>
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="IsVisibleChangedEventArgs"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="action">The action.</param>
        public IsVisibleChangedEventArgs(ServiceManager manager, VisibleActionType action)
            : base(manager, action == VisibleActionType.Show ? false : true, action == VisibleActionType.Show ? true : false)
        {
            // Show yields old false and new true. Every other action yields old true and new
            // false.
            Action = action;
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Gets the visible action type.
        /// </summary>
        /// <value>
        /// The visible action type.
        /// </value>
        public VisibleActionType Action { get; private set; }

        #endregion Properties 
    }
}
