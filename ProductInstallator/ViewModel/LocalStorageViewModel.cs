/*
 * Lets the user type or browse for a storage folder, prefilled from the engine's MbaStoragePath,
 * and on Next hands it to BAProcessor.SetStoragePath. The constructor hooks DoNext and DoBack, and
 * a handler that succeeds removes both subscriptions. Next is enabled for any non-empty path, but
 * DoNext also rejects paths made only of whitespace.
 */
using System;
using ProductInstallator.Commands;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;
using System.Windows.Input;
using System.Windows.Forms;


namespace ProductInstallator.ViewModel
{
    class LocalStorageViewModel : BaseUCViewModel
    {
        #region static properties
        /// <summary>
        /// Static, so the path is shared across page instances, but the constructor always
        /// overwrites it from MbaStoragePath.
        /// </summary>
        private static string storagePath;
        #endregion

        #region Commands
        private DelegateCommand m_browseFolderCommand;
        #endregion

        #region properties
        public String StoragePath
        {
            get
            {
                return storagePath;
            }
            set
            {
                storagePath = value;
                NotifyPropertyChanged("StoragePath");
                CheckNextActivity();

            }
        }
        #endregion

        #region ctors
        public LocalStorageViewModel(InstallationViewModel _vm)
            : base(_vm)
        {
            m_InstallationVM.DoNext += m_InstallationVM_DoNext;
            m_InstallationVM.DoBack += m_InstallationVM_DoBack;

            StoragePath = BAProcessor.Instance.Bootstrapper.Engine.FormatString(BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaStoragePath"]);
            CheckNextActivity();

        }
        #endregion ctors

        #region Public properties

        /// <summary>
        /// The command is created on first access and reused, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand BrowseFolderCommand
        {
            get
            {
                if (this.m_browseFolderCommand == null)
                {
                    this.m_browseFolderCommand = new DelegateCommand(this.BrowseFolder);
                }
                return this.m_browseFolderCommand;
            }

        }
        #endregion

        #region Private methods
        /// <summary>
        /// Opens the dialog at the current path. Cancel leaves StoragePath unchanged; OK assigns
        /// the chosen folder through the setter, which re-checks Next.
        /// </summary>
        private void BrowseFolder()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.SelectedPath = StoragePath;

                if (folderBrowserDialog.ShowDialog().Equals(DialogResult.OK) == true)
                {
                    StoragePath = folderBrowserDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Accepts any path with at least one non-whitespace character. Whether the folder exists
        /// is not checked.
        /// </summary>
        private bool checkPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) == false)
            {                               
                return true;
            }
            return false;
        }

        //called, when user presses Next button. 
        //return true, if there are no errors

        private bool m_InstallationVM_DoNext()
        {
            try
            {
                Log.Instance.Information("LocalStorageViewModel.m_InstallationVM_DoNext(): Remote storage path = {0}",
                    StoragePath);

                // Example: "   " passes CheckNextActivity, so Next is enabled, but it fails here.
                // The method then returns false and the handlers stay attached, just as after an
                // exception.
                if (checkPath(StoragePath) == true)
                {
                    BAProcessor.Instance.SetStoragePath(StoragePath);

                    Unsubscribe();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
            return false;
        }

        private void Unsubscribe()
        {
            m_InstallationVM.DoNext -= m_InstallationVM_DoNext;
            m_InstallationVM.DoBack -= m_InstallationVM_DoBack;
        }

        private void m_InstallationVM_DoBack()
        {
            Unsubscribe();
        }

        private void CheckNextActivity()
        {
            if (string.IsNullOrEmpty(StoragePath) == false)
            {
                  m_InstallationVM.IsNextEnabled = true;
            }
            else
                m_InstallationVM.IsNextEnabled = false;
        }
        #endregion


    }
} 
