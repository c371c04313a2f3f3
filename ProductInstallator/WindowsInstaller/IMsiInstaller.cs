/*
 * Declares two Windows Installer automation enums as embedded interop types, which the
 * TypeIdentifier GUID and name match to the COM library's own types.
 */
using System.Runtime.InteropServices;

namespace WindowsInstaller
{
    [TypeIdentifier("000c1092-0000-0000-c000-000000000046", "WindowsInstaller.MsiUILevel")]
    public enum MsiUILevel
    {
        msiUILevelNoChange = 0,
        msiUILevelDefault = 1,
        msiUILevelNone = 2,
        msiUILevelBasic = 3,
        msiUILevelReduced = 4,
        msiUILevelFull = 5,
        /// <summary>
        /// These four values are flags to OR with one base level from 0 to 5, for example Basic |
        /// ProgressOnly gives 3 + 64 = 67.
        /// </summary>
        msiUILevelHideCancel = 32,
        msiUILevelProgressOnly = 64,
        msiUILevelEndDialog = 128,
        msiUILevelSourceResOnly = 256
    }

    [TypeIdentifier("000c1092-0000-0000-c000-000000000046", "WindowsInstaller.MsiInstallType")]
    public enum MsiInstallType
    {
        msiInstallTypeDefault,
        msiInstallTypeNetworkImage,
        msiInstallTypeSingleInstance
    }
}
