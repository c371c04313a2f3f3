/*
 * Runs an action synchronously on the application's dispatcher, or inline on the caller's thread
 * when none exists.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DictationApp.Helpers
{
    public class DispatcherHelper
    {
        public static void Invoke(Action act)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
                Application.Current.Dispatcher.Invoke(act);
            else
                act();
        }
    }
}
