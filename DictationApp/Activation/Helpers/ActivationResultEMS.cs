namespace DictationApp.Activation.Helpers
{
    /// <summary>
    /// Result of an activation attempt.
    /// </summary>
    public class ActivationResultEMS
    {
        public ActivationResultType ResultType { get; set; }

        public string ErrorText { get; set; }
    }
}
