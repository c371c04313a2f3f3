/*
 * Hosts the installer's user interface inside the bootstrapper engine. Run refuses non-64-bit
 * systems, attaches a resolver that loads dependent assemblies from embedded resources, and keeps
 * the current dispatcher before any UI work starts. InternalRun copies name=value command-line
 * arguments into engine variables. It then either runs an unattended install (detect, plan, wait
 * for apply, quit with its status) or shows the wizard windows in order: language choice,
 * uninstall confirmation, downgrade/parallel notice and the main window. Both branches block in
 * Dispatcher.Run until a shutdown is requested, then quit the engine.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ProductInstallator.Helpers;
using ProductInstallator.ViewModel;
using ProductInstallator.Wnds;
using ProductInstallator.WorkFlow;
using RALMEFEN.Utils;
using Application = System.Windows.Application;

[assembly: BootstrapperApplication(typeof(ProductInstallator.CustomBA))]

namespace ProductInstallator
{
    public class CustomBA : BootstrapperApplication
    {
        public static Dispatcher BootstrapperDispatcher { get; private set; }

        [STAThread]
        protected override void Run()
        {

            try
            {

                // The bitness check runs before the resolver is attached, so on a 32-bit system
                // the engine quits with exit code 0 after the message box.
                if (Environment.Is64BitOperatingSystem == false)
                {
                    MessageBox.Show("Установка возможна только на 64-х разрядной операционной системе", "Установка", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Engine.Quit(0);
                    return;
                }

                // Attached before InternalRun so that any assembly the runtime cannot find while
                // compiling or running it is looked up among the embedded resources.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;

                
                this.Engine.Log(LogLevel.Verbose, "Launching custom TestBA UX");
                BootstrapperDispatcher = Dispatcher.CurrentDispatcher;

                InternalRun();
            }
            catch (Exception _ex)
            {
                this.Engine.Log(LogLevel.Error,
                                String.Format("Exception occured - {0}\r\n{1}", _ex, _ex.StackTrace));
                MessageBox.Show(_ex.Message, "Error");
                throw;
            }
        }

        /// <summary>
        /// Because this method is neither inlined nor optimized, its body and the types it
        /// references are compiled only when Run calls it, which is after the assembly resolver is
        /// attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void InternalRun()
        {
            try
            {
                Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Command cmd = Command;
                foreach (string s in cmd.GetCommandLineArgs())
                {
                    // Splits on the first '=' only, so 'X=1=2' sets engine variable X to '1=2'.
                    // Arguments without '=' are ignored.
                    string[] q = s.Split(new[] { '=' }, 2);
                    if (q.Length > 1)
                        this.Engine.StringVariables[q[0]] = q[1];
                }

                // Any display mode other than Full takes the unattended path, which shows none of
                // the wizard windows.
                if (!Command.Display.Equals(Display.Full))
                {
                    BAProcessor.Instance.SetBA(this, BootstrapperDispatcher);
                    Logger.InitializeLog4NetLogging(new BAProcessorWrapper());

                    int applyStatus = 0;
                    // The handler keeps Apply's status for the exit code and ends the dispatcher
                    // loop started below, which is what lets Dispatcher.Run return.
                    ApplyComplete +=
                        (sender, e) =>
                        {
                            applyStatus = e.Status;
                            BootstrapperDispatcher.InvokeShutdown();
                        };

                    // Страницы создаются в потоке приложения до Detect, как в мастере (InstallationViewModel)
                    ControlsProcessor.Action installAction = ControlsProcessor.Instance.InstallAction;
                    // Detection is requested before planning with the command-line action.
                    // Dispatcher.Run then blocks until ApplyComplete shuts the loop down, and the
                    // captured status becomes the exit code.
                    this.Engine.Detect();
                    // start the install process.
                    Engine.Plan(Command.Action);
                    //initiate the UX thread
                    Dispatcher.Run();
                    // код выхода тихой установки - результат Apply: ошибка или отмена не выдаются за успех
                    Engine.Quit(applyStatus);
                }
                else
                {
                    BAProcessor.Instance.SetBA(this, BootstrapperDispatcher);
                    Logger.InitializeLog4NetLogging(new BAProcessorWrapper());


                    // Registers a replacement pair of 'ProductName' and the bundle name with the
                    // resource manager before any window is created.
                    SingleAssemblyComponentResourceManager
                        .Instance.setReplacePair
                        ("ProductName", this.Engine.StringVariables["WixBundleName"]);

                    Log.Instance.Debug("WixBundleElevated - {0}", this.Engine.StringVariables["WixBundleElevated"]);
                    Log.Instance.Debug("InternalRun() {0}", Environment.OSVersion.VersionString);
                    // True means no language is stored yet, so the language window is shown. Any
                    // result other than OK ends the install with exit code 0 before the culture or
                    // the main window is set up.
                    if (RegistryWork.CheckLanguageChoice() == true)
                    {
                        string prodName = this.Engine.StringVariables["WixBundleName"];
                        var languageWindow = new WndLanguage(prodName);
                        languageWindow.ShowDialog();
                        if (((ProductInstallator.ViewModel.LanguageViewModel)languageWindow.DataContext).Result !=
                            DialogResult.OK)
                        {
                            BootstrapperDispatcher.InvokeShutdown();
                            Engine.Quit(0);
                            return;
                        }
                    }

                    Localization.Instance.SetCulture();

                    InstallationViewModel someViewModel = new InstallationViewModel(BootstrapperDispatcher, this);

                    bool isRemove = false;

                    // For an existing installation the action is switched to Remove before asking.
                    // Yes marks the run as a removal and No quits with 0. Closing the dialog
                    // without a result leaves the action at Remove and continues to the main
                    // window.
                    if (ControlsProcessor.Instance.IsInstalled)
                    {
                        ControlsProcessor.Instance.InstallAction = ControlsProcessor.Action.Remove;
                        var uninstallConfirmWindow = new WndUninstallConfirm(); uninstallConfirmWindow.ShowDialog();
                        if (uninstallConfirmWindow.DialogResult != null)
                        {
                            if (uninstallConfirmWindow.DialogResult.Value)
                            {
                                isRemove = true;
                            }
                            else
                            {
                                Engine.Quit(0);
                                return;
                            }
                        }
                    }

                    // Downgrade and parallel installs only get an informational window, after
                    // which the engine quits with 0 whatever the window returns.
                    if (ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Downgrade ||
                        ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Parallel)
                    {
                        var changeWindow = new WndAlreadyInstalled(ControlsProcessor.Instance.InstallAction);
                        changeWindow.ShowDialog(); Engine.Quit(0);
                        return;
                    }

                    WndInstallation someWnd = new WndInstallation(someViewModel);
                    // Closing the main window ends the dispatcher loop below so that
                    // Engine.Quit(0) runs; this branch always reports exit code 0.
                    someWnd.Closed += (sender, e) =>
                    {
                        BootstrapperDispatcher.InvokeShutdown();
                    };

                    if (isRemove)
                    {
                        // Queued with BeginInvoke, so for a removal the view model is advanced to
                        // the next page only when the dispatcher processes its queue, after the
                        // window has been shown.
                        BAProcessor.Instance.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                        {
                            someViewModel.UpdateInterface(ControlsProcessor.Instance.GetNext());
                        }));
                    }
                    someWnd.Show();
                    //initiate the UX thread
                    Dispatcher.Run();
                    Engine.Quit(0);
                }
            }
            catch (Exception ex_)
            {
                Log.Instance.Exception(ex_).Error("Exception occured");
                throw;
            }
        }

        /// <summary>
        /// Called for assemblies the runtime could not resolve. It takes the simple name of the
        /// request, so 'Foo, Culture=neutral' looks for the manifest resource
        /// 'ProductInstallator.Externals.Foo.dll' and loads the assembly from its bytes. When no
        /// such resource exists it returns null and normal resolution failure follows.
        /// </summary>
        private Assembly CurrentDomainOnAssemblyResolve(object _sender, ResolveEventArgs _args)
        {
            const string resourceTemplateName = "ProductInstallator.Externals.{0}.dll";

            string assemblyFullName = new AssemblyName(_args.Name).Name;
            Assembly assembly = null;


            string resourceName = String.Format(resourceTemplateName, assemblyFullName);

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream != null)
                {
                    byte[] assemblyData = new byte[stream.Length];

                    stream.Read(assemblyData, 0, assemblyData.Length);
                    assembly = Assembly.Load(assemblyData);
                }
            }
            return assembly;
        }
    }
}
