// Stand-in for Hardcodet.NotifyIcon.Wpf (not served): the tray icon the app declares as a resource,
// handed on to the served H.NotifyIcon.Wpf, which does the work.
using System;
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        // A resource is never loaded into a visual tree: the icon is created once XAML has set it up
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ForceCreate(false);
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            ShowNotification(title, message, (NotificationIcon)symbol);
        }
    }
}
