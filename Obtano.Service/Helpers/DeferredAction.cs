using System;
using System.Threading;
using System.Windows;

namespace Obtano.Service.Helpers
{
    /// <summary>
    /// Allows to defer an action call.
    /// </summary>
    /// <remarks>
    /// The action is called on the dispatcher thread of the current application.
    /// </remarks>
    internal class DeferredAction : IDisposable
    {
        #region Fields (1) 

        private Timer _timer;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Prevents a default instance of the DeferredAction class from being created.
        /// </summary>
        /// <param name="action">The function that should be called.</param>
        private DeferredAction(Action action)
        {
            // A timer created from a callback alone is not started; nothing fires until Defer is
            // called.
            _timer = new Timer(state =>
            {
                // The callback runs on a thread-pool thread. IsActive is cleared before the action
                // is marshalled to the dispatcher, and Invoke blocks that thread until the action
                // returns.
                IsActive = false;
                // When no WPF application exists, the action is dropped without being called.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(action);
                }
            });
        }

        #endregion Constructors 

        #region Properties (2) 

        /// <summary>
        /// Gets whether an action has been scheduled.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Gets the last datetime, the action has been called.
        /// </summary>
        public DateTime? LastCallDateTime { get; private set; }

        #endregion Properties 

        #region Methods (6) 

        // Public Methods (4) 

        /// <summary>
        /// Creates a new instance of the DeferredAction class.
        /// </summary>
        /// <param name="action">The function that should be called.</param>
        /// <returns>The new instance of the DeferredAction class.</returns>
        /// <exception cref="ArgumentNullException">Thrown if action is null.</exception>
        public static DeferredAction Create(Action action)
        {
            // The null check here means the timer callback never holds a null action.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            return new DeferredAction(action);
        }

        /// <summary>
        /// Schedules an action to be executed after the given delay.
        /// </summary>
        /// <param name="delay">The time span to delay the call to the action.</param>
        public void Defer(TimeSpan delay)
        {
            // After Dispose the timer is null, and Defer does nothing.
            if (_timer != null)
            {
                // A zero delay fires at once and an infinite delay never fires, so in neither case
                // is a call reported as pending.
                IsActive = delay > TimeSpan.Zero && delay != Timeout.InfiniteTimeSpan;
                // Change replaces any pending schedule, so calling Defer again restarts the delay.
                // A period of -1 ms makes the timer fire once.
                _timer.Change(delay, TimeSpan.FromMilliseconds(-1));
                // Records when Defer was called, in local time, not when the action ran.
                LastCallDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Cancels the execution of a scheduled action.
        /// </summary>
        public void Cancel()
        {
            // Due time and period of -1 stop the timer without destroying it, so Defer can
            // schedule again afterwards.
            _timer.Change(-1, -1);
            IsActive = false;
        }

        /// <summary>
        /// Destroy the timer triggering the action if it has been scheduled.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }

            // The timer has already been released, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        // Destructors (1) 

        /// <summary>
        /// Finalizes an instance of the DeferredAction class.
        /// </summary>
        ~DeferredAction()
        {
            // Releases the timer if Dispose was never called.
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        #endregion Methods 
    }
}
