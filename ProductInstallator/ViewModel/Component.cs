/*
 * View model for one installable package in the component list. Most properties raise change
 * notifications so that bound controls refresh. ComponentName is computed from the name, version
 * and installation state rather than stored. Setting InstallState also updates IsInstalled and, on
 * a Processing-to-Installed transition, the previous-version flag, so the displayed name follows
 * progress. The full constructor takes the display name from BadReader's item for the id, not from
 * its name argument.
 */
using System.Windows;
using ProductInstallator.Helpers;
using ProductInstallator.Properties;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel
{
    public class Component : BaseNotifier
    {
        public string ComponentID
        {
            get { return m_componentId; }
        }

        public string ComponentName
        {
            // The version is appended with no separator. When installed, the suffix is the
            // current-version text if no previous version is known. Otherwise it is the previous
            // version with its revision trimmed, worded as installed when
            // PreviousVersionIsInstalled is true and as current when it is false.
            get
            {
                string name = m_componentName;
                if (!string.IsNullOrEmpty(m_version))
                {
                    name += m_version;
                }
                if (IsInstalled)
                {
                    if (string.IsNullOrEmpty(PreviousVersion))
                    {
                        name += string.Format(" ({0})", Resources.AlreadyInstalledCurrentVersion);
                    }
                    else if (PreviousVersionIsInstalled)
                    {
                        name += string.Format(" ({0} {1})", Resources.AllreadyInstalled, StringHelper.TrimRevision(PreviousVersion));
                    }
                    else
                    {
                        name += string.Format(" ({0} {1})", Resources.CurrentAllreadyInstalled, StringHelper.TrimRevision(PreviousVersion));
                    }
                }
                return name;
            }
            // The assigned value is discarded; setting this property only raises a change
            // notification so that bindings re-read the computed name.
            set { NotifyPropertyChanged("ComponentName"); }
        }

        public bool IsInstalled
        {
            get { return m_isInstalled; }
            set
            {
                m_isInstalled = value;
                NotifyPropertyChanged("IsInstalled");
            }
        }

        public bool PreviousVersionIsInstalled
        {
            get { return m_previousVersionIsInstalled; }
            set
            {
                m_previousVersionIsInstalled = value;
                NotifyPropertyChanged("PreviousVersionIsInstalled");
            }
        }

        /// <summary>
        /// The backing field starts as Visibility.Visible, the enum's zero value, until something
        /// sets it.
        /// </summary>
        public Visibility IsVisible
        {
            get
            {
                return m_isVisible;
            }
            set
            {
                m_isVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// An empty or null value selects the current-version wording in ComponentName.
        /// </summary>
        public string PreviousVersion { get; set; }

        /// <summary>
        /// Holds the last state assigned through InstallState; the setter compares against it to
        /// detect a finished install.
        /// </summary>
        public InstallStateEnum PreviousState { get; set; }

        public string Version
        {
            get { return m_version; }
        }

        public bool IsChecked
        {
            get { return m_isChecked; }
            set
            {
                m_isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        } //Для меню интерфейса.

        public long InstallSize
        {
            get { return m_installSize; }
            set
            {
                m_installSize = value;
                NotifyPropertyChanged("InstallSize");
            }
        }
        /// <summary>
        /// Defaults to true, so components created with the parameterless constructor count as
        /// optional.
        /// </summary>
        private bool m_isOptional = true;
        public bool IsOptional
        {
            get { return m_isOptional; }
            set
            {
                m_isOptional = value;
                NotifyPropertyChanged("IsOptional");
            }
        }

        public bool IsInitiallySelected
        {
            get
            {
                return m_isInitiallySelected;
            }
            set
            {
                m_isInitiallySelected = value;
                NotifyPropertyChanged("IsInitiallySelected");
            }
        }

        public InstallStateEnum InstallState
        {
            get { return m_installState; }
            set
            {
                // The order matters. IsInstalled is derived from the new state, the Processing
                // check reads PreviousState from the last assignment, and PreviousState is
                // overwritten only afterwards. For example, Processing followed by Installed
                // clears PreviousVersionIsInstalled, so a component with a PreviousVersion
                // switches to the CurrentAllreadyInstalled wording.
                m_installState = value;
                //Добавлял для того, чтоб меню правильно рисовало цыфры и отработало Interrupted.
                IsInstalled = InstallState.Equals(InstallStateEnum.Installed);
                if (PreviousState.Equals(InstallStateEnum.Processing) && IsInstalled)
                {
                    PreviousVersionIsInstalled = false;
                    NotifyPropertyChanged("ComponentName");
                }
                PreviousState = InstallState;
                NotifyPropertyChanged("InstallState");
            }
        }


        public InstallStateEnum InstallAction
        {
            get { return m_installAction; }
            set
            {
                m_installAction = value;
                NotifyPropertyChanged("InstallAction");
            }
        }


        #region Fields
        private string m_componentId;
        private string m_componentName;
        private string m_version = string.Empty;

        private bool m_isChecked;
        private bool m_isInitiallySelected;

        private InstallStateEnum m_installState;
        private InstallStateEnum m_installAction;
        private bool m_isInstalled;
        private bool m_previousVersionIsInstalled;
        private long m_installSize;
        private Visibility m_isVisible; 
        #endregion


        public Component()
        {
        }


        /// <summary>
        /// The size argument is used only when positive; zero or less falls back to the item's
        /// InstalledSize from BadReader. Selection and checked state start equal and notify, while
        /// the state and optional flag are assigned directly without notification.
        /// </summary>
        public Component(string _componentId, string _componentName, bool _isInitiallySelected, string _version = "", InstallStateEnum _installState = InstallStateEnum.NotInstalled, bool _isOptional = true, long _installedSize = 0)
        {
            m_componentId = _componentId;
            // The display name always comes from BadReader's entry for the id; _componentName is
            // not read.
            m_componentName = BadReader.Instance.BadItems[_componentId].DisplayName;
            m_installSize = _installedSize > 0 ? _installedSize : BadReader.Instance.BadItems[_componentId].InstalledSize;            
            m_version = _version;
            IsInitiallySelected = _isInitiallySelected;
            IsChecked = _isInitiallySelected;
            m_installState = _installState;
            m_isOptional = _isOptional;
        }
    }
}
