/*
 * Backs a wizard page that collects a network shared folder for ClickOnce files and stores it in
 * the engine variable MbaClickOncePath on Next. The constructor subscribes to the installation
 * view model's DoNext and DoBack events, decides from the product name whether to show a
 * score-card warning, and sets Next from the current path. Path changes, whether typed or picked
 * through the browse command, recompute Next. DoNext rechecks the path before saving and
 * unsubscribing, and DoBack only unsubscribes.
 */
using System;
using System.Windows.Input;
using ProductInstallator.Commands;
using ProductInstallator.Helpers;
using ProductInstallator.ViewModel;
using ProductInstallator.WorkFlow;
using RALMEFEN.Utils;

namespace ProductInstallator.ViewModel
{
    class UnpackClickOnceViewModel : BaseUCViewModel
    {
        public string ClickOnceStoragePath
        {
            get
            {
                return clickOnceStoragePath;
            }
            set
            {
                clickOnceStoragePath = value;
                NotifyPropertyChanged("ClickOnceStoragePath");
                CheckNextActivity();
            }
        }

        public bool IsVisibleScoreCardWarning
        {
            get
            {
                return m_isVisibleScoreCardWarning;
            }
            set
            {
                m_isVisibleScoreCardWarning = value;
                NotifyPropertyChanged("IsVisibleScoreCardWarning");
            }
        }

        public UnpackClickOnceViewModel(InstallationViewModel _vm) : base(_vm)
        {
            m_InstallationVM.DoNext += new InstallationViewModel.DoNextDelegate(m_InstallationVM_DoNext);
            m_InstallationVM.DoBack += new InstallationViewModel.DoBackDelegate(m_InstallationVM_DoBack);

            // The product name is lower-cased before the search, so any casing matches. For
            // example, a product named "My Score Cards" yields true.
            IsVisibleScoreCardWarning = BAProcessor.Instance.GetProductName().ToLower().Contains("score cards");
            CheckNextActivity();
        }

        /// <summary>
        /// Both backing fields are static, so the path and the warning flag are shared by all
        /// instances and survive a rebuild of the page.
        /// </summary>
        private static string clickOnceStoragePath;

        private static bool m_isVisibleScoreCardWarning = false;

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
            // Uses the network share picker. An empty or whitespace result, as from a cancelled
            // dialog, leaves the path as it was.
            string folderName = FileDialogManager.GetNetworkSharedFolderPath("");
            if (!string.IsNullOrWhiteSpace(folderName))
            {
                ClickOnceStoragePath = folderName;
            }
        }

        /// <summary>
        /// Rejects whitespace-only paths that CheckNextActivity accepts, so such a path enables
        /// Next but makes DoNext return false without saving.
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
                Log.Instance.Information("ClickOnceStorageViewModel.m_InstallationVM_DoNext(): ClickOnce storage path = {0}", new object[] { ClickOnceStoragePath });

                if (checkPath(ClickOnceStoragePath))
                {
                    BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaClickOncePath"] = ClickOnceStoragePath;
                    NotifyPropertyChanged("ClickOnceStoragePath");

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
            if (!string.IsNullOrEmpty(ClickOnceStoragePath))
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
