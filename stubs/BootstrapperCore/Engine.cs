// Stand-in for the WiX v3 Burn engine (BootstrapperCore), which is not served. The host's part - creating the
// bootstrapper application, setting Engine and Command, calling it - is done by a test or by hand; this engine
// works through the packages it is given on a thread of its own, as Burn does, raising the application's events.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public sealed class Variables<T>
    {
        private readonly ConcurrentDictionary<string, T> values = new ConcurrentDictionary<string, T>();

        public bool Contains(string name)
        {
            return values.ContainsKey(name);
        }

        public T this[string name]
        {
            get
            {
                T value;
                if (!values.TryGetValue(name, out value))
                {
                    throw new KeyNotFoundException("Variable not found: " + name);
                }
                return value;
            }
            set { values[name] = value; }
        }
    }

    public sealed class Engine
    {
        private sealed class Package
        {
            public string Id;
            public PackageState State;
            public ActionState Planned;
        }

        private sealed class RelatedBundle
        {
            public string ProductCode;
            public RelationType Relation;
            public Version Version;
            public RelatedOperation Operation;
        }

        private readonly BootstrapperApplication application;
        private readonly List<Package> packages = new List<Package>();
        private readonly List<RelatedBundle> relatedBundles = new List<RelatedBundle>();
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private LaunchAction plannedAction;

        public Engine(BootstrapperApplication application)
        {
            this.application = application;
            StringVariables = new Variables<string>();
            NumericVariables = new Variables<long>();
            Messages = new List<string>();
            // Burn's own variables: the bundle's version and whether it runs elevated
            StringVariables["WixBundleVersion"] = "1.0.0.0";
            StringVariables["WixBundleElevated"] = "0";
            new Thread(() => { foreach (Action step in work.GetConsumingEnumerable()) step(); }) { IsBackground = true }.Start();
        }

        public Variables<string> StringVariables { get; private set; }
        public Variables<long> NumericVariables { get; private set; }

        /// <summary>What the application logged through the engine</summary>
        public List<string> Messages { get; private set; }

        /// <summary>This bundle is registered on the machine (the host's part): an applied install sets it, an applied uninstall clears it</summary>
        public bool Installed { get; set; }

        /// <summary>The exit code given to Quit; null while running</summary>
        public int? ExitCode { get; private set; }

        /// <summary>The bundle's package and its state on this machine (the host's part).</summary>
        public void AddPackage(string id, PackageState state)
        {
            packages.Add(new Package { Id = id, State = state });
        }

        /// <summary>Another bundle found on this machine (the host's part).</summary>
        public void AddRelatedBundle(string productCode, RelationType relation, Version version, RelatedOperation operation)
        {
            relatedBundles.Add(new RelatedBundle { ProductCode = productCode, Relation = relation, Version = version, Operation = operation });
        }

        public void Log(LogLevel level, string message)
        {
            lock (Messages)
            {
                Messages.Add(level + ": " + message);
            }
        }

        public void Detect()
        {
            work.Add(() =>
            {
                application.OnDetectBegin(new DetectBeginEventArgs { Installed = Installed, PackageCount = packages.Count });
                foreach (RelatedBundle bundle in relatedBundles)
                {
                    application.OnDetectRelatedBundle(new DetectRelatedBundleEventArgs { ProductCode = bundle.ProductCode, RelationType = bundle.Relation, Version = bundle.Version, Operation = bundle.Operation });
                }
                foreach (Package package in packages)
                {
                    application.OnDetectPackageComplete(new DetectPackageCompleteEventArgs { PackageId = package.Id, State = package.State });
                }
                application.OnDetectComplete(new DetectCompleteEventArgs());
            });
        }

        public void Plan(LaunchAction action)
        {
            work.Add(() =>
            {
                plannedAction = action;
                application.OnPlanBegin(new PlanBeginEventArgs { PackageCount = packages.Count });
                foreach (Package package in packages)
                {
                    var begin = new PlanPackageBeginEventArgs { PackageId = package.Id, State = Requested(action) };
                    application.OnPlanPackageBegin(begin);
                    package.Planned = begin.State == RequestState.Present && package.State != PackageState.Present ? ActionState.Install
                        : begin.State == RequestState.Repair ? ActionState.Repair
                        : begin.State == RequestState.Absent && package.State == PackageState.Present ? ActionState.Uninstall
                        : ActionState.None;
                    application.OnPlanPackageComplete(new PlanPackageCompleteEventArgs { PackageId = package.Id, State = package.State, Requested = begin.State, Execute = package.Planned });
                }
                application.OnPlanComplete(new PlanCompleteEventArgs());
            });
        }

        private static RequestState Requested(LaunchAction action)
        {
            switch (action)
            {
                case LaunchAction.Uninstall:
                    return RequestState.Absent;
                case LaunchAction.Repair:
                    return RequestState.Repair;
                default:
                    return RequestState.Present;
            }
        }

        public void Apply(IntPtr hwndParent)
        {
            work.Add(() =>
            {
                List<Package> planned = packages.Where(p => p.Planned != ActionState.None).ToList();
                var cancelled = false;
                for (int i = 0; i < planned.Count && !cancelled; i++)
                {
                    var cache = new CacheAcquireProgressEventArgs { PackageOrContainerId = planned[i].Id, OverallPercentage = 100 * (i + 1) / planned.Count };
                    application.OnCacheAcquireProgress(cache);
                    cancelled = cache.Result == Result.Cancel;
                }
                for (int i = 0; i < planned.Count && !cancelled; i++)
                {
                    Package package = planned[i];
                    application.OnExecutePackageBegin(new ExecutePackageBeginEventArgs { PackageId = package.Id, ShouldExecute = true });
                    var progress = new ExecuteProgressEventArgs { PackageId = package.Id, ProgressPercentage = 100, OverallPercentage = 100 * (i + 1) / planned.Count };
                    application.OnExecuteProgress(progress);
                    package.State = package.Planned == ActionState.Uninstall ? PackageState.Absent : PackageState.Present;
                    var complete = new ExecutePackageCompleteEventArgs { PackageId = package.Id };
                    application.OnExecutePackageComplete(complete);
                    cancelled = progress.Result == Result.Cancel || complete.Result == Result.Cancel;
                }
                if (!cancelled)
                {
                    Installed = plannedAction != LaunchAction.Uninstall;
                }
                // 1602: the user cancelled
                application.OnApplyComplete(new ApplyCompleteEventArgs { Status = cancelled ? 1602 : 0 });
            });
        }

        public void Quit(int exitCode)
        {
            ExitCode = exitCode;
            work.CompleteAdding();
        }

        /// <summary>Replaces [Name] by the variable's value.</summary>
        public string FormatString(string format)
        {
            return Regex.Replace(format, @"\[(\w+)\]", m => Value(m.Groups[1].Value));
        }

        /// <summary>Conditions of the form [NOT] Name [= or &lt;&gt; "value"]; a bare name is true when set and not 0.</summary>
        public bool EvaluateCondition(string condition)
        {
            Match m = Regex.Match(condition.Trim(), @"^(NOT\s+)?(\w+)\s*(?:(=|<>)\s*""([^""]*)"")?$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new ArgumentException("Unsupported condition: " + condition);
            }
            string value = Value(m.Groups[2].Value);
            bool result = m.Groups[3].Success
                ? (value == m.Groups[4].Value) == (m.Groups[3].Value == "=")
                : value != string.Empty && value != "0";
            return m.Groups[1].Success ? !result : result;
        }

        private string Value(string name)
        {
            return StringVariables.Contains(name) ? StringVariables[name]
                : NumericVariables.Contains(name) ? NumericVariables[name].ToString() : string.Empty;
        }
    }
}
