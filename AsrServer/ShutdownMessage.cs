namespace AsrServer
{
    /// <summary>
    /// The message which we use to implement suspended closing pattern
    /// based on "queue" with added message processing.
    /// </summary>
    internal sealed class ShutdownMessage
    {
        /// <summary>
        /// Why we are closing
        /// </summary>
        public readonly string msg;

        /// <summary>
        /// The reason text is only stored, for whoever handles the shutdown.
        /// </summary>
        public ShutdownMessage(string msg)
        {
            this.msg = msg;
        }
    }
}
