/*
 * Backs a wizard page that collects a storage folder path, typed or picked through a shared-folder
 * dialog, and passes it to BAProcessor.SetStoragePath when the user moves on. The constructor
 * hooks the installation view model's DoNext and DoBack events and sets the Next button from the
 * current path, and each path change recomputes it. DoNext checks that the path is not blank
 * before storing it and unhooking, while DoBack only unhooks. No engine variable is read at
 * start-up, so the initial value comes only from the static field.
 */
using System;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;
using ProductInstallator.WorkFlow;
using System.Windows.Input;
using ProductInstallator.Commands;
using ProductInstallator.Helpers;

namespace ProductInstallator.ViewModel
{
    class RemoteStorageViewModel : BaseUCViewModel
    {
        public string StoragePath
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
        
        public RemoteStorageViewModel(InstallationViewModel _vm) : base(_vm)
        {
            m_InstallationVM.DoNext += new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack += new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);
            // The static path may already hold a value from an earlier instance, so Next can start
            // enabled.
            CheckNextActivity();                
        }

        private static string storagePath;

        /// <summary>
        /// Created lazily on the first read of BrowseFolderCommand and reused afterwards.
        /// </summary>
        private DelegateCommand m_browseFolderCommand;
        public ICommand BrowseFolderCommand
        {
            get
            {
                if (m_browseFolderCommand == null)
                {
                    m_browseFolderCommand = new DelegateCommand(BrowseFolder);
                }
                return m_browseFolderCommand;
            }
        }

        private void BrowseFolder()
        {
            string folderName = FileDialogManager.GetSharedFolderPath("");
            // A cancelled dialog or a blank result leaves the current path unchanged.
            if (!string.IsNullOrWhiteSpace(folderName))
            {
                StoragePath = folderName;
            }
        }

        /// <summary>
        /// Stricter than CheckNextActivity: a path of only spaces enables Next but fails here, so
        /// DoNext returns false without saving or unhooking.
        /// </summary>
        private bool checkPath(string path)
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                return true;
            }
            return false;
        }

        private bool m_InstallationVM_DoNext()
        {
            try
            {
                Log.Instance.Information("RemoteStorageViewModel.m_InstallationVM_DoNext(): Remote storage path = {0}", new object[] { StoragePath });

                if (checkPath(StoragePath))
                {
                    BAProcessor.Instance.SetStoragePath(StoragePath);

                    Unsubscribe();
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Instance.Exception(ex).Error("Exception occured");
            }
            return false;
        }

        private void Unsubscribe()
        {
            m_InstallationVM.DoNext -= new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack -= new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);
        }

        private void m_InstallationVM_DoBack()
        {
            Unsubscribe();
        }

        private void CheckNextActivity()
        {
            if (!string.IsNullOrEmpty(StoragePath))
            {
                m_InstallationVM.IsNextEnabled = true;
            }
            else
            {
                m_InstallationVM.IsNextEnabled = false;
            }
        }
    }
}
