namespace Obtano.Service.Managers
{
    internal abstract class ManagerBase
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagerBase"/> class.
        /// </summary>
        /// <param name="serviceManager">The service manager.</param>
        protected ManagerBase(ServiceManager serviceManager)
        {
            // The service manager is assigned once here and has no public setter. A null value is
            // stored as given.
            this.ServiceManager = serviceManager;
        }

        #endregion Constructors 

        #region Properties (2) 

        /// <summary>
        /// Gets the service manager.
        /// </summary>
        public ServiceManager ServiceManager { get; private set; }

        /// <summary>
        /// Gets or sets whether the manager is enabled.
        /// </summary>
        public virtual bool IsEnabled { get; set; }

        #endregion Properties 
    }
}
