namespace AsrServer
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Holding a session info about sound\text file from recorder sent to collector.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
         "SA1402:FileMayOnlyContainASingleClass",
         Justification = "Need to see")]
    public sealed class SoundTextPairMsg
    {
        public string dir;

        /// <summary>
        /// Sound file name
        /// </summary>
        public string soundFile;

        /// <summary>
        /// Text file name
        /// </summary>
        public string textFile;

        /// <summary>
        /// User's id
        /// </summary>
        public string userId;

        /// <summary>
        /// utc date
        /// </summary>
        public readonly long date;

        public SoundTextPairMsg()
        {
            // Stamped once at construction as a UTC Windows file time, counted in 100-nanosecond
            // intervals. It marks when this object was made, not when the files were written.
            date = DateTime.Now.ToUniversalTime().ToFileTimeUtc();
        }

        /// <summary>
        /// To text format
        /// </summary>
        public override string ToString()
        {
            // userId is left out of this text form. Null fields are printed as empty strings
            // between the quotes.
            return string.Format(
                "dir='{0}' soundFile='{1}' textFile='{2}' date={3}",
                dir,
                soundFile,
                textFile,
                date);
        }
    }
}
