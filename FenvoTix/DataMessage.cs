namespace FenvoTix
{
    /// <summary>
    /// Sound data queued for sending.
    /// </summary>
    internal sealed class DataMessage
    {
        public readonly byte[] data;
        public readonly int offset;
        public readonly int length;

        public DataMessage(byte[] data, int offset, int length)
        {
            this.data = data;
            this.offset = offset;
            this.length = length;
        }
    }
}
