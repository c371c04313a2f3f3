/*
 * Lists the outcomes an activation attempt can report; None is the default value.
 */
namespace DictationApp.Activation.Helpers
{
    public enum ActivationResultType
    {
        None,
        Success,
        Fail,
        NoConnection,
        Canceled
    }
}
