/*
 * Static commands for the app's menu actions: toggle the speech engine, toggle the commands
 * window, exit, open settings at a tab, start the learning app, and open links or the tutorial.
 * Most are enabled only while a controller exists. The settings commands are also disabled while a
 * settings window is open, and the learning-app command while that app's named mutex exists. When
 * a settings window closes after saving, a copy of the model's settings replaces the App's
 * settings.
 */
using DictationApp.Helpers;
using DictationApp.Options.Views;
using Obtano.Service;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using Processor;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using VocoProjectResources;

namespace DictationApp
{
    /// <summary>
    /// Provides
    /// а) commands directly associated with each action.
    /// б) methods for changing related properties of view-model.
    /// </summary>
    public static class DictationCommands
    {
        public static readonly RelayCommand ToggleAsrModeCommand = new RelayCommand(
            () => ToggleAsrMode(),
            () => AppHelper.IsControllerCreated);

        public static readonly RelayCommand ToggleCommandsVisibleCommand = new RelayCommand(
            () => ToggleCommandsVisible(),
            () => AppHelper.IsControllerCreated);

        public static readonly RelayCommand ExitCommand = new RelayCommand(
            () => Application.Current.Shutdown());

        #region Message Commands

        public static readonly RelayCommand ShowAboutWindowCommand = new RelayCommand(
            () => ShowSettingsWindow(3), // 3 is index of the About Tab.
            () => AppHelper.IsControllerCreated && !IsSettingWindowOpen);

        public static readonly RelayCommand ShowSettingsWindowCommand = new RelayCommand(
            () => ShowSettingsWindow(0),
            () => AppHelper.IsControllerCreated && !IsSettingWindowOpen);

        public static readonly RelayCommand StartLearningAppCommand = new RelayCommand(
            AppHelper.GetApplication().StartLearningApp,
            () => AppHelper.IsControllerCreated && !IsLearningAppExecuted);

        #endregion

        public static readonly RelayCommand ShowGeneralSettingsWindowCommand;
        public static readonly RelayCommand OpenOfficialWebSiteCommand = new RelayCommand(OpenOfficialWebSite);
        public static readonly RelayCommand OpenTutorialCommand = new RelayCommand(OpenTutorial);
        public static readonly RelayCommand GetSystemInfoCommand;
        public static readonly RelayCommand<string> GoToUrlCommand = new RelayCommand<string>(GoToUrl);

        private static ILog _logger = LogManager.GetLogger(typeof(DictationCommands));

        public static void OpenOfficialWebSite()
        {
            try
            {
                // Any launch error is swallowed, so a failed start gives no feedback and writes no
                // log.
                Process.Start("http://www.vendor-site.example/");
            }
            catch { }
        }

        public static void OpenTutorial()
        {
            var window = new TutorialWindow();
            window.Show();
        }

        public static void GoToUrl(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch { }
        }

        /// <summary>
        /// Gets whether there is an application's Setting Window.
        /// </summary>
        private static bool IsSettingWindowOpen =>
            Application.Current.Windows.OfType<SettingsWindow>().FirstOrDefault() != null;

        /// <summary>
        /// Another instance is detected by opening its named mutex with only Synchronize rights;
        /// the handle is disposed at once, so this check never keeps the mutex alive.
        /// </summary>
        private static bool IsLearningAppExecuted
        {
            get
            {
                bool executed = Mutex.TryOpenExisting(VocoProjectResources.Resources.LearningAppInternalName, System.Security.AccessControl.MutexRights.Synchronize, out Mutex mutex);
                mutex?.Dispose();
                return executed;
            }
        }

        private static void ToggleAsrMode()
        {
            // After the engine state changes, focus goes back to the active window so dictation
            // keeps its target.
            AppHelper.GetController().ChangeEngineState();
            ServiceManager.Instance.FocusActiveWindow();
        }

        private static void ToggleCommandsVisible()
        {
            // Visibility is read before the refresh and then inverted. The list is refreshed on
            // every toggle, so showing the window displays the controller's current commands.
            var visibility = ServiceManager.Instance.IsCommandsWindowVisible;

            RefreshCommands();
            ServiceManager.Instance.IsCommandsWindowVisible = !visibility;
        }

        public static void RefreshCommands()
        {
            // The controller's replace commands become the list the service manager shows.
            ServiceManager.Instance.SetCommands(
                AppHelper.GetController().GetReplaceCommands());


        }

        private static void ShowSettingsWindow(int pageIndex = 0)
        {
            var settings = AppHelper.GetApplication().DictAppSettings;

            // Every call creates a new modeless window bound to the shared SoundSettingsModel;
            // IsSettingWindowOpen in CanExecute keeps a second one from opening.
            var settingsWindow = new SettingsWindow(SoundSettingsModel.Instance)
            {
                SelectedPageIndex = pageIndex
            };

            settingsWindow.Closed += (sender, args) =>
            {
                // The App's settings are only replaced when the window reports a save.
                if (settingsWindow.IsSaved)
                {
                    // Save an updated version of settings for the rollback capability
                    App app = AppHelper.GetApplication();
                    if (app != null)
                        app.DictAppSettings = SoundSettingsModel.Instance.Settings.DeepCopy();
                }
            };

            settingsWindow.Show();
        }
    }
}
