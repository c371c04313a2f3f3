/*
 * Three static commands that create, destroy or restart the application's controller, enabled
 * according to whether AppHelper reports a controller exists.
 */
namespace DictationApp
{
    using DictationApp.Helpers;
    using GalaSoft.MvvmLight.CommandWpf;
    using System.Windows.Input;

    public static class ControllerCommands
    {
        /// <summary>
        /// The method groups bind to the App instance when this class is first used, so that
        /// instance must already exist.
        /// </summary>
        public static readonly ICommand OpenControllerCommand = new RelayCommand(AppHelper.GetApplication().CreateController, () => !AppHelper.IsControllerCreated);
        public static readonly ICommand CloseControllerCommand = new RelayCommand(AppHelper.GetApplication().DestroyController, () => AppHelper.IsControllerCreated);
        public static readonly ICommand RestartAppCommand = new RelayCommand(AppHelper.GetApplication().RestartApp, () => AppHelper.IsControllerCreated);
    }
}
