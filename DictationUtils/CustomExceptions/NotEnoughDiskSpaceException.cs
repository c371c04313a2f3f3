namespace DictationUtils.CustomExceptions
{
    using System;

    /// <summary>
    /// Исключение генерируемое при нехватки дискового пространства
    /// </summary>
    public class NotEnoughDiskSpaceException : Exception
    {
        public NotEnoughDiskSpaceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Chains to the message constructor, so both forms build the same base exception state.
        /// </summary>
        public NotEnoughDiskSpaceException()
            : this("")
        {
        }
    }
}
