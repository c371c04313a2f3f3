/*
 * Keeps the installer wizard's pages and walks through them. The constructor creates one instance
 * of every page, keyed by its ID, and lists the pages to hide during removal.
 * SetRequiredWindowsSet then lays out this run's pages at positions 0..n, with the start page
 * first for Install and Upgrade and the end page last. GetNext and GetOneStepBack move a shared
 * cursor through them via GetControl, which skips pages that do not apply. InstallAction must
 * therefore be set before SetRequiredWindowsSet, and both before any navigation.
 */
using ProductInstallator.UcWnd;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ProductInstallator.WorkFlow
{
    public class ControlsProcessor : INotifyPropertyChanged
    {
        #region Const
            //Controls ID
        public static readonly string START_WND_ID = "WndStart";
        /// <summary>
        /// These IDs are the names accepted by SetRequiredWindowsSet; a name with no page
        /// registered in InitializeUCList is dropped there without error.
        /// </summary>
        public static readonly string CHOICE_WND_ID = "WndChoice";
        public static readonly string AUTH_WND_ID = "WndUserData";
        public static readonly string SECUR_WND_ID = "WndSecurity";
        public static readonly string INSTALL_WND_ID = "WndInstallProc";
        public static readonly string STORAGE_WND_ID = "WndRemoteStorage";
        public static readonly string LOCAL_STORAGE_WND_ID = "WndLocalStorage";
        public static readonly string MODECHOICE_WND_ID = "WndModeChoice";
        public static readonly string SQLSERVER_WND_ID = "WndMssql";
        public static readonly string ARMMODE_WND_ID = "WndArmMode";
        public static readonly string CTI_WND_ID = "WndCtiFeatures";
        public static readonly string END_WND_ID = "WndEnd";
        public static readonly string SMDR_WND_ID = "WndSmdrDataSource";
        public static readonly string CLICKONCE_WND_ID = "WndUnpackClickOnce";
        public static readonly string HOSTNAMES_WND_ID = "WndHostnames";
        public static readonly string OPPROBE_WND_ID = "WndOperatorProbeServer";
        public static readonly string CLIENTCO_WND_ID = "WndClientClickOnce";
        public static readonly string CLUSTERER_WND_ID = "WndClustererParam";
        public static readonly string CLUST_LOCATION_WND_ID = "WndClustererLocation";
        public static readonly string E1_MODE_WND_ID = "WndE1Mode";
        public static readonly string POSTPROC_WND_ID = "WndPostProcessorServer";
        public static readonly string CTRLCHOICE_WND_ID = "WndControllerChoice";
        public static readonly string SMLGMNGR_WND_ID = "WndStatusMonitor";
        public static readonly string TAPITYPE_WND_ID = "WndTAPIType";
        public static readonly string MRCP_SRV_WND_ID = "WndMrcpServer";
        public static readonly string WEB_CLIENT_WND_ID = "WndWebClientConfiguration";
        public static readonly string BUS_CONNECTION = "WndBusConnection";
        public static readonly string JDK_CHOICE_WND_ID = "WndJDKChoice";
        public static readonly string APC_VERSION_WND_ID = "WndAPCVersion";
        #endregion
        /// <summary>
        /// In this class, Install and Upgrade put the start page first in SetRequiredWindowsSet,
        /// and Remove makes GetControl skip the uninstall exception pages; the other values take no
        /// special path here.
        /// </summary>
        public enum Action
        {
            Install,
            Repair,
            Modify,
            Upgrade,
            Remove,
            Downgrade,
            Parallel,
            Update,
            Unknown
        }
        #region Properties
        public bool IsInstalled
        {
            get { return m_isInstalled; }
            set
            {
                m_isInstalled = value;
                OnPropertyChanged("IsInstalled");
            }
        }
        /// <summary>
        /// Maps a page ID to dependency strings of ';'-separated component IDs. It has no setter,
        /// so entries go into the returned dictionary itself; GetControl reads it on every step.
        /// </summary>
        public Dictionary<string, List<string>> WindowsDepends
        {
            get { return m_windowsDepends; }
        }
        public Action InstallAction
        {
            get { return m_installAction; }
            set
            {
                m_installAction = value;
                OnPropertyChanged("InstallAction");
            }
        }
        #region Restart
        /// <summary>
        /// Unlike IsInstalled and InstallAction, NeedReset and CancelInstall raise no
        /// PropertyChanged, so bindings do not see their changes.
        /// </summary>
        public bool NeedReset
        {
            get { return m_needReset; }
            set { m_needReset = value; }
        }
        #endregion
        public bool CancelInstall
        {
            get { return m_cancelInstall; }
            set { m_cancelInstall = value; }
        }
        #endregion
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }
        #endregion
        public static ControlsProcessor Instance
        {
            // Creates the shared instance lazily, checking both outside and inside the lock, so
            // threads racing on first access get one instance and later reads skip the lock.
            get{ if (m_instance == null) { lock (m_lock) { if (m_instance == null) { m_instance = new ControlsProcessor();} } }return m_instance;}
        }
        public WndOrderEnum WndOrderNumber
        {
            get
            {
                // Position 0 is tested before Last, so a single-page list reports First; with 4
                // pages, index 3 is Last. Before navigation the index is -1, which gives Medium,
                // or Last when no pages are set (-1 == 0 - 1).
                if (m_currentControlIndex == 0){return WndOrderEnum.First;}
                if (m_currentControlIndex == this.m_ucRequiredList.Count-1) { return WndOrderEnum.Last; }
                return WndOrderEnum.Medium;
            }
        }
        /// <summary>
        /// Get all possible controls (internal)
        /// </summary>
        public List<string> TotalUserControlsList
        {
            get
            {
                // Returns null rather than an empty list when no pages are registered; after the
                // constructor, every registered ID is returned.
                if (m_ucTotalList != null && m_ucTotalList.Count > 0)
                {
                    return m_ucTotalList.Select(x => x.Key).ToList<string>();
                }
                return null;
            }
        }
        #region Logic
        /// <summary>
        /// Starts at -1 so the first GetNext asks for position 0.
        /// </summary>
        private int m_currentControlIndex = -1;

        private static object m_lock = new object(); 
        public ControlsProcessor()
        {
            CancelInstall = false;

            m_windowsDepends = new Dictionary<string, List<string>>();
            m_ucTotalList = new Dictionary<string, IBaseUserControl>();
            m_ucRequiredList = new Dictionary<int, IBaseUserControl>();
            m_uninstallExceptionUcList = new List<string>();

            InitializeUCList();
        }
        /// <summary>
        /// Retrieves order of required windows. Unknown window names are skipped; always returns true.
        /// </summary>
        /// <param name="_reqWnds">Window order mapped to window name</param>
        public bool SetRequiredWindowsSet(Dictionary<int, string> _reqWnds)
        {
            // Must run once: the required list is never cleared, so a second call would hit
            // Dictionary.Add with an existing key and throw ArgumentException.
            int idindex = 0;
            string compSt = string.Empty;
            switch (InstallAction)
            {
                case Action.Install:
                    m_ucRequiredList.Add(idindex++, m_ucTotalList[START_WND_ID]);
                    break;
                case Action.Upgrade:
                    m_ucRequiredList.Add(idindex++, m_ucTotalList[START_WND_ID]);
                    break;
            }

            // Bundle keys only set the order, and gaps are closed. Example with Install and
            // {5:WndMssql, 2:WndUserData, 9:Foo}: 0 start, 1 WndUserData, 2 WndMssql, 3 end; Foo
            // is skipped and the log reads '1,WndUserData; 2,WndMssql; '.
            foreach (KeyValuePair<int, string> kvp in _reqWnds.OrderBy(x => x.Key))
            {
                if (m_ucTotalList.ContainsKey(kvp.Value))
                {
                    m_ucRequiredList.Add(idindex, m_ucTotalList[kvp.Value]);
                    compSt += idindex+"," + kvp.Value + "; ";
                    idindex++;
                }
            }

            // The end page closes the list even if a bundle also named it.
            m_ucRequiredList.Add(idindex, m_ucTotalList[END_WND_ID]);

            Log.Instance.Debug("ControlsProcessor.SetRequiredWindowsSet(): Required components list from bundle = '{0}'.", compSt);
            return true;
        }
        /// <summary>
        /// Retrieves next required control.
        /// </summary>
        public IBaseUserControl GetNext()
        {
            return GetControl(m_currentControlIndex +1);
        }
        /// <summary>
        /// Retrieves previous required control.
        /// </summary>
        public IBaseUserControl GetOneStepBack()
        {
            return GetControl(m_currentControlIndex - 1);
        }
        /// <summary>
        /// Each ID gets its own page instance; GetControl relies on this to find a page's ID back
        /// by reference.
        /// </summary>
        private void InitializeUCList()
        {
            m_ucTotalList.Add(START_WND_ID, new UcWndStart());
            m_ucTotalList.Add(AUTH_WND_ID, new UcWndUserData());
            m_ucTotalList.Add(CHOICE_WND_ID, new UcWndChoice());
            m_ucTotalList.Add(SECUR_WND_ID, new UcWndSecurity());
            m_ucTotalList.Add(INSTALL_WND_ID, new UcWndInstallProc());
            m_ucTotalList.Add(END_WND_ID, new UcWndEnd());
            m_ucTotalList.Add(CTI_WND_ID, new UcWndCtiFeatures());
            m_ucTotalList.Add(STORAGE_WND_ID, new UcWndRemoteStorage());
            m_ucTotalList.Add(LOCAL_STORAGE_WND_ID, new UcWndLocalStorage());
            m_ucTotalList.Add(MODECHOICE_WND_ID, new UcWndModeChoice());
            m_ucTotalList.Add(SQLSERVER_WND_ID, new UcWndMssql());
            m_ucTotalList.Add(ARMMODE_WND_ID, new UcWndArmModeChoice());
            m_ucTotalList.Add(SMDR_WND_ID, new UcWndSmdrDataSource());
            m_ucTotalList.Add(CLICKONCE_WND_ID, new UcWndUnpackClickOnce());
            m_ucTotalList.Add(HOSTNAMES_WND_ID, new UcWndHostSelection());
            m_ucTotalList.Add(OPPROBE_WND_ID, new UcWndOperatorProbeServer());
            m_ucTotalList.Add(CLIENTCO_WND_ID, new UcWndClientClickOnce());
            m_ucTotalList.Add(CLUSTERER_WND_ID, new UcWndClustererParams());
            m_ucTotalList.Add(CLUST_LOCATION_WND_ID, new UcWndClustererLocation());
            m_ucTotalList.Add(E1_MODE_WND_ID, new UcWndE1Mode());
            m_ucTotalList.Add(POSTPROC_WND_ID, new UcWndPostProcessorServer());
            m_ucTotalList.Add(CTRLCHOICE_WND_ID, new UcWndControllerChoice());
            m_ucTotalList.Add(SMLGMNGR_WND_ID, new UcWndStatusMonitor());
            m_ucTotalList.Add(TAPITYPE_WND_ID, new UcWndTAPIType());
            m_ucTotalList.Add(MRCP_SRV_WND_ID, new UcWndMrcpServer());
            m_ucTotalList.Add(WEB_CLIENT_WND_ID, new UcWndWebClientConfiguration());
            m_ucTotalList.Add(BUS_CONNECTION, new UcWndBusConnection());
            m_ucTotalList.Add(JDK_CHOICE_WND_ID, new UcWndJDKChoice());
            m_ucTotalList.Add(APC_VERSION_WND_ID, new UcWndAPCVersion());


            // These pages are skipped when InstallAction is Remove. The start, install progress,
            // mode choice and end pages are not listed, so a removal still shows them.
            m_uninstallExceptionUcList.Add(AUTH_WND_ID);
            m_uninstallExceptionUcList.Add(SECUR_WND_ID);
            m_uninstallExceptionUcList.Add(STORAGE_WND_ID);
            m_uninstallExceptionUcList.Add(LOCAL_STORAGE_WND_ID);
            m_uninstallExceptionUcList.Add(CTI_WND_ID);
            m_uninstallExceptionUcList.Add(ARMMODE_WND_ID);
            m_uninstallExceptionUcList.Add(SQLSERVER_WND_ID);
            m_uninstallExceptionUcList.Add(CHOICE_WND_ID);
            m_uninstallExceptionUcList.Add(SMDR_WND_ID);
            m_uninstallExceptionUcList.Add(CLICKONCE_WND_ID);
            m_uninstallExceptionUcList.Add(HOSTNAMES_WND_ID);
            m_uninstallExceptionUcList.Add(OPPROBE_WND_ID);
            m_uninstallExceptionUcList.Add(CLIENTCO_WND_ID);
            m_uninstallExceptionUcList.Add(CLUSTERER_WND_ID);
            m_uninstallExceptionUcList.Add(CLUST_LOCATION_WND_ID);
            m_uninstallExceptionUcList.Add(E1_MODE_WND_ID);
            m_uninstallExceptionUcList.Add(POSTPROC_WND_ID);
            m_uninstallExceptionUcList.Add(CTRLCHOICE_WND_ID);
            m_uninstallExceptionUcList.Add(SMLGMNGR_WND_ID);
            m_uninstallExceptionUcList.Add(TAPITYPE_WND_ID);
            m_uninstallExceptionUcList.Add(MRCP_SRV_WND_ID);
            m_uninstallExceptionUcList.Add(WEB_CLIENT_WND_ID);
            m_uninstallExceptionUcList.Add(BUS_CONNECTION);
            m_uninstallExceptionUcList.Add(JDK_CHOICE_WND_ID);
            m_uninstallExceptionUcList.Add(APC_VERSION_WND_ID);

        }
        /// <summary>
        /// Retrieves control by ID. Also processes some states for special controls.
        /// Returns null if _id not exist in required windows.
        /// </summary>
        private IBaseUserControl GetControl(int _id)
        {
            if (m_ucRequiredList.ContainsKey(_id))
            {
                // step is +1 from GetNext and -1 from GetOneStepBack; a skipped page recurses with
                // the same step, so skipping keeps the direction of travel.
                int step = _id - m_currentControlIndex;
                // The cursor moves even to a page that is then skipped; if the recursion runs past
                // either end, null is returned and the cursor stays on that skipped position.
                m_currentControlIndex = _id;

                Log.Instance.Debug("ControlsProcessor.GetControl(): ID = '{0}'.", _id);
                //If Remove then skip several windows
                if (InstallAction == Action.Remove)
                {
                    // Finds the page's ID by comparing instances in the full list; with no match
                    // the key is null and the page is not skipped.
                    KeyValuePair<string, IBaseUserControl> kvp = this.m_ucTotalList.FirstOrDefault((x) => x.Value == m_ucRequiredList[_id]);

                    if (m_uninstallExceptionUcList.Contains(kvp.Key))
                    {
                        return GetControl(_id + step);
                    }
                }

                    // A page with an entry in WindowsDepends is skipped when any one of its
                    // dependency strings names no component that is required and not yet
                    // installed.
                    foreach (KeyValuePair<string, List<string>> windowDepends in WindowsDepends)
                    {
                        string dependID = windowDepends.Key;
                        KeyValuePair<string, IBaseUserControl> kvp = this.m_ucTotalList.FirstOrDefault((x) => x.Value == m_ucRequiredList[_id]);

                        if (dependID.Equals(kvp.Key))
                        {
                            bool anyDepends = false;
                            foreach (string depends in windowDepends.Value)
                            {
                                // Example: with 'A;B', if A is required and uninstalled, the count
                                // is 1 of 2 and the page stays; with neither, 2 == 2 and the page
                                // is skipped. A string of only ';' splits to nothing, so 0 == 0
                                // and the page is also skipped.
                                string[] singleDepends = depends.Split(new[] { ";" },
                                    StringSplitOptions.RemoveEmptyEntries);
                                //If need to skip this controls TRUE. There is no required components from Bundle.components
                                int notFoundCounts = 0;

                                foreach (string singleDepend in singleDepends)
                                    if (!ComponentsProcessor.Instance.RequiredComponents.Exists(x => (x.IsInstalled == false && singleDepend == x.ComponentID)))
                                            notFoundCounts++;
                                //If we didn't find all  dependet components in current changeCompList
                                if (notFoundCounts == singleDepends.Length)
                                {
                                    anyDepends = true;
                                    break;
                                }
                            }
                            if (anyDepends)
                            {
                                return GetControl(_id + step);
                            }
                        }
                    }

                // No skip rule applied, so the page at this position is shown.
                return m_ucRequiredList[_id];
            }
            // Out of range, for example Back from 0 or Next past the end page: the cursor is not
            // moved and null is returned.
            Log.Instance.Debug("ControlsProcessor.GetControl(): Couldn't find control with ID = '{0}'.", _id);
            return null;
        }
        #endregion

        #region Fields
        private static ControlsProcessor m_instance;

        private Dictionary<string, IBaseUserControl> m_ucTotalList;

        private List<string> m_uninstallExceptionUcList;

        /// <summary>
        /// Keys are contiguous positions from 0, which lets GetControl step by ±1.
        /// </summary>
        private Dictionary<int, IBaseUserControl> m_ucRequiredList;

        private bool m_isInstalled;

        private Dictionary<string, List<string>> m_windowsDepends;


        private Action m_installAction;

        private bool m_needReset;
        private bool m_cancelInstall;
        #endregion
    }
}
