/*
 * Names whether a command was added, removed or left unchanged.
 */
namespace DictationApp.Options.ViewModels
{
    internal enum CommandChangeAction
    {
        None,
        Added,
        Removed
    }
}
