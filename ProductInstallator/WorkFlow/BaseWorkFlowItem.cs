/*
 * Defines enums for a window's place in the workflow sequence and for an item's install state.
 */
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;

namespace ProductInstallator.WorkFlow
{
    public enum WndOrderEnum
    {
        First,
        Medium,
        Last
    }

    public enum InstallStateEnum
    {
        NotInstalled,
        Processing,
        Error,
        Installed,
        Correct
    }
}
