/*
 * Holds one recognized word with its start, length, index, DictorNum, ProbabilityNorm and trailing
 * stop mark; MessageText carries a list of these, and ToString gives a one-line log form.
 */
namespace WsCommands
{
    public sealed class AsrSdkWord
    {
        public enum TypeOfStops : int
        {
            STOP_NONE,
            STOP_DOT,
            STOP_COMMA,
            STOP_COLON,
            STOP_SEMICOLON,
            STOP_EXCLAMATION_POINT,
            STOP_QUESTION_MARK,
            STOP_DASH,
            STOP_SPEAKER_CHANGE
        }

        public uint      Begin;
        public sbyte     DictorNum;
        public TypeOfStops EndSentence;
        public int       Index;
        public uint      Length;
        public double    ProbabilityNorm;
        public string          Text;

        /// <summary>
        /// Leaves out DictorNum and ProbabilityNorm.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Begin={0} Length={1} EndSentence='{2}' Index={3} '{4}'",
                                  Begin, Length, EndSentence, Index, Text);
        }
    }
}
