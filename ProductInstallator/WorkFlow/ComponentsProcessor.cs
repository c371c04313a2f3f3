/*
 * Holds the installer's component catalogue as a lazily created shared instance. Add builds
 * Component objects for registered packages, applying the default-no-install and hidden id lists
 * and the size overrides parsed from the MbaAdditionalComponentSizes variable. Those lists only
 * affect components added after they are initialized. A separate required list, assigned through
 * SetRequiredComponents, is what the UI shows. Its members can be marked installed, removed,
 * re-added from the catalogue and summed for disk space.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProductInstallator.Helpers;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;

namespace ProductInstallator.WorkFlow
{
    public class ComponentsProcessor
    {
        private static readonly object m_lock = new object();
        private static ComponentsProcessor m_instance;
        private List<Component> m_requiredComponents;
        private Dictionary<string, long> m_sizeDictionary;

        /// <summary>
        /// Double-checked locking creates one instance on first access. The constructor is public,
        /// so other instances can still be made, and they are not this shared one.
        /// </summary>
        public static ComponentsProcessor Instance
        {
            get
            {
                if (m_instance == null)
                    lock (m_lock)
                        if (m_instance == null)
                            m_instance = new ComponentsProcessor();
                return m_instance;
            }
        }

        /// <summary>
        /// Отображенный на экране список необходимых компонентов.
        /// </summary>
        public List<Component> RequiredComponents
        {
            get { return m_requiredComponents; }
            set { m_requiredComponents = value; }
        }

        /// <summary>
        /// Размеры компонентов, указнных в параметре MbaAdditionalComponentSizes
        /// </summary>
        public Dictionary<string, long> SizeDictionary
        {
            // Parsed once on first access from comma-separated 'id:size' pairs. For
            // 'A:100,B,C:x,D:0' only A=100 is kept, because entries without a colon, unparsable
            // sizes and non-positive sizes are skipped. A repeated id makes Dictionary.Add throw.
            // If the variable is missing, the dictionary stays empty and is never re-read.
            get
            {
                if (m_sizeDictionary == null)
                {
                    m_sizeDictionary = new Dictionary<string, long>();
                    if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaAdditionalComponentSizes"))
                    {
                        string sizesString = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaAdditionalComponentSizes"];
                        foreach (string sizeString in sizesString.Split(','))
                            if (sizeString.Contains(':'))
                            {
                                string own = sizeString.Split(':')[0];
                                long size;
                                if (long.TryParse(sizeString.Split(':')[1], out size))
                                    if (size > 0)
                                        m_sizeDictionary.Add(own, size);
                            }
                    }
                }
                return m_sizeDictionary;
            }
        }

        /// <summary>
        /// Весь набор компонентов, регистрирующийся в установщике
        /// </summary>
        public List<Component> SetupComponents { get; private set; }

        public ComponentsProcessor()
        {
            SetupComponents = new List<Component>();
        }

        /// <summary>
        /// Индесатор на случай, если компоненты понадобится получать по ID
        /// </summary>
        public Component this[string packageId]
        {
            get
            {
                // Matches ignoring case and skips components without an id; returns null when
                // nothing matches.
                return SetupComponents.Where(c => c.ComponentID != null).FirstOrDefault(c => c.ComponentID.Equals(packageId, System.StringComparison.InvariantCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Проверяет, есть ли еже где-то в настройках данный id
        /// </summary>
        public bool ContainsId(string packageId)
        {
            // Unlike the indexer, this comparison is case-sensitive.
            return SetupComponents.Count(c => c.ComponentID.Equals(packageId)) > 0;
        }

        /// <summary>
        /// Вспомогательный метод для вызова из кода WiX'а.
        /// Устанавливает список компонентов для ui. 
        /// </summary>
        public bool SetRequiredComponents(List<Component> _list)
        {
            m_requiredComponents = _list;
            Log.Instance.Debug("ComponentsProcessor.SetRequiredComponents() Setted.");
            return true;
        }

        private List<string> _obligatoryList;

        public List<string> ObligatoryPackages { get { return _obligatoryList; } }

        /// <summary>
        /// Splits on commas without trimming, so 'a, b' stores ' b' and later exact Contains checks
        /// miss 'b'. An empty string yields a single empty entry.
        /// </summary>
        public void InitializeObligatoryPackagesList(string obligatoryPackagesString)
        {
            _obligatoryList = new List<string>();
            _obligatoryList.AddRange(obligatoryPackagesString.Split(','));
        }

        private List<string> _defaultNoInstallList;

        public List<string> DefaultNoInstallList { get { return _defaultNoInstallList; } }

        /// <summary>
        /// Same comma splitting as the obligatory list; ids listed here start unselected when
        /// added.
        /// </summary>
        public void InitializeDefaultNoInstallList(string defaultNoInstallListString)
        {
            _defaultNoInstallList = new List<string>();
            _defaultNoInstallList.AddRange(defaultNoInstallListString.Split(','));
        }

        private List<string> _hiddenList;

        public List<string> HiddenList { get { return _hiddenList; } }

        /// <summary>
        /// Same comma splitting; ids listed here are added with Visibility.Collapsed.
        /// </summary>
        public void InitializeHiddenList(string HiddenListString)
        {
            _hiddenList = new List<string>();
            _hiddenList.AddRange(HiddenListString.Split(','));
        }

        /// <summary>
        /// Переключение состояния установленности необходимого компонента.
        /// </summary>
        public bool SetRequiredComponentsStatus(string _id)
        {
            // Marks the first required component with this id as installed, which runs the logic
            // in Component.InstallState's setter. An unknown id changes nothing, and true is
            // returned regardless.
            Component cmp = m_requiredComponents.ToLookup(x => x.ComponentID)[_id].FirstOrDefault();

            if (cmp != null)
                cmp.InstallState = InstallStateEnum.Installed;

            return true;
        }

        #region Методы управления SetupComponents

        /// <summary>
        /// Добавляет компоненты в перечень устанавливаемых.
        /// </summary>
        public bool Add(string _id, string _name, string _version = "", bool _isInitiallySelected = true, bool _isOptional = true)
        {
            // The default-no-install list overrides whatever selection the caller passed.
            if (DefaultNoInstallList != null && DefaultNoInstallList.Contains(_id))
            {
                _isInitiallySelected = false;
            }
            // The size comes from BadReader's item unless SizeDictionary has a positive override.
            // Because Component's constructor only uses a positive size, a zero here falls back to
            // the same BadReader value.
            var installedSize = BadReader.Instance.BadItems[_id].InstalledSize;
            if(SizeDictionary.ContainsKey(_id))
                installedSize = SizeDictionary[_id];
            // _name is only logged; Component takes its display name from BadReader.
            var component = new Component(_id, _name, _isInitiallySelected, _version, InstallStateEnum.NotInstalled, _isOptional, installedSize);
            component.IsVisible = Visibility.Visible;
            if (HiddenList != null && HiddenList.Contains(_id))
            {
                component.IsVisible = Visibility.Collapsed;
            }
            // Ids are not checked for duplicates, so adding the same id twice stores two entries
            // and the indexer returns the first.
            SetupComponents.Add(component);
            Log.Instance.Information("ComponentsProcessor.Add(): Component added: id = '{0}', name = '{1}', version = '{2}', isInitiallyChecked = '{3}'", _id, _name, _version, _isInitiallySelected);
            return true;
        }

        /// <summary>
        /// Проверяет присутствует ли компонент в списке устанавливаемых.
        /// </summary>

        public bool Contains(string _id)
        {
            return SetupComponents.Any(c => c.ComponentID == _id);
        }

        #endregion

        #region Методы управления RequiredComponents

        /// <summary>
        /// Подсчитывает занимаемый компонентами необходимого ПО объем.
        /// </summary>
        public long CalculateRequiredSize()
        {
            long _retVal = 0;
            // Sums every required component, visible or hidden; an empty list gives 0.
            foreach (Component cmp in this.RequiredComponents)
            {
                    _retVal += cmp.InstallSize;
            }
            return _retVal;
        }

        /// <summary>
        /// Удаляет инсталлируемый компонент из общего перечня необходимого ПО.
        /// </summary>

        public bool RemoveFromRequiredList(string _id)
        {
            // Only the first component with the id is removed. The debug message is logged and
            // true is returned even when none was found.
            Component cmp = m_requiredComponents.ToLookup(x => x.ComponentID)[_id].FirstOrDefault();
            if (cmp != null)
                m_requiredComponents.Remove(cmp);

            Log.Instance.Debug("ComponentsProcessor.RemoveFromRequiredList(): Component {0} removed from required list.", _id);
            return true;
        }

        public bool AddToRequiredList(string _id)
        {
            // The id is looked up exactly in the required list but case-insensitively in the
            // catalogue. The catalogue's own instance is appended only when it is not already
            // listed, so later state changes show in both lists.
            Component cmp = m_requiredComponents.ToLookup(x => x.ComponentID)[_id].FirstOrDefault();
            Component setupComponent = this[_id];
            if (cmp == null && setupComponent != null)
                m_requiredComponents.Add(setupComponent);

            Log.Instance.Debug("ComponentsProcessor.AddToRequiredList(): Component {0} added to required list.", _id);
            return true;
        }
        #endregion 
    }
}
