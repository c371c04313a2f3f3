using System;

namespace Obtano.Service
{
    /// <summary>
    /// Event arguments describing a changed property on the service.
    /// </summary>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public class ServicePropertyChangedEventArgs<TValue> : EventArgs
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes the service property changed event args.
        /// </summary>
        /// <param name="manager">The service instance.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public ServicePropertyChangedEventArgs(ServiceManager manager, TValue oldValue, TValue newValue)
        {
            // Values are stored exactly as passed. Old and new are not compared, so equal values
            // are allowed.
            Manager = manager;
            NewValue = newValue;
            OldValue = oldValue;
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// The service manager.
        /// </summary>
        /// <value>
        /// The service manager.
        /// </value>
        public ServiceManager Manager { get; private set; }

        /// <summary>
        /// The old value.
        /// </summary>
        /// <value>
        /// The old value.
        /// </value>
        public TValue OldValue { get; private set; }

        /// <summary>
        /// The new value.
        /// </summary>
        /// <value>
        /// The new value.
        /// </value>
        public TValue NewValue { get; private set; }

        #endregion Properties 
    }
}
