/*
 * A view model for a bootstrapper installer window that walks the user through a sequence of page
 * controls. The constructor can run engine detection and wait for it. It then parses the bundle's
 * window list into a position-to-name map, hands it to ControlsProcessor and shows the first page.
 * Next and Back ask ControlsProcessor for the neighbouring control, and UpdateInterface sets
 * button states and titles from its current position and install action. Pages subscribe to DoNext
 * and DoBack to validate or clean up before the step happens, and OnRequestClose detaches from
 * BAProcessor messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ProductInstallator.Commands;
using ProductInstallator.WorkFlow;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductInstallator.UcWnd;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows;
using RALMEFEN.Utils;
using ProductInstallator.Helpers;
using UtilsLog = RALMEFEN.Utils.Log;

namespace ProductInstallator.ViewModel
{
    public class InstallationViewModel : HeaderViewModel
    {
        /// <summary>
        /// Raised before stepping back; it has no return value, so it cannot stop the step.
        /// </summary>
        public delegate void DoBackDelegate();
        /// <summary>
        /// Raised before stepping forward; returning false keeps the current page.
        /// </summary>
        public delegate bool DoNextDelegate();

        protected IBaseUserControl m_control;
        protected bool m_isNextEnabled;
        /// <summary>
        /// Starts true, unlike Next, but the first UpdateInterface call overwrites it from the
        /// window position.
        /// </summary>
        protected bool m_isBackEnabled = true;
        protected string m_productName = string.Empty;
        private string m_productVersion;
        private Visibility m_nextVisibility;
        private Visibility m_cancelVisibility;
        private WindowState m_windowState;
        private bool m_windowIsBusy;
        private string m_mainTitle = string.Empty;
        private string m_nextText = Properties.Resources.NextButton;
        private string m_cancelText = Properties.Resources.CancelButton;
        private string m_backText = Properties.Resources.BackButton;
        private string m_modifyText = Properties.Resources.Modify;
        private string m_uninstallText = Properties.Resources.Remove;
        private DelegateCommand m_cancelCommand;
        private DelegateCommand m_nextCommand;
        private DelegateCommand m_backCommand;
        private DelegateCommand m_modifyCommand;
        private DelegateCommand m_uninstallCommand;

        public event DoNextDelegate DoNext;
        public event DoBackDelegate DoBack;

        public string ProductName
        {
            // Read from the engine's WixBundleName variable on every access rather than cached.
            get { return BAProcessor.Instance.Bootstrapper.Engine.StringVariables["WixBundleName"]; }
        }

        public string CancelText
        {
            get { return m_cancelText; }
            set
            {
                m_cancelText = value;
                NotifyPropertyChanged("CancelText");
            }
        }

        public string NextText
        {
            get { return m_nextText; }
            set
            {
                m_nextText = value;
                NotifyPropertyChanged("NextText");
            }
        }

        public string BackText
        {
            get { return m_backText; }
            set
            {
                m_backText = value;
                NotifyPropertyChanged("BackText");
            }
        }

        public string ModifyText
        {
            get { return m_modifyText; }
            set
            {
                m_modifyText = value;
                NotifyPropertyChanged("ModifyText");
            }
        }

        public string UninstallText
        {
            get { return m_uninstallText; }
            set
            {
                m_uninstallText = value;
                NotifyPropertyChanged("UninstallText");
            }
        }

        public string AppIco
        {
            // Pack URI of the window icon; MbaLogoStyle is consulted only when the engine defines
            // that variable.
            get
            {
                string icon = "pack://application:,,,/ProductInstallator;component/Resources/ralmefen.ico";
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLogoStyle"))
                {
                    string style = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLogoStyle"];
                    if (style.Equals("RALMEFEN"))
                    {
                        icon = "pack://application:,,,/ProductInstallator;component/Resources/ralmefen.ico";
                    }
                }
                return icon;
            }
        }

        public string MainTitle
        {
            get { return m_mainTitle; }
            set
            {
                // Change notification fires only when the title actually changes.
                if (!m_mainTitle.Equals(value))
                {
                    m_mainTitle = value;
                    NotifyPropertyChanged("MainTitle");
                }
            }
        }

        public IBaseUserControl Control
        {
            get { return m_control; }
            set
            {
                m_control = value;
                NotifyPropertyChanged("Control");
            }
        }

        public bool IsNextEnabled
        {
            get { return m_isNextEnabled; }
            set
            {
                m_isNextEnabled = value;
                NotifyPropertyChanged("IsNextEnabled");
            }
        }

        public bool IsBackEnabled
        {
            get { return m_isBackEnabled; }
            set
            {
                m_isBackEnabled = value;
                NotifyPropertyChanged("IsBackEnabled");
            }
        }

        public WindowState WindowState
        {
            get { return m_windowState; }
            set
            {
                m_windowState = value;
                NotifyPropertyChanged("WindowState");
            }
        }

        public bool WindowIsBusy
        {
            get { return m_windowIsBusy; }
            set
            {
                m_windowIsBusy = value;
                NotifyPropertyChanged("WindowIsBusy");
            }
        }

        private bool IsUninstall
        {
            // Mirrors ControlsProcessor.IsInstalled on each read.
            get { return ControlsProcessor.Instance.IsInstalled; }
        }

        public string ProductVersion
        {
            get { return m_productVersion; }
        }

        public Visibility NextVisibility
        {
            get { return m_nextVisibility; }
            set
            {
                m_nextVisibility = value;
                NotifyPropertyChanged("NextVisibility");
            }
        }

        public Visibility CancelVisibility
        {
            get { return m_cancelVisibility; }
            set
            {
                m_cancelVisibility = value;
                NotifyPropertyChanged("CancelVisibility");
            }
        }

        public string Source
        {
            // A relative resource path for the header logo, chosen by an exact, case-sensitive
            // match on MbaLogoStyle; any other value, or no variable, keeps the default image.
            get
            {
                string logo = "/ProductInstallator;component/Resources/VocoLogo.png";
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLogoStyle"))
                {
                    string style = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLogoStyle"];
                    if (style.Equals("Ceasar"))
                    {
                        logo = "/ProductInstallator;component/Resources/CeasarLogo.png";
                    }
                    else if (style.Equals("CeasarT"))
                    {
                        logo = "/ProductInstallator;component/Resources/CeasarTLogo.png";
                    }
                }
                return logo;
            }
        }

        public InstallationViewModel(Dispatcher _dispatcher, BootstrapperApplication _bootstrapper = null)
        {
            Localization.Instance.SetCulture();
            MainTitle = Properties.Resources.Installation;
            ControlsProcessor.Action installAction = ControlsProcessor.Instance.InstallAction;
            if (_bootstrapper != null)
            {
                // With a bootstrapper supplied, detection is started and the constructor blocks
                // until BAProcessor.detectComplete is signaled, so the product data read below
                // come after detection.
                _bootstrapper.Engine.Detect();
                BAProcessor.detectComplete.WaitOne();
            }
            // Message subscription, the window set and the product name and version are skipped
            // when BAProcessor has no bootstrapper.
            if (BAProcessor.Instance.Bootstrapper != null)
            {
                BAProcessor.Instance.OnSendMessage += Instance_OnSendMessage;
                Dictionary<int, string> windowsSet = GetWindowsSet();
                ControlsProcessor.Instance.SetRequiredWindowsSet(windowsSet);
                m_productName = BAProcessor.Instance.GetProductName();
                // The reported version passes through StringHelper.TrimRevision before it is
                // stored for display.
                m_productVersion = StringHelper.TrimRevision(BAProcessor.Instance.GetProductVersion());
            }
            // Shows the first page; UpdateInterface also sets buttons and titles from the
            // resulting position.
            UpdateInterface(ControlsProcessor.Instance.GetNext());
        }

        private void Instance_OnSendMessage(string _message, bool _isError)
        {
            // Errors are shown with a stop icon and then close the window, while ordinary messages
            // leave it open.
            if (_isError)
            {
                System.Windows.Forms.MessageBox.Show(_message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                OnRequestClose();
                return;
            }
            System.Windows.Forms.MessageBox.Show(_message, "", MessageBoxButtons.OK);
        }

        protected override void OnRequestClose()
        {
            // Detaches from BAProcessor first, so no message box can pop up after the window is
            // asked to close.
            Unsubscribe();
            base.OnRequestClose();
        }

        public ICommand CancelCommand
        {
            get
            {
                // Commands are created lazily on first binding and then reused.
                if (m_cancelCommand == null)
                {
                    m_cancelCommand = new DelegateCommand(Cancel);
                }
                return m_cancelCommand;
            }
            private set { m_cancelCommand = (DelegateCommand)value; }
        }

        public ICommand NextCommand
        {
            get
            {
                if (m_nextCommand == null)
                {
                    m_nextCommand = new DelegateCommand(Next);
                }
                return m_nextCommand;
            }
            private set { m_nextCommand = (DelegateCommand)value; }
        }

        public ICommand BackCommand
        {
            get
            {
                if (m_backCommand == null)
                {
                    m_backCommand = new DelegateCommand(Back);
                }
                return m_backCommand;
            }
        }

        public ICommand ModifyCommand
        {
            get
            {
                if (m_modifyCommand == null)
                {
                    m_modifyCommand = new DelegateCommand(Modify);
                }
                return m_modifyCommand;
            }
        }

        public ICommand UninstallCommand
        {
            get
            {
                if (m_uninstallCommand == null)
                {
                    m_uninstallCommand = new DelegateCommand(Uninstall);
                }
                return m_uninstallCommand;
            }
        }

        protected virtual void Cancel()
        {
            // While the engine is processing, cancelling needs confirmation and never closes the
            // window itself; on Yes it cancels BAProcessor and sets CancelInstall. When idle,
            // Cancel closes at once.
            if (BAProcessor.Instance.IsProcessing)
            {
                // The prompt text depends on whether the current action is a removal.
                string question = ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Remove
                    ? Properties.Resources.ExitQuestionUninstall
                    : Properties.Resources.ExitQuestion;
                if (System.Windows.Forms.MessageBox.Show(question, Properties.Resources.ExitButton, MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                {
                    BAProcessor.Instance.Cancel();
                    ControlsProcessor.Instance.CancelInstall = true;
                }
            }
            else
            {
                OnRequestClose();
            }
        }

        public virtual void Next()
        {
            DoNextDelegate doNext = DoNext;
            // With several subscribers, invoking a bool-returning multicast delegate yields only
            // the last handler's result, so an earlier handler's false does not block the step.
            if (doNext != null && !doNext())
            {
                UtilsLog.Instance.Debug("InstallationViewModel.Next(): Cannot open next UC window.");
                return;
            }
            // On the last window Next closes instead of advancing.
            if (ControlsProcessor.Instance.WndOrderNumber == WndOrderEnum.Last)
            {
                OnRequestClose();
                return;
            }
            UpdateInterface(ControlsProcessor.Instance.GetNext());
        }

        protected virtual void Modify()
        {
            Next();
        }

        protected virtual void Uninstall()
        {
        }

        protected virtual void Back()
        {
            // DoBack handlers run first, then the step back always happens.
            DoBackDelegate doBack = DoBack;
            if (doBack != null)
            {
                doBack();
            }
            UpdateInterface(ControlsProcessor.Instance.GetOneStepBack());
        }

        private void Unsubscribe()
        {
            BAProcessor.Instance.OnSendMessage -= Instance_OnSendMessage;
        }

        public void UpdateInterface(IBaseUserControl _control)
        {
            // A null control is only logged; buttons and titles are still updated but the
            // previously shown control stays in place.
            if (_control == null)
            {
                UtilsLog.Instance.Debug("UpdateInterface(): _control = null.");
            }
            // The position sets the buttons: the first window disables both, the last enables only
            // Next, and middle windows enable only Back, leaving pages to enable Next when their
            // input is valid.
            switch (ControlsProcessor.Instance.WndOrderNumber)
            {
                case WndOrderEnum.First:
                    IsBackEnabled = false;
                    IsNextEnabled = false;
                    break;
                case WndOrderEnum.Last:
                    IsBackEnabled = false;
                    IsNextEnabled = true;
                    break;
                case WndOrderEnum.Medium:
                default:
                    IsBackEnabled = true;
                    IsNextEnabled = false;
                    break;
            }
            switch (ControlsProcessor.Instance.InstallAction)
            {
                case ControlsProcessor.Action.Install:
                    MainTitle = Properties.Resources.Installation;
                    NextText = Properties.Resources.Install;
                    break;
                case ControlsProcessor.Action.Remove:
                    MainTitle = Properties.Resources.Uninstall;
                    NextText = Properties.Resources.Remove;
                    break;
                case ControlsProcessor.Action.Upgrade:
                    MainTitle = Properties.Resources.Upgrate;
                    // Unlike the other actions, the Next caption here is a hard-coded literal
                    // instead of a resource.
                    NextText = "Продолжить";
                    break;
                default:
                    // Any other action changes only the title, so NextText keeps its previous
                    // caption.
                    MainTitle = Properties.Resources.Modifying;
                    break;
            }
            if (_control != null)
            {
                // The data context is set before Control changes, so the view is bound to this
                // model when it is displayed.
                _control.SetDataContext(this);
                Control = _control;
            }
        }

        /// <summary>
        /// Parses the window string from BAProcessor into a map from zero-based position to window
        /// name, and records each window's extra names in ControlsProcessor.WindowsDepends as a
        /// side effect.
        /// </summary>
        public Dictionary<int, string> GetWindowsSet()
        {
            try
            {
                string windowString = BAProcessor.Instance.GetWindowString();
                if (!string.IsNullOrEmpty(windowString))
                {
                    Dictionary<int, string> windowsSet = new Dictionary<int, string>();
                    int index = 0;
                    string windowName = string.Empty;
                    // Entries are comma-separated; inside an entry the first colon part is the
                    // window name and the rest are its dependencies. For "A:B:C,D" the result is
                    // {0:"A", 1:"D"} and WindowsDepends["A"] gains "B" and "C".
                    foreach (string windowEntry in windowString.Split(','))
                    {
                        string[] parts = windowEntry.Split(':');
                        for (int i = 0; i < parts.Length; i++)
                        {
                            if (i == 0)
                            {
                                windowName = parts[i];
                            }
                            else
                            {
                                if (!ControlsProcessor.Instance.WindowsDepends.ContainsKey(windowName))
                                {
                                    ControlsProcessor.Instance.WindowsDepends[windowName] = new List<string>();
                                }
                                // Dependencies are appended to any list already there, so a window
                                // name that repeats, or a second call, adds the same names again.
                                ControlsProcessor.Instance.WindowsDepends[windowName].Add(parts[i]);
                            }
                        }
                        // Keys come from the running index, so duplicate window names never
                        // collide here.
                        windowsSet.Add(index, windowName);
                        index++;
                    }
                    return windowsSet;
                }
            }
            catch (Exception ex)
            {
                UtilsLog.Instance.Exception(ex).Error("Exception occured");
            }
            // Reached for a null or empty window string and after a logged exception, so the
            // caller receives null in both cases.
            return null;
        }
    }
}
