/*
 * Keeps the tray icon and its context menu in step with the controller's lifecycle, and exposes
 * settings-backed values for the menu to bind to. The constructor subscribes to the application's
 * ControllerCreated and ControllerDestroying events. On creation, AttachController shows the
 * normal icon, reloads the "TrayMenu" menu and hooks its open and close events. On destruction,
 * DetachController shows the loading icon and unhooks them. While the menu is open, its window
 * handle sits in ServiceManager's ignore list. Opening the menu also raises change notifications
 * so bindings re-read the properties, which otherwise never notify.
 */
using DictationApp.Helpers;
using Obtano.Service;
using GalaSoft.MvvmLight;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WsClient;

namespace DictationApp
{
    /// <summary>
    /// Provides bindable properties for the NotifyIcon.
    /// </summary>
    sealed class NotifyIconViewModel : ObservableObject
    {
        public NotifyIconViewModel()
        {
            AppHelper.GetApplication().ControllerCreated += (sender, args) => AttachController();
            AppHelper.GetApplication().ControllerDestroying += (sender, args) => DetachController();
        }

        #region Property Change Notification

        public bool IsCommandsVisible { get { return AppHelper.IsCommandsVisible; } }

        /// <summary>
        /// The setting is stored as an int with default 0 and is cast straight to Hotkey on each
        /// read.
        /// </summary>
        public Hotkey HotKey { get { return (Hotkey)Properties.Settings.Default.Hotkey; } }

        /// <summary>
        /// Read live from ServiceManager on every get; it refreshes only when ContextMenu_Opened
        /// raises its notification.
        /// </summary>
        public bool IsAsrStarted { get { return ServiceManager.Instance.IsVisible; } }

        #endregion // Property Change Notification

        private static void ChangeIcon(bool isLoading)
        {
            var taskbarIcon = ((TaskbarIcon)AppHelper.GetApplication().FindResource("NotifyIcon"));
            if (taskbarIcon == null)
            {
                return;
            }

            // When loading, the current ContextMenu is left in place. So DetachController below
            // still finds the same menu it hooked in AttachController.
            var icon = isLoading ? AppHelper.TrayLoadingApplicationIcon : AppHelper.TrayApplicationIcon;

            taskbarIcon.IconSource = icon;
            // TryFindResource and the as-cast both yield null if "TrayMenu" is missing or not a
            // ContextMenu. That leaves ContextMenu null, and AttachController then returns before
            // hooking anything.
            if (!isLoading)
                taskbarIcon.ContextMenu = taskbarIcon.TryFindResource("TrayMenu") as ContextMenu;
        }

        private void AttachController()
        {
            // Runs first because it installs the ContextMenu read below; hooking before it would
            // target the previous or a null menu.
            ChangeIcon(false);

            var notifyIcon = ((TaskbarIcon)AppHelper.GetApplication().FindResource("NotifyIcon"));
            if (notifyIcon == null)
            {
                return;
            }

            var trayMenu = notifyIcon.ContextMenu;
            if (trayMenu == null)
            {
                return;
            }

            trayMenu.Opened += ContextMenu_Opened;
            trayMenu.Closed += ContextMenuOnClosed;
        }

        private void DetachController()
        {
            ChangeIcon(true);

            var notifyIcon = ((TaskbarIcon)AppHelper.GetApplication().FindResource("NotifyIcon"));
            if (notifyIcon == null)
            {
                return;
            }

            var trayMenu = notifyIcon.ContextMenu;
            if (trayMenu == null)
            {
                return;
            }

            trayMenu.Opened -= ContextMenu_Opened;
            trayMenu.Closed -= ContextMenuOnClosed;
        }

        private void ContextMenu_Opened(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            var contextMenu = sender as ContextMenu;

            // A closed-over controller may be gone by the time the menu opens; then nothing is
            // registered or refreshed.
            if (!AppHelper.IsControllerCreated || contextMenu == null)
            {
                return;
            }

            // The menu lives in its own popup window, whose handle can only be obtained once the
            // menu is showing.
            var source = PresentationSource.FromVisual(contextMenu) as HwndSource;
            if (source == null)
            {
                return;
            }

            // Checking first keeps the handle from being added twice when the menu reopens with
            // the same window.
            if (!ServiceManager.Instance.IsHandleInIgnoreList(source.Handle))
            {
                ServiceManager.Instance.AddHandleToIgnoreList(source.Handle);
            }
            // All three properties read shared state with no change tracking, so the menu re-reads
            // them each time it opens.
            RaisePropertyChanged(() => HotKey);
            RaisePropertyChanged(() => IsAsrStarted);
            RaisePropertyChanged(() => IsCommandsVisible);
        }

        private void ContextMenuOnClosed(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            var contextMenu = sender as ContextMenu;
            if (contextMenu == null)
            {
                return;
            }

            if (!AppHelper.IsControllerCreated)
            {
                return;
            }

            var source = (HwndSource)PresentationSource.FromVisual(contextMenu);
            if (source == null)
            {
                return;
            }

            // Undoes the registration made in ContextMenu_Opened so the handle is not ignored
            // after the menu closes.
            if (ServiceManager.Instance.IsHandleInIgnoreList(source.Handle))
            {
                ServiceManager.Instance.RemoveHandleFromIgnoreList(source.Handle);
            }
        }
    }
}
