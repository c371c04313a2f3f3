// Stand-in for the WiX v3 Burn engine's managed API (BootstrapperCore): enums, the command and the event arguments
// the installer uses.
using System;
using System.Collections.Generic;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public enum Display { Unknown, Embedded, None, Passive, Full }
    public enum LaunchAction { Unknown, Help, Layout, Uninstall, Install, Modify, Repair }
    public enum LogLevel { None, Standard, Verbose, Debug, Error }
    public enum Result { Error = -1, None, Ok, Cancel, Abort, Retry, Ignore, Yes, No, Close, Help, TryAgain, Continue, Restart }
    public enum ApplyRestart { None, RestartRequired, RestartInitiated }
    public enum ActionState { None, Uninstall, Install, AdminInstall, Modify, Repair, MinorUpgrade, MajorUpgrade, Patch }
    public enum RelationType { None, Detect, Upgrade, Addon, Patch, Dependent, Update }
    public enum RelatedOperation { None, Downgrade, MinorUpdate, MajorUpgrade, Remove, Install, Repair }
    public enum PackageState { Unknown, Obsolete, Absent, Cached, Present, Superseded }
    public enum RequestState { None, ForceAbsent, Absent, Cache, Present, Repair }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class BootstrapperApplicationAttribute : Attribute
    {
        public BootstrapperApplicationAttribute(Type bootstrapperApplicationType)
        {
            BootstrapperApplicationType = bootstrapperApplicationType;
        }

        public Type BootstrapperApplicationType { get; private set; }
    }

    /// <summary>What the user asked the bundle for, and how.</summary>
    public sealed class Command
    {
        private readonly string[] args;

        public Command(LaunchAction action, Display display, params string[] args)
        {
            Action = action;
            Display = display;
            this.args = args;
        }

        public LaunchAction Action { get; private set; }
        public Display Display { get; private set; }

        public string[] GetCommandLineArgs()
        {
            return args;
        }
    }

    public class ResultEventArgs : EventArgs
    {
        public Result Result { get; set; }
    }

    public class StatusEventArgs : EventArgs
    {
        public int Status { get; internal set; }
    }

    public class DetectBeginEventArgs : ResultEventArgs { public bool Installed { get; internal set; } public int PackageCount { get; internal set; } }
    public class DetectRelatedBundleEventArgs : ResultEventArgs { public string ProductCode { get; internal set; } public RelationType RelationType { get; internal set; } public Version Version { get; internal set; } public RelatedOperation Operation { get; internal set; } }
    public class DetectRelatedMsiPackageEventArgs : ResultEventArgs { public string PackageId { get; internal set; } public string ProductCode { get; internal set; } public Version Version { get; internal set; } public RelatedOperation Operation { get; internal set; } }
    public class DetectPackageCompleteEventArgs : StatusEventArgs { public string PackageId { get; internal set; } public PackageState State { get; internal set; } }
    public class DetectCompleteEventArgs : StatusEventArgs { }
    public class PlanBeginEventArgs : ResultEventArgs { public int PackageCount { get; internal set; } }
    public class PlanPackageBeginEventArgs : ResultEventArgs { public string PackageId { get; internal set; } public RequestState State { get; set; } }
    public class PlanPackageCompleteEventArgs : StatusEventArgs { public string PackageId { get; internal set; } public PackageState State { get; internal set; } public RequestState Requested { get; internal set; } public ActionState Execute { get; internal set; } }
    public class PlanCompleteEventArgs : StatusEventArgs { }
    public class CacheAcquireProgressEventArgs : ResultEventArgs { public string PackageOrContainerId { get; internal set; } public int OverallPercentage { get; internal set; } }
    public class ExecutePackageBeginEventArgs : ResultEventArgs { public string PackageId { get; internal set; } public bool ShouldExecute { get; internal set; } }
    public class ExecuteProgressEventArgs : ResultEventArgs { public string PackageId { get; internal set; } public int ProgressPercentage { get; internal set; } public int OverallPercentage { get; internal set; } }
    public class ExecuteMsiMessageEventArgs : ResultEventArgs { public string PackageId { get; internal set; } public string Message { get; internal set; } }
    public class ExecutePackageCompleteEventArgs : ResultEventArgs { public string PackageId { get; internal set; } public int Status { get; internal set; } public ApplyRestart Restart { get; internal set; } }
    public class ApplyCompleteEventArgs : ResultEventArgs { public int Status { get; internal set; } public ApplyRestart Restart { get; internal set; } }
}
