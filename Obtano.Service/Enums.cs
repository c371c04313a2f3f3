namespace Obtano.Service
{
    /// <summary>
    /// Defines the service state
    /// </summary>
    public enum ServiceState
    {
        /// <summary>
        /// Values are fixed, and Stopped (0) is the default for an unset field.
        /// </summary>
        Stopped = 0,
        Started = 1
    }

    /// <summary>
    /// Defines the message region visible state
    /// </summary>
    public enum VisibleActionType
    {
        Show,
        Hide,
        /// <summary>
        /// Hiding by the user and hiding on focus change are told apart from a plain Hide.
        /// </summary>
        HideByUser,
        HideWhenFocusChanged
    }

    /// <summary>
    /// Defines the signal level
    /// </summary>
    public enum SignalType
    {
        Low,
        Normal,
        High
    }
}
