/*
 * Connects a WiX Burn bootstrapper engine to the installer UI through one shared instance. SetBA
 * stores the bootstrapper and UI dispatcher and subscribes to the engine's detect, plan, cache and
 * execute callbacks. During detection, those callbacks fill ComponentsProcessor and set
 * ControlsProcessor flags. A Start method asks the engine to plan; the plan callbacks filter
 * packages against the required components, and a successful PlanComplete starts Apply. Progress,
 * messages and the final result reach the UI through this class's events. A cancel request is
 * stored in ActionResult and passed back to the engine on each later callback.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductInstallator.Helpers;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace ProductInstallator.WorkFlow
{
    /// <summary>
    /// Singleton reached through Instance; SetBA must run before any member that reads the
    /// bootstrapper's Engine, since those members use m_bootstrapper without a null check.
    /// </summary>
    public class BAProcessor
    {
        /// <summary>
        /// Делегат для обработки события инициализации процесса.
        /// </summary>
        public delegate void SetupProgressDelegate(int _procent);
        /// <summary>
        /// Делегат для обработки события отчета о прогрессе.
        /// </summary>
        public delegate void ProgressInfoDelegate(string _info, string _packageId);
        /// <summary>
        /// Делегат для обработки события завершения процесса.
        /// </summary>
        public delegate void ProgressCompleteDelegate(bool _isOK, Result _res, ApplyRestart _restart);
        /// <summary>
        /// Делегат для обработки сообщения компонента.
        /// </summary>
        public delegate void PlanPackageCompleteDelegate(string _packageId, ActionState action);
        /// <summary>
        /// Делегат для обработки события изменения статуса выполнения компанента.
        /// </summary>
        public delegate void SetInstallStateDelegate(string _componentID, int state);
        /// <summary>
        /// Делегат для обработки сообщения о просходящем.
        /// </summary>
        public delegate void SendMessageDelegate(string _message, bool _isError);

        #region Fields

        /// <summary>
        /// Событие завершения детекции.
        /// </summary>
        public static AutoResetEvent detectComplete = new AutoResetEvent(false);
        /// <summary>
        /// Объект для блокранирования
        /// </summary>
        private static readonly object m_lock = new object();
        /// <summary>
        /// Ссылка на bootstrapper.
        /// </summary>
        protected BootstrapperApplication m_bootstrapper;
        /// <summary>
        /// Ссылка на DispatcherObject, содержащий bootstrapper.
        /// </summary>
        protected Dispatcher m_dispatcher;
        /// <summary>
        /// Собятие отчета о ходе выполнения.
        /// </summary>
        public event SetupProgressDelegate OnSetupProgress;
        /// <summary>
        /// Собятие отчета о ходе выполнения.
        /// </summary>
        public event ProgressInfoDelegate OnProgressInfo;
        /// <summary>
        /// Собятие отчета о завершении процесса.
        /// </summary>
        public event ProgressCompleteDelegate OnProgressComplete;

        /// <summary>
        /// Событие сообщения для компонентов.
        /// </summary>
        public event PlanPackageCompleteDelegate OnPlanPackageComplete;
        /// <summary>
        /// Событие изменения статуса выполнения для компонентов.
        /// </summary>
        public event SetInstallStateDelegate OnSetInstallState;
        /// <summary>
        /// Событие вывода сообщения об ошибке на экран.
        /// </summary>
        public event SendMessageDelegate OnSendMessage;

        /// <summary>
        /// Set to Cancel only by Cancel(); the cache, execute and MSI message handlers then copy it
        /// into e.Result so the engine receives the cancel on its next callback.
        /// </summary>
        public Result ActionResult = Result.None;
        /// <summary>
        /// Starts at 1 and is overwritten with the engine's apply status only in ApplyComplete, and
        /// only when OnProgressComplete has subscribers.
        /// </summary>
        public int InstallationStatus = 1;
        /// <summary>
        /// Guards PlanComplete so Apply starts once per run; it is set before Apply and cleared in
        /// ApplyComplete.
        /// </summary>
        public bool IsProcessing = false;

        private static BAProcessor m_instance;

        private string m_productTitle;

        #endregion

        #region Property

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the second test inside the lock stops two threads that both saw null from each
        /// creating an instance.
        /// </summary>
        public static BAProcessor Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (m_lock)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new BAProcessor();
                        }
                    }
                }
                return m_instance;
            }
        }

        public BootstrapperApplication Bootstrapper{get{return m_bootstrapper;}}

        public Dispatcher Dispatcher{get{return m_dispatcher;}}

        /// <summary>
        /// Lazily built from the current culture and cached in m_license; later culture changes do
        /// not alter it because the cached value is no longer empty.
        /// </summary>
        public string License 
        {
            get
            {
                if (string.IsNullOrEmpty(m_license))
                {
                    m_license = GetLicense();
                }
                return m_license;
            }
        }

        public string ProductTitle
        {
            get
            {
                // Cached only when the engine defines MbaProductTitle; if it does not, null is
                // returned and the variable is looked up again on each read.
                if (string.IsNullOrEmpty(m_productTitle) && m_bootstrapper.Engine.StringVariables.Contains("MbaProductTitle"))
                {
                    m_productTitle = m_bootstrapper.Engine.StringVariables["MbaProductTitle"];
                }
                return m_productTitle;
            }
        }

        #endregion Property

        #region Public

        /// <summary>
        /// Устанавливает а BA и рабочий диспатчер и подписывается на события.
        /// </summary>
        public void SetBA(BootstrapperApplication _bootstrapper, Dispatcher _dispatcher)
        {
            // Each call adds another set of handlers to the given bootstrapper, so calling it
            // twice with the same one makes every callback run twice.
            m_bootstrapper = _bootstrapper;
            m_dispatcher = _dispatcher;
            // A null bootstrapper is still stored, but no callbacks are wired, so detection,
            // planning and progress never reach this class.
            if (m_bootstrapper != null)
            {
                m_bootstrapper.ApplyComplete += new EventHandler<ApplyCompleteEventArgs>(m_bootstrapper_ApplyComplete);
                m_bootstrapper.PlanComplete += new EventHandler<PlanCompleteEventArgs>(m_bootstrapper_PlanComplete);                
                m_bootstrapper.PlanPackageBegin += new EventHandler<PlanPackageBeginEventArgs>(m_bootstrapper_PlanPackageBegin);
                m_bootstrapper.PlanPackageComplete += new EventHandler<PlanPackageCompleteEventArgs>(m_bootstrapper_PlanPackageComplete);
                m_bootstrapper.PlanBegin += new EventHandler<PlanBeginEventArgs>(m_bootstrapper_PlanBegin);
                m_bootstrapper.DetectPackageComplete += new EventHandler<DetectPackageCompleteEventArgs>(m_bootstrapper_DetectPackageComplete);
                
                m_bootstrapper.CacheAcquireProgress += new EventHandler<CacheAcquireProgressEventArgs>(m_bootstrapper_CacheAcquireProgress);
                m_bootstrapper.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(m_bootstrapper_ExecuteProgress);
                m_bootstrapper.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(m_bootstrapper_ExecuteMsiMessage);
                m_bootstrapper.DetectRelatedMsiPackage += new EventHandler<DetectRelatedMsiPackageEventArgs>(m_bootstrapper_DetectRelatedMsiPackage);
                m_bootstrapper.DetectBegin += new EventHandler<DetectBeginEventArgs>(m_bootstrapper_DetectBegin);
                m_bootstrapper.DetectComplete += new EventHandler<DetectCompleteEventArgs>(m_bootstrapper_DetectComplete);
                m_bootstrapper.ExecutePackageComplete += new EventHandler<ExecutePackageCompleteEventArgs>(m_bootstrapper_ExecutePackageComplete);
                m_bootstrapper.ExecutePackageBegin += new EventHandler<ExecutePackageBeginEventArgs>(m_bootstrapper_ExecutePackageBegin);
                m_bootstrapper.DetectRelatedBundle += new EventHandler<DetectRelatedBundleEventArgs>(m_bootstrapper_DetectRelatedBundle);
            }
            else
            {
                Log.Instance.Debug("BAProcessor.SetBA(): Bootstrapper = null.");
            }
        }

        /// <summary>
        /// Получает имя файла лицензионного соглашения.
        /// </summary>
        private string GetLicense ()
        {
            string license = string.Empty;

            // For example, a culture value of "ru-RU" gives "Licenseru-RU.rtf"; the name is only
            // built here and the file is not checked for existence.
            license = string.Format("License{0}.rtf", Localization.Instance.GetCulture());
            return license;
        }

        /// <summary>
        /// Получает список окон, которые должны быть запущены вместе с продуктом.
        /// </summary>
        /// <returns></returns>
        public string GetWindowString()
        {
            // Returns null instead of throwing when the bundle does not define MbaWindowList, so
            // callers must handle a missing list.
            if (m_bootstrapper.Engine.StringVariables.Contains("MbaWindowList"))
            {
                return m_bootstrapper.Engine.StringVariables["MbaWindowList"];
            }
            else
            {
                return null;                
            }
        }

        /// <summary>
        /// Отмена запросом на отмену установки в ходе выполнения.
        /// </summary>
        public void Cancel()
        {
            // Does not stop the engine directly; the cancel takes effect when the next cache,
            // execute or MSI message callback reports it in e.Result.
            ActionResult = Result.Cancel;
            Log.Instance.Debug("BAProcessor.Cancel() Installation is canceled.");
        }

        /// <summary>
        /// Получает имя продукта.
        /// </summary>
        /// <returns></returns>
        public string GetProductName()
        {
            string productName = m_bootstrapper.Engine.StringVariables["WixBundleName"];
            Log.Instance.Information("BAProcessor.GetProductName() Product name = '{0}'.", productName);
            return productName;
        }

        /// <summary>
        /// Получает версию продукта.
        /// </summary>
        /// <returns></returns>
        public string GetProductVersion()
        {
            string productVersion = m_bootstrapper.Engine.StringVariables["WixBundleVersion"];
            Log.Instance.Information("BAProcessor.GetProductVersion() Product version = '{0}'.", productVersion);
            return productVersion;
        }

        /// <summary>
        /// Получает размер необходимый для установки в байтах.
        /// </summary>
        /// <returns></returns>
        public long GetPackageSize()
        {
            // Adds up InstalledSize over each BadItems entry's Value; an empty collection gives 0.
            return BadReader.Instance.BadItems.Sum(badItem => badItem.Value.InstalledSize);
        }

        /// <summary>
        /// Получает размер кэша.
        /// </summary>
        /// <returns></returns>
        public long GetCacheSize()
        {
            // Same sum as GetPackageSize, but over PackageSize, the size taken by the cached
            // packages; an empty collection gives 0.
            return BadReader.Instance.BadItems.Sum(badItem => badItem.Value.PackageSize);
        }

        /// <summary>
        /// Применяет новые логин и пароль к BA.
        /// </summary>
        /// <param name="_password">Пароль.</param>
        /// <param name="_login">Логин.</param>
        public bool ApplyCredentials(string _login = "", string _password = "")
        {
            // Writes through the singleton rather than this instance; the empty-string defaults
            // overwrite any credentials stored earlier.
            Instance.Bootstrapper.Engine.StringVariables["MbaUsername"] = _login;
            Instance.Bootstrapper.Engine.StringVariables["MbaPassword"] = _password;
            Log.Instance.Debug("BAProcessor.ApplyCredentials() Credentials are applied.");
            return true;
        }

        /// <summary>
        /// Определяет требуется ли перезагрузка компьютера для окончания установки.
        /// </summary>
        /// <returns></returns>
        public bool NeedResetAfterInstall()
        {
            bool needReset = false;
            if (m_bootstrapper.Engine.NumericVariables.Contains("MbaNeedReset"))
            {
                // Only a value of exactly 1 counts; a missing variable, 0 or any other number
                // gives false.
                needReset = (m_bootstrapper.Engine.NumericVariables["MbaNeedReset"] == 1) ? true : false;
            }
            Log.Instance.Information("BAProcessor.NeedResetAfterInstall() MbaNeedReset = '{0}'.", needReset);
            return needReset;
        }

        /// <summary>
        /// Запускает установку.
        /// </summary>
        public bool StartInstall()
        {
            Log.Instance.Debug("BAProcessor.StartInstall() Setup process is started.");
            // Plan only starts asynchronous planning; the result arrives through PlanBegin,
            // PlanPackageBegin, PlanPackageComplete and PlanComplete, which then calls Apply, so
            // the true returned here does not mean the install succeeded.
            Bootstrapper.Engine.Plan(LaunchAction.Install);
            return true;
        }

        /// <summary>
        /// Запускает модификацию.
        /// </summary>
        public bool StartModify()
        {
            Log.Instance.Debug("BAProcessor.StartModify() started.");
            // Same asynchronous plan-then-apply path as StartInstall, with the Modify action.
            Bootstrapper.Engine.Plan(LaunchAction.Modify);
            return true;
        }

        /// <summary>
        /// Запускает ремонт.
        /// </summary>
        public bool StartRepair()
        {
            Log.Instance.Debug("BAProcessor.StartRepair() started.");
            // Same asynchronous plan-then-apply path as StartInstall, with the Repair action.
            Bootstrapper.Engine.Plan(LaunchAction.Repair);
            return true;
        }

        /// <summary>
        /// Запускает деинсталляцию.
        /// </summary>
        public bool StartUninstall()
        {
            Log.Instance.Debug("BAProcessor.StartUninstall() started.");
            // Same asynchronous plan-then-apply path as StartInstall, with the Uninstall action.
            Bootstrapper.Engine.Plan(LaunchAction.Uninstall);
            return true;
        }        

        /// <summary>
        /// Отмечает применение адреса сервера NetHasp.
        /// </summary>
        /// <param name="_server">Адрес сервера NetHasp.</param>
        /// <returns></returns>
        public bool AplyNetHasp(string _server)
        {
            Log.Instance.Debug("BAProcessor.AplyNetHasp() NetHasp is applied.");
            return true;
        }

        /// <summary>
        /// Устанавливает путь к удалённому хранилищу.
        /// </summary>
        /// <param name="_remotePath">Путь к хранилищу.</param>
        /// <returns></returns>
        public bool SetStoragePath(string _remotePath)
        {
            Log.Instance.Debug("BAProcessor.SetInstallationPath() Remote storage path is setted.");
            // The path is stored as a bundle string variable, where the engine can read it during
            // planning and execution.
            Instance.Bootstrapper.Engine.StringVariables["MbaStoragePath"] = _remotePath;
            return true;
        }        

        #endregion Public

        #region Events

        /// <summary>
        /// Событие определения связанного продукта.
        /// </summary>
        private void m_bootstrapper_DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            Log.Instance.Debug("BAProcessor.m_bootstrapper_DetectRelatedBundle():{0}", e.RelationType);
            if (e.RelationType == RelationType.Upgrade)
            {
                ControlsProcessor.Instance.InstallAction = ControlsProcessor.Action.Upgrade;

                if (e.Version.ToString() == Instance.GetProductVersion())
                {
                    ControlsProcessor.Instance.InstallAction = ControlsProcessor.Action.Parallel;
                }
            }
            // Checked after the relation test, so a downgrade operation replaces whichever action
            // the upgrade branch chose.
            if (e.Operation == RelatedOperation.Downgrade)
            {
                ControlsProcessor.Instance.InstallAction = ControlsProcessor.Action.Downgrade;
            }
        }

        /// <summary>
        /// Событие начала просчета плана установки.
        /// </summary>
        private void m_bootstrapper_PlanBegin(object sender, PlanBeginEventArgs e)
        {
            // During an upgrade, only setup components whose IDs appear in the obligatory list
            // stay required; PlanPackageBegin then plans every other package as Absent.
            if (ControlsProcessor.Instance.InstallAction.Equals(ControlsProcessor.Action.Upgrade))
            {
                ComponentsProcessor.Instance.SetRequiredComponents(ComponentsProcessor.Instance.SetupComponents.Where(x => ComponentsProcessor.Instance.ObligatoryPackages.Contains(x.ComponentID)).ToList());
            }            
        }

        /// <summary>
        /// Событие начала детекции установленных продуктов.
        /// </summary>
        private void m_bootstrapper_DetectBegin(object sender, DetectBeginEventArgs e)
        {
            try
            {
                // The culture is set first, so later localized strings and the license file name
                // use it.
                Localization.Instance.SetCulture();
                // Whether the bundle is already installed decides how DetectPackageComplete checks
                // components and how ExecuteProgress scales its percentages.
                ControlsProcessor.Instance.IsInstalled = e.Installed;
                // The obligatory, default-not-installed and hidden lists are filled here, before
                // package detection results arrive, because DetectPackageComplete and
                // DetectRelatedMsiPackage read ObligatoryPackages; each list is loaded only if its
                // bundle variable exists.
                if (m_bootstrapper.Engine.StringVariables.Contains("MbaObligatoryPackages"))
                {
                    ComponentsProcessor.Instance.InitializeObligatoryPackagesList(m_bootstrapper.Engine.StringVariables["MbaObligatoryPackages"]);
                }
                if (m_bootstrapper.Engine.StringVariables.Contains("MbaPackagesDefaultsNotInstalled"))
                {
                    ComponentsProcessor.Instance.InitializeDefaultNoInstallList(m_bootstrapper.Engine.StringVariables["MbaPackagesDefaultsNotInstalled"]);
                }
                if (m_bootstrapper.Engine.StringVariables.Contains("MbaPackagesHidden"))
                {
                    ComponentsProcessor.Instance.InitializeHiddenList(m_bootstrapper.Engine.StringVariables["MbaPackagesHidden"]);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие завершения детекции установленных продуктов.
        /// </summary>
        private void m_bootstrapper_DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            try
            {
                // Signals threads waiting on detectComplete that detection has finished, so they
                // can read the component state built by the detect callbacks.
                detectComplete.Set();
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие детекции связанных MSI пакетов.
        /// </summary>
        private void m_bootstrapper_DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            // An unknown package is registered under its ID as both ID and name; obligatory and
            // non-obligatory packages differ only in the last flag passed to Add.
            if (!ComponentsProcessor.Instance.ContainsId(e.PackageId))
            {                
                if (!ComponentsProcessor.Instance.ObligatoryPackages.Contains(e.PackageId))
                {
                    ComponentsProcessor.Instance.Add(e.PackageId, e.PackageId, "", true, true);
                }
                else
                {
                    ComponentsProcessor.Instance.Add(e.PackageId, e.PackageId, "", true, false);
                }
            }

            Log.Instance.Debug("BAProcessor.m_bootstrapper_DetectRelatedMsiPackage():{0} {1}", e.ProductCode, e.Version);
            // An older MSI found for this package marks the component installed and stores that
            // older version, whether the component existed before or was just added.
            ComponentsProcessor.Instance[e.PackageId].IsInstalled = true;
            ComponentsProcessor.Instance[e.PackageId].PreviousVersionIsInstalled = true;
            ComponentsProcessor.Instance[e.PackageId].PreviousVersion = e.Version.ToString();
        }

        /// <summary>
        /// Событие сообщения для MSI пакета.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_bootstrapper_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            try
            {
                // Passing Cancel back through e.Result asks the engine to stop; the message is
                // still forwarded to the UI afterwards.
                if (ActionResult.Equals(Result.Cancel))
                    e.Result = ActionResult;

                string info = string.Empty;
                // For messages that start with "Action", the first 16 characters are dropped and
                // only the rest is shown; every message is prefixed with the package ID.
                if (e.Message.StartsWith("Action"))
                {
                    info = string.Format("{0}: {1}", e.PackageId, e.Message.Substring(16, e.Message.Length - 16));
                }
                else
                {
                    info = string.Format("{0}: {1}", e.PackageId, e.Message);
                }
                if (!string.IsNullOrEmpty(info))
                {
                    if (OnProgressInfo != null)
                    {
                        OnProgressInfo(info, e.PackageId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        private void m_bootstrapper_ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // The Processing resource is a format string with the package ID as its single
            // argument.
            string info = string.Format(ProductInstallator.Properties.Resources.Processing, e.PackageId);
            if (OnProgressInfo != null)
            {
                OnProgressInfo(info, e.PackageId);
            }
        }

        private void m_bootstrapper_ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            try
            {
                if (ActionResult.Equals(Result.Cancel))
                    e.Result = ActionResult;

                // A package that needs a restart sets the shared NeedReset flag; it is never
                // cleared here, so one such package is enough.
                if (e.Restart.Equals(ApplyRestart.RestartRequired))
                {
                    ControlsProcessor.Instance.NeedReset = true;
                }

                if (OnSetInstallState != null)
                {
                    // Forwards the engine's numeric status code for the package as the component's
                    // state.
                    OnSetInstallState(e.PackageId, e.Status);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }
        /// <summary>
        /// Событие выполнения подготовки кэша.
        /// </summary>
        private void m_bootstrapper_CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            try
            {
                if (ActionResult.Equals(Result.Cancel))
                    e.Result = ActionResult;

                if (OnSetupProgress != null)
                {
                    // Cache progress fills the first half of the bar: for example, 40 percent
                    // cached is shown as 20, using integer division.
                    OnSetupProgress(e.OverallPercentage / 2);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие выполнения исполнения плана установки.
        /// </summary>
        private void m_bootstrapper_ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            try
            {
                if (ActionResult.Equals(Result.Cancel))
                    e.Result = ActionResult;

                if (OnSetupProgress != null)
                {
                    // On a fresh install, execution fills the second half: 40 percent gives 50 +
                    // 20 = 70. When the bundle is already installed, the percentage is passed
                    // unchanged, as the cache phase is not counted.
                    OnSetupProgress(!ControlsProcessor.Instance.IsInstalled ? 50 + e.OverallPercentage / 2 : e.OverallPercentage);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие определения окончания детекции пакета.
        /// </summary>
        private void m_bootstrapper_DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            try
            {
                // Any package whose ID contains "prereqs_" is left out of the component list, so
                // the UI never shows it.
                if (e.PackageId.Contains("prereqs_"))
                    return;

                // True only for a package already present on a machine where the bundle itself is
                // not installed.
                bool needSetChecked = (e.State.Equals(PackageState.Present) && !ControlsProcessor.Instance.IsInstalled);

                // New components start checked according to detection: Present or Superseded
                // counts as installed (Installed state), anything else as Correct.
                if (!ComponentsProcessor.Instance.ContainsId(e.PackageId))
                {
                    if (!ComponentsProcessor.Instance.ObligatoryPackages.Contains(e.PackageId))
                    {
                        ComponentsProcessor.Instance.Add(e.PackageId, e.PackageId, "", true, true);
                    }
                    else
                    {
                        ComponentsProcessor.Instance.Add(e.PackageId, e.PackageId, "", true, false);
                    }
                    ComponentsProcessor.Instance[e.PackageId].IsInstalled = e.State.Equals(PackageState.Present) || e.State.Equals(PackageState.Superseded);
                    ComponentsProcessor.Instance[e.PackageId].InstallState = (e.State.Equals(PackageState.Present) || e.State.Equals(PackageState.Superseded)) ? InstallStateEnum.Installed : InstallStateEnum.Correct;
                }

                // When the bundle is installed, every detected package's checkbox follows
                // detection, including components that already existed.
                if (ControlsProcessor.Instance.IsInstalled)
                {
                    ComponentsProcessor.Instance[e.PackageId].IsChecked = e.State.Equals(PackageState.Present) || e.State.Equals(PackageState.Superseded);
                }

                // On a fresh bundle, only packages already present get checked; absent packages
                // keep whatever IsChecked value they already had.
                if (!ControlsProcessor.Instance.IsInstalled)
                {
                    if (needSetChecked)
                    {
                        ComponentsProcessor.Instance[e.PackageId].IsChecked = e.State.Equals(PackageState.Present) || e.State.Equals(PackageState.Superseded);
                    }
                }          
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие создания плана выполнения для пакета.
        /// </summary>
        private void m_bootstrapper_PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            try
            {
                // Prerequisite packages keep the engine's planned state and are never filtered
                // out.
                if (e.PackageId.Contains("prereqs_"))
                    return;
                
                // With no required list, the engine's default state is kept. Otherwise any package
                // not in the list is planned as Absent; for example, with required components A
                // and B, package C becomes Absent and A keeps its requested state.
                if (ComponentsProcessor.Instance.RequiredComponents != null)
                {
                    e.State = (ComponentsProcessor.Instance.RequiredComponents.ToLookup(x => x.ComponentID)).Contains(e.PackageId) ? e.State : RequestState.Absent;    
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие выполнения окончания создания плана выполнения для пакета.
        /// </summary>
        private void m_bootstrapper_PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            try
            {
                if (ComponentsProcessor.Instance[e.PackageId] != null)
                {
                    // An uninstall plan maps to Correct and any other execute action to Installed;
                    // the null check skips packages that the component list does not return.
                    ComponentsProcessor.Instance[e.PackageId].InstallAction = (e.Execute == ActionState.Uninstall) ? InstallStateEnum.Correct : InstallStateEnum.Installed;
                }
                // The handler is copied first so an unsubscribe between the null check and the
                // call cannot leave a null delegate; Dispatcher.Invoke runs it synchronously on
                // the UI thread, which holds the engine thread until the UI has handled it.
                PlanPackageCompleteDelegate temp = OnPlanPackageComplete;
                if (temp != null)
                {
                    Dispatcher.Invoke(new Action(() => { temp(e.PackageId, e.Execute); }));
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
        }

        /// <summary>
        /// Событие заверешния создания плана на выполнение.
        /// </summary>
        private void m_bootstrapper_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            try
            {
                // A negative status is an HRESULT failure, which reports the plan error through
                // OnSendMessage instead of applying.
                if (e.Status >= 0)
                {
                    if (!IsProcessing)
                    {
                        IsProcessing = true;
                        // Apply is given IntPtr.Zero as its window handle; completion arrives
                        // later through ApplyComplete.
                        Bootstrapper.Engine.Apply(IntPtr.Zero);
                    }
                }
				else
				{
					if (OnSendMessage != null)
					{
						OnSendMessage(Properties.Resources.ErrorPlan, true);
					}
				}
			}
			catch (Exception ex)
			{                
				Log.Instance.Exception(ex).Error("Exception occured");
			}
		}

		/// <summary>
		/// Событие окончания выполнения.
		/// </summary>
		private void m_bootstrapper_ApplyComplete(object sender, ApplyCompleteEventArgs e)
		{
			try
			{
				// IsProcessing and InstallationStatus are only updated when a subscriber exists,
				// so without one, a later PlanComplete will not start Apply again.
				if (OnProgressComplete != null)
				{
					IsProcessing = false;
					InstallationStatus = e.Status;					
					// Status 0 means success; any other engine status, including failures and
					// cancellation, reports false along with the engine's result and restart
					// request.
					OnProgressComplete((e.Status == 0) ? true : false, e.Result , e.Restart);
				}				
			}
			catch (Exception ex)
			{
				Log.Instance.Exception(ex).Error("Exception occured");
			}	
		}
        
        #endregion Bootstrapper Event

        /// <summary>
        /// Устанавливние локали BA.
        /// </summary>
        /// <param name="lang"></param>
        public void SetLanguage(string lang)
        {
            // Stores the chosen language in the MbaLang bundle variable, where the engine can read
            // it.
            Bootstrapper.Engine.StringVariables["MbaLang"] = lang;
        }

        #region Field
        /// <summary>
        /// Cache for License; the empty value means the name has not been built yet.
        /// </summary>
        private string m_license = string.Empty;
        #endregion Field
    }
}
