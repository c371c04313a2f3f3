// Stand-in for the WiX v3 Burn engine's managed API (BootstrapperCore): the base class of a bootstrapper
// application with the events the installer subscribes.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public abstract class BootstrapperApplication
    {
        public Engine Engine { get; set; }
        public Command Command { get; set; }

        public event EventHandler<DetectBeginEventArgs> DetectBegin;
        public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        public event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectCompleteEventArgs> DetectComplete;
        public event EventHandler<PlanBeginEventArgs> PlanBegin;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;

        protected abstract void Run();

        /// <summary>The host's call into the application (Burn makes it through its own interface).</summary>
        public void Launch()
        {
            Run();
        }

        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void OnDetectBegin(DetectBeginEventArgs e) { Raise(DetectBegin, e); }
        internal void OnDetectRelatedBundle(DetectRelatedBundleEventArgs e) { Raise(DetectRelatedBundle, e); }
        internal void OnDetectPackageComplete(DetectPackageCompleteEventArgs e) { Raise(DetectPackageComplete, e); }
        internal void OnDetectComplete(DetectCompleteEventArgs e) { Raise(DetectComplete, e); }
        internal void OnPlanBegin(PlanBeginEventArgs e) { Raise(PlanBegin, e); }
        internal void OnPlanPackageBegin(PlanPackageBeginEventArgs e) { Raise(PlanPackageBegin, e); }
        internal void OnPlanPackageComplete(PlanPackageCompleteEventArgs e) { Raise(PlanPackageComplete, e); }
        internal void OnPlanComplete(PlanCompleteEventArgs e) { Raise(PlanComplete, e); }
        internal void OnCacheAcquireProgress(CacheAcquireProgressEventArgs e) { Raise(CacheAcquireProgress, e); }
        internal void OnExecutePackageBegin(ExecutePackageBeginEventArgs e) { Raise(ExecutePackageBegin, e); }
        internal void OnExecuteProgress(ExecuteProgressEventArgs e) { Raise(ExecuteProgress, e); }
        internal void OnExecutePackageComplete(ExecutePackageCompleteEventArgs e) { Raise(ExecutePackageComplete, e); }
        internal void OnApplyComplete(ApplyCompleteEventArgs e) { Raise(ApplyComplete, e); }
    }
}
