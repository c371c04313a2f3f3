/*
 * Drives the progress page shown while the bootstrapper engine installs, modifies, repairs or
 * removes the product. The constructor subscribes to BAProcessor events and, depending on
 * ControlsProcessor's current action and installed state, starts the matching engine operation.
 * Planning events fill InstallComponents, while progress and per-package events update Progress,
 * InstallInfo and each component's state. The completion event applies patches, shows the finish
 * message and asks the parent InstallationViewModel to move to the next page. The handlers are
 * detached through Unsubscribe, either on completion or when the user presses Next.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ProductInstallator.Helpers;
using ProductInstallator.Properties;
using ProductInstallator.WorkFlow;
using RALMEFEN.Utils;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Page view model tied to the shared InstallationViewModel passed to the base constructor,
    /// whose Back, Next and Cancel buttons it controls.
    /// </summary>
    public class InstallProcessViewModel : BaseUCViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the status text shown before the engine reports any message; engine messages and
        /// later the completion text replace it.
        /// </summary>
        string m_installInfo = Resources.ResourceManager.GetString("DefaultProcess");
        string m_firstInfo = string.Empty;
        string m_secondInfo = string.Empty;
        int m_progress;
        Visibility m_tutorialVisibility;

        #endregion

        #region Props

        public string First
        {
            // Built from the current action on every read, so it ignores the value stored by the
            // setter; actions without a case, such as Repair, fall back to the installation
            // caption.
            get
            {
                switch (ControlsProcessor.Instance.InstallAction)
                {
                    case ControlsProcessor.Action.Install:
                        return (Resources.Installation);
                    case ControlsProcessor.Action.Modify:
                        return (Resources.Modifying);
                    case ControlsProcessor.Action.Remove:
                        return (Resources.Uninstall);
                    case ControlsProcessor.Action.Upgrade:
                        return (Resources.Upgrate);
                    default:
                        return (Resources.Installation);
                }

            }
            set
            {
                m_firstInfo = value;
                NotifyPropertyChanged("First");
            }
        }

        public string Second
        {
            get { return m_secondInfo; }
            set
            {
                m_secondInfo = value;
                NotifyPropertyChanged("Second");
            }
        }

        /// <summary>
        /// Filled by the planning handler and handed to ComponentsProcessor as the required list
        /// when the operation finishes.
        /// </summary>
        public ObservableCollection<Component> InstallComponents { get; set; }

        public string InstallInfo
        {
            get { return m_installInfo; }
            set
            {
                // Raises a change notification only on a real change, so repeated identical engine
                // messages cause no extra UI refresh.
                if (m_installInfo != value)
                {
                    m_installInfo = value;
                    NotifyPropertyChanged("InstallInfo");
                }
            }
        }

        public int Progress
        {
            get { return m_progress; }
            set
            {
                if (m_progress != value)
                {
                    m_progress = value;
                    NotifyPropertyChanged("Progress");
                }
            }
        }

        public string ActionName
        {
            get
            {
                // Returns a fixed literal per action; Remove has its own, and Install and every
                // other action share the same one.
                switch (ControlsProcessor.Instance.InstallAction)
                {
                    case ControlsProcessor.Action.Install:
                        return "установки";
                    case ControlsProcessor.Action.Remove:
                        return "удаления";
                    default:
                        return "установки";
                }
            }
        }

        /// <summary>
        /// Set only through the field in the constructor; the setter raises no change notification.
        /// </summary>
        public Visibility TutorialVisibility
        {
            get
            {
                return m_tutorialVisibility;
            }
            set
            {
                m_tutorialVisibility = value;
            }
        }

        #endregion

        #region Conctructor

        public InstallProcessViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            // The Next handler is attached so that leaving the page early also detaches the engine
            // handlers.
            m_InstallationVM.DoNext += new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.IsBackEnabled = false;

            // Handlers are attached before any Start call below so they are in place when the
            // engine begins raising events.
            BAProcessor.Instance.OnSetupProgress += Instance_OnSetupProgress;
            BAProcessor.Instance.OnProgressInfo += Instance_OnProgressInfo;
            BAProcessor.Instance.OnProgressComplete += Instance_OnProgressComplete;
            BAProcessor.Instance.OnSetInstallState += Instance_OnSetInstallState;
            BAProcessor.Instance.OnPlanPackageComplete += Instance_OnDetectComponentComplete;
            InstallComponents = new ObservableCollection<Component>();
            m_tutorialVisibility = Visibility.Visible;
            // Next stays hidden until the operation ends; UpdateInterFace then enables it.
            m_InstallationVM.NextVisibility = Visibility.Collapsed;

            if (ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Remove)
            {
                Second = Resources.UninstallProcess;
                // During removal the Cancel button is hidden as well.
                m_InstallationVM.CancelVisibility = Visibility.Collapsed;
            }
            else
                Second = Resources.InstallationProcess;

            // A machine where the product is not installed goes straight to StartInstall whatever
            // the action is, except for Downgrade and Parallel. For example, IsInstalled false
            // with action Install starts installation, while IsInstalled true with action Install
            // lands in the switch below, which starts nothing.
            if (!ControlsProcessor.Instance.IsInstalled && ControlsProcessor.Instance.InstallAction != ControlsProcessor.Action.Downgrade &&
                ControlsProcessor.Instance.InstallAction != ControlsProcessor.Action.Parallel)
            {
                BAProcessor.Instance.StartInstall();
            }
            else
            {
                // On this path the tutorial is hidden; only Modify, Repair and Remove start an
                // engine operation here, and the other cases leave the engine idle.
                m_tutorialVisibility = Visibility.Collapsed;
                switch (ControlsProcessor.Instance.InstallAction)
                {
                    case ControlsProcessor.Action.Unknown:
                        break;
                    case ControlsProcessor.Action.Install:
                        break;
                    case ControlsProcessor.Action.Modify:
                        BAProcessor.Instance.StartModify();
                        break;
                    case ControlsProcessor.Action.Repair:
                        BAProcessor.Instance.StartRepair();
                        break;

                    case ControlsProcessor.Action.Remove:
                        BAProcessor.Instance.StartUninstall();
                        break;

                    case ControlsProcessor.Action.Update:
                        break;
                    case ControlsProcessor.Action.Upgrade:
                        break;
                    case ControlsProcessor.Action.Downgrade:
                        break;
                    case ControlsProcessor.Action.Parallel:
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles OnPlanPackageComplete for each planned package, looking up the component by ID
        /// in ComponentsProcessor; IDs that resolve to null are ignored.
        /// </summary>
        private void Instance_OnDetectComponentComplete(string _componentID, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ActionState _state)
        {
            Component component = ComponentsProcessor.Instance[_componentID];
            if (component != null)
            {
                // Optional components are listed even when nothing is planned for them, other
                // components only when the planned state is not None.
                if (component.IsOptional || !_state.Equals(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ActionState.None))
                {
                    // The Contains check keeps a package reported more than once from appearing
                    // twice and from rerunning the side steps below.
                    if (!InstallComponents.Contains(component))
                    {
                        InstallComponents.Add(component);

                        if (_state.Equals(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ActionState.Install))
                        {
                            // Before HASP drivers are installed, the loader service named in
                            // settings is stopped.
                            if (component.ComponentID.Equals("HaspDrivers"))
                            {
                                ServiceHelper.Stop(Settings.Default.HaspLoaderServiceName);
                            }
                            else if (component.ComponentID.Equals("RabbitMQ"))
                            {
                                // setx with /m writes RABBITMQ_BASE and RABBITMQ_SERVICENAME as
                                // machine-wide environment variables, expanding any %VAR%
                                // references in the configured values first.
                                CommandExecute.RunCommand("setx.exe", string.Format("RABBITMQ_BASE {0} /m", Environment.ExpandEnvironmentVariables(Settings.Default.RABBITMQ_BASE)), false);
                                CommandExecute.RunCommand("setx.exe", string.Format("RABBITMQ_SERVICENAME {0} /m", Environment.ExpandEnvironmentVariables(Settings.Default.RABBITMQ_SERVICENAME)), false);
                            }
                        }
                    }
                }
            }
            // Raised on every call, even when nothing was added.
            NotifyPropertyChanged("InstallComponents");
        }

        /// <summary>
        /// Runs when the engine finishes applying; _isOk decides whether the service timeout is
        /// written and whether patches run.
        /// </summary>
        void Instance_OnProgressComplete(bool _isOk, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result _res, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ApplyRestart _restart)
        {
            Log.Instance.Debug("InstallProcessViewModel.Instance_OnProgressComplete(): result = '{0}'.", _res);
            if (_isOk)
                RegistryWork.SetServiceTimeOut(Settings.Default.ServicePipeTimeOutMs);

            // A snapshot of the components shown on this page becomes the required-components list
            // used by later pages.
            ComponentsProcessor.Instance.RequiredComponents = InstallComponents.ToList();
            UpdateInterFace();
            // Patches run only after a successful operation other than removal, and the status
            // line shows the patching text while RunPatches executes.
            if (_isOk && ControlsProcessor.Instance.InstallAction != ControlsProcessor.Action.Remove)
            {
                InstallInfo = Resources.PatchingProcess;
                // applying patches
                ProductInstallator.Helpers.CommandExecute.RunPatches();
            }

            BAProcessor.Instance.OnProgressComplete -= Instance_OnProgressComplete;

            // This second call replaces the patching text with the completion message, since
            // UpdateInterFace always overwrites InstallInfo.
            UpdateInterFace();
            Unsubscribe();

            // The page switch is queued on the engine's dispatcher with BeginInvoke, so it runs
            // asynchronously after this handler returns and advances to the page
            // ControlsProcessor.GetNext returns.
            BAProcessor.Instance.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
            {
                m_InstallationVM.UpdateInterface(ControlsProcessor.Instance.GetNext());
            }));
        }

        /// <summary>
        /// Puts the page into its finished state: a full progress bar, an empty secondary line, a
        /// completion message naming the operation and an enabled Next button.
        /// </summary>
        public void UpdateInterFace()
        {
            // The culture is set first so the resource strings below are read in the chosen
            // language.
            Localization.Instance.SetCulture();

            // Unknown, Update, Downgrade and Parallel have no case below and keep this install
            // wording.
            string operation = Resources.OperationInstall;

            switch (ControlsProcessor.Instance.InstallAction)
            {
                case ControlsProcessor.Action.Modify:
                    operation = Resources.OperationModify;
                    break;
                case ControlsProcessor.Action.Repair:
                    operation = Resources.OperationRepair;
                    break;
                case ControlsProcessor.Action.Remove:
                    operation = Resources.OperationUninstall;
                    break;
                case ControlsProcessor.Action.Install:
                    operation = Resources.OperationInstall;
                    break;
                case ControlsProcessor.Action.Upgrade:
                    operation = Resources.OperationUpgrate;
                    break;
            }

            Progress = 100;
            Second = string.Empty;
            // InstallCompleted is used as a format string, with the operation name filling its {0}
            // placeholder.
            InstallInfo = string.Format(Resources.InstallCompleted, operation);
            m_InstallationVM.IsNextEnabled = true;
        }

        /// <summary>
        /// Shows the engine's message and marks the package it names as Processing.
        /// </summary>
        void Instance_OnProgressInfo(string message, string _packageID)
        {
            InstallInfo = message;
            // A lookup indexer returns an empty sequence for a missing key, so packages not in
            // InstallComponents give null and are skipped; with duplicate IDs the first one wins.
            Component component = InstallComponents.ToLookup(x => x.ComponentID)[_packageID].FirstOrDefault();
            if (component != null)
                component.InstallState = InstallStateEnum.Processing;
        }

        void Instance_OnSetInstallState(string _componentID, int _state)
        {
            try
            {
                Component component = InstallComponents.ToLookup(x => x.ComponentID)[_componentID].FirstOrDefault();
                if (component != null)
                {
                    // Any nonzero code marks the component as Error, while zero copies the
                    // component's own InstallAction into its InstallState.
                    if(_state != 0)
                        component.InstallState = InstallStateEnum.Error;
                    else 
                        component.InstallState = component.InstallAction;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// The percent is passed straight through, and Progress ignores a repeated value.
        /// </summary>
        void Instance_OnSetupProgress(int _procent)
        {
            Progress = _procent;
        }

        /// <summary>
        /// Called when the user presses Next; it detaches the handlers and returns true so
        /// navigation proceeds, or logs and returns false if detaching throws.
        /// </summary>
        bool m_InstallationVM_DoNext()
        {
            try
            {
                Unsubscribe();
                return true;
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
            return false;
        }

        /// <summary>
        /// Detaches each handler attached in the constructor, including the Next handler on the
        /// parent view model.
        /// </summary>
        private void Unsubscribe()
        {
            BAProcessor.Instance.OnSetupProgress -= Instance_OnSetupProgress;
            BAProcessor.Instance.OnProgressComplete -= Instance_OnProgressComplete;
            BAProcessor.Instance.OnProgressInfo -= Instance_OnProgressInfo;
            m_InstallationVM.DoNext -= m_InstallationVM_DoNext;
            BAProcessor.Instance.OnSetInstallState -= Instance_OnSetInstallState;
            BAProcessor.Instance.OnPlanPackageComplete -= Instance_OnDetectComponentComplete;
        }

        #endregion
    }
}
