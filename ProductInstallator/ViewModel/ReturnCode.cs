/*
 * Names install result codes on a long base: user interrupt, reboot required and success.
 */
using System.Diagnostics.CodeAnalysis;

namespace ProductInstallator.ViewModel
{
    public enum ReturnCode : long
    {
        USER_INTERRUPT = -2147023294,
        REBOOT_REQUIERED = -2147024546,
        OK = 0
    }
}
