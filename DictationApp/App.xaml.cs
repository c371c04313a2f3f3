/*
 * Starts and stops the WPF dictation client. OnStartup upgrades and saves settings, assigns a user
 * id, reads the persisted DictAppSettings and sends any pending bug report. Unless remote server
 * mode is on, it then starts a local server on a port from a range; otherwise it takes the port
 * from the client config. CreateController then builds the client controller on that port and
 * wires its events to tray balloons and ServiceManager. The dictAppSettings field is the shared
 * working copy: ReadDictAppSettings fills it, the event handlers and the DictAppSettings property
 * change it, and StoreDictAppSettings writes it back, also on exit. StartLearningApp launches an
 * external theme-study program and polls once a second until it finishes, then restarts the app.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DictationApp.Helpers;
using DictationApp.Properties;
using DictationUtils;
using log4net.Config;
using Hardcodet.Wpf.TaskbarNotification;
using DictationApp.Converters;
using Obtano.Service;
using MikeRecorder;
using VocoProjectResources;
using WsClient;
using WsServer;
using ServiceManager = Obtano.Service.ServiceManager;
using AsrServer.Protection;
using System.Windows.Documents;

namespace DictationApp
{
	using log4net;
	using System.CodeDom.Compiler;

	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App
	{
		public event EventHandler ControllerCreated;
		public event EventHandler ControllerDestroying;
		private readonly AppInstanceChecker appInstanceChecker =
			new AppInstanceChecker(VocoProjectResources.Resources.InternalProductName);
		/// <summary>
		/// Moved from 0 to 1 by Interlocked.CompareExchange in the HaspDisconnected handler, so the
		/// license error box, archive and shutdown happen at most once per process even if the
		/// event fires repeatedly.
		/// </summary>
		private static volatile int lastHaspMessageIsShown = 0;
		private static readonly ILog logger = LogManager.GetLogger(typeof(App));
		private TaskbarIcon notifyIcon;

		/// <summary>
		/// Null until CreateController runs and again after DestroyController; the DictAppSettings
		/// setter checks for null before pushing config into it.
		/// </summary>
		internal ClientController controller;

		private ClientSettings clientConfig;

		/// <summary>
		/// Working copy of the user settings; the DictAppSettings property hands out deep copies,
		/// so callers must assign back through its setter for a change to take effect and be saved.
		/// </summary>
		private DictAppSettings dictAppSettings;
		private DictationApp.Helpers.ServiceManagerGainHelper _serviceManagerGainHelper;
		/// <summary>
		/// Stays -1 until OnStartup takes the local server's chosen port or the configured remote
		/// port; CreateController passes it to the controller factory.
		/// </summary>
		private int port = -1;
		/// <summary>
		/// Polls for the learning app's result; StartLearningApp stops any previous timer and
		/// replaces it on each call.
		/// </summary>
		private DispatcherTimer dispatcherTimer;

		#region SetDllDirectory
		/// <summary>
		/// Ставит дополнительный путь для поиска DLL порожденного процесса. http://support.microsoft.com/kb/935755
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		[DllImport("Kernel32.dll", EntryPoint = "SetDllDirectory")]
		public static extern bool SetDllDirectory(string path);
		#endregion

		/// <summary>
		/// Configures log4net from the application configuration once per process, before OnStartup
		/// writes any log entries.
		/// </summary>
		static App()
		{
			log4net.Config.XmlConfigurator.Configure();

			var p = new ToolTip();
			p.IsOpen = true; // force tooltip WPF (450 ms delay) initialization before splash screen
			p.IsOpen = false;

		}
		
		/// <summary>
		/// Order matters: SendBugReport reads dictAppSettings, so ReadDictAppSettings runs first;
		/// port and notifyIcon must both be set before CreateController, whose balloons use the
		/// tray icon.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			Utils.TraySettings();

			// Copies SystemRoot into windir for this process, and processes it starts inherit that
			// environment.
			Environment.SetEnvironmentVariable("windir", Environment.GetEnvironmentVariable("SystemRoot"));

			try
			{
				// When UpgradeRequired is set, Upgrade copies values from a previous version's
				// settings; clearing and saving the flag keeps this to a single run.
				if (DictationApp.Properties.Settings.Default.UpgradeRequired)
				{
					DictationApp.Properties.Settings.Default.Upgrade();
					DictationApp.Properties.Settings.Default.UpgradeRequired = false;
					DictationApp.Properties.Settings.Default.Save();
				}
				SaveSettingsInFile();
			}
			catch (Exception ex)
			{
				logger.Error("Unexpected exception during Settings.Default.Upgrade(): ", ex);
			}
			// Any failure while setting the user id, reading version and hardware info or creating
			// the bug reporter ends the process at once instead of continuing startup.
			try
			{

				SetUserId();
				AppUserData.ReadLogVersionAndHardwareInfo();
				BugReporter.CreateInstance(false, VocoProjectResources.Resources.InternalProductName, ResourcesForVersions.Title);
			}
			catch (Exception stuffex)
			{
				logger.Fatal("Unexpected exception during start: ", stuffex);
				Process.GetCurrentProcess().Kill();
			}
			// Routes the bug reporter's closing request through OnExit, so settings are stored and
			// the controller stopped there too.
			BugReporter.Instance.ClosingApplication += () => OnExit(null);

			appInstanceChecker.CheckAnotherInstance(ResourcesForVersions.Title);
			clientConfig = ClientSettings.GetConfig();
			logger.Debug(@"Config is read");
			ReadDictAppSettings();
			logger.DebugFormat(@"Settings: {0}", DictAppSettings);
			// SendBugReport may change AutoReportMode, so it must run after ReadDictAppSettings
			// has filled dictAppSettings.
			SendBugReport();
			StoreInputDeviceConfig();

			_serviceManagerGainHelper = new ServiceManagerGainHelper();
			
			base.OnStartup(e);
			
			logger.Debug(@"base.OnStartup");

			notifyIcon = (TaskbarIcon) FindResource(@"NotifyIcon");
			notifyIcon.DataContext = new NotifyIconViewModel();

			// Срочно послать наверх проблему с схемой защиты :)
			Protect.Instance.HaspDisconnected += () =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					if (Interlocked.CompareExchange(ref lastHaspMessageIsShown, 1, 0) == 0)
					{
						logger.Fatal(@"Protection failed - 4");
						var archiveName = @"Информация о системе.zip";
						MessageBoxHelper.Show("Не удалось проверить лицензию. Скорее всего повреждены файлы приложения. Обратитесь в техническую поддержку: support@vendor.example. Логи приложения можно взять на рабочем столе, файл: " + archiveName, ResourcesForVersions.Title, MessageBoxButton.OK, MessageBoxImage.Error);
						AboutDataHelper.Instance.SaveSystemInfo(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + archiveName);
						Current.Shutdown();
					}
				});
			};

			// In local mode the license info is refreshed and may end startup early. A server is
			// then started on a port from the configured range, and that port is written to the
			// desktop id config. In remote mode the port comes from ClientSettings.
			if (!HardcodedSettings.Instance.RemoteServerMode)
			{
				AboutDataHelper.ResetUpdatesInfo();
				AppUserData.instance.License = AboutDataHelper.LicenseInfo;
				logger.Info(AppUserData.instance.License);
				AboutDataHelper.Instance.TryNotify();
				if (AboutDataHelper.Instance.NeedsShutdown)
				{
					// Returning here skips CreateController, so controller stays null.
					Application.Current.Shutdown();
					return;
				}
				logger.Debug(@"Server is starting...");

				var serverStarter = DictationServerStarter.CreateInstance(dictAppSettings.SendingMode,
					HardcodedSettings.Instance.PortRangeFrom, HardcodedSettings.Instance.PortRangeUntil);
				port = serverStarter.SelectedPort;

				// Надо для сервисного клиента
				var desktopIdHelper = new FenvoTix.DesktopIdHelper(HardcodedSettings.Instance.SettingsFolder);
				// A failure to record the port is only logged; the server keeps running on the
				// selected port.
				try
				{
					var config = desktopIdHelper.Read();
					config.Port = port;
					desktopIdHelper.Write(config);
				}
				catch (Exception)
				{
					logger.Debug(@"Can't write server port to config");
				}
			}
			else
			{
				BugReporter.CreateInstance(false, VocoProjectResources.Resources.InternalProductName, ResourcesForVersions.Title);
				logger.Info(@"RemoteServerMode enabled");
				port = clientConfig.Port;
			}

			UserThemePath = DictationServerStarter.TryFindUserTheme(HardcodedSettings.Instance.UserThemesFolder);

			CreateController();

			SoundSettingsModel.Init(dictAppSettings);
			AppHelper.GetController().IsStopByWindowChange = Settings.Default.IsStopByWindowChange;

			SetDllDirectory(AssemblyDirectory);
		}

		/// <summary>
		/// Assigns every AsrServer setting its own current value, which marks each one as set
		/// before Save, so all values are written, not only ones changed this session.
		/// </summary>
		internal static void SaveSettingsInFile()
		{
			foreach (SettingsProperty sp in AsrServer.Properties.Settings.Default.Properties)
			{
				AsrServer.Properties.Settings.Default[sp.Name] =
					AsrServer.Properties.Settings.Default[sp.Name];
			}
			AsrServer.Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Arguments are the user id, the auto-report flag and a quoted new build folder. For
		/// example, user id u, AutoReportMode true and folder F give: u True "F". The folder is
		/// created while the arguments are formatted, before the exe's existence is checked.
		/// </summary>
		public void StartLearningApp()
		{
			var learningAppFile = AppDomain.CurrentDomain.BaseDirectory + @"\AsrThemeStudyUi.exe";

			logger.DebugFormat(@"Learning app's path = '{0}'", learningAppFile);
			var learningAppArguments = string.Format("{0} {1} \"{2}\"", 
                                                        AppUserData.instance.UserId,                                                          
                                                        DictAppSettings.AutoReportMode, GetUserThemePath());
			logger.DebugFormat(@"Learning app's args = '{0}'", learningAppArguments);
			if (!File.Exists(learningAppFile))
			{
				string errorText = string.Format(VocoProjectResources.Resources.NoLearningAppExe, ResourcesForVersions.LearningAppTitle);
				logger.Error(errorText);
				notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.ErrorTitle, errorText,
					BalloonIcon.Error);
				return;
			}
			var learningProcess = Process.Start(learningAppFile, learningAppArguments);
			logger.DebugFormat(@"Learning app's process = '{0}'", learningProcess);
			if (dispatcherTimer != null)
				dispatcherTimer.Stop();

			dispatcherTimer = new DispatcherTimer();
			dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
			dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
			dispatcherTimer.Start();
		}

		/// <summary>
		/// When the learning app's notify file appears in the build folder, the timer stops and the
		/// user is told. Every other folder in the themes folder, except the word and theme caches,
		/// is then deleted recursively, and the app restarts.
		/// </summary>
		private void dispatcherTimer_Tick(object sender, EventArgs e)
		{
			if (File.Exists(buildingUserThemePath + "\\" + HardcodedSettings.NOTIFY_FILE_NAME))
			{
				dispatcherTimer.Stop();
				MessageBox.Show(VocoProjectResources.Resources.NewThemeIsBuilt, ResourcesForVersions.Title, MessageBoxButton.OK,
						MessageBoxImage.Asterisk);
				string[] dirs = Directory.GetDirectories(HardcodedSettings.Instance.UserThemesFolder);
				foreach (string dir in dirs)
				{
                    if (!Utils.PathEquality(dir, buildingUserThemePath) &&
                         !Utils.PathEquality(dir, HardcodedSettings.Instance.UserWordsCache) &&
                            !Utils.PathEquality(dir, HardcodedSettings.Instance.UserThemesCache))
						Directory.Delete(dir, true);
				}
				RestartApp();
			
			}
		}

		private string buildingUserThemePath=string.Empty;
		private string GetUserThemePath()
		{
			// The folder name is DateTime.Now.ToFileTime(), a count of 100-ns intervals since 1601
			// UTC, so a later build gets a larger number.
			buildingUserThemePath = HardcodedSettings.Instance.UserThemesFolder + "\\" + DateTime.Now.ToFileTime().ToString();
			Directory.CreateDirectory(buildingUserThemePath);
			return buildingUserThemePath;
		}

		/// <summary>
		/// Reuses the persisted id; an empty one is replaced with a new GUID that is saved to
		/// settings. On any error the id becomes "unknown" plus a GUID, which is not saved and so
		/// differs on each run.
		/// </summary>
		private void SetUserId()
		{
			try
			{
				AppUserData.instance.UserId = DictationApp.Properties.Settings.Default.UserId;
				if (String.IsNullOrEmpty(AppUserData.instance.UserId))
				{
					AppUserData.instance.UserId = Guid.NewGuid().ToString(); // Generate unique id for new user
					DictationApp.Properties.Settings.Default.UserId = AppUserData.instance.UserId;
					DictationApp.Properties.Settings.Default.Save();
				}
			}
			catch (Exception e)
			{
				AppUserData.instance.UserId = "unknown" + Guid.NewGuid() + "";
				logger.Error("AppUserData init", e);
			}
		}

		private void StoreInputDeviceConfig()
		{
			// Send available microphones to userdata
			var waveIn = WaveInEnumerator.Instance;
			AppUserData.instance.InputDevices = waveIn.GetDevicesNames();
			foreach (var name in AppUserData.instance.InputDevices)
				logger.InfoFormat("Found Input device: '{0}'", name);
		}

		/// <summary>
		/// Acts only when a stored report is found. Process may update autoReportMode through ref;
		/// that value is kept if no message came back or the message type is LPU or Client,
		/// otherwise the old setting stands. Settings are stored in both cases.
		/// </summary>
		private void SendBugReport()
		{
			var reporter = new ReportSender(BugReporter.Instance.path,
				DictationUtils.HardcodedSettings.Instance.BugReporterUrl);
			if (reporter.IsReportedFound)
			{
				bool autoReportMode = dictAppSettings.AutoReportMode;
				if (!reporter.Process(ref autoReportMode))
					BugReporter.reportToUser(VocoProjectResources.Resources.CannotSendBugreport);

				if (!reporter.MsgReceived || reporter.MsgType == ReportMsgType.LPU || reporter.MsgType == ReportMsgType.Client)
					dictAppSettings.AutoReportMode = autoReportMode;

				StoreDictAppSettings();
			}
		}

		/// <summary>
		/// A missing ConnectedDevices list becomes empty so later Clear calls and enumeration don't
		/// meet null. If LastVersion doesn't parse, TryParse leaves lastAppVersion null, which
		/// never equals the running version, so VersionChanged runs.
		/// </summary>
		private void ReadDictAppSettings()
		{
			dictAppSettings = new DictAppSettings();
			dictAppSettings.AutoReportMode = Settings.Default.AutoReportMode;
			dictAppSettings.SendingMode = Settings.Default.SendingMode; // enum
			dictAppSettings.SelectedDevice =
				Settings.Default.SelectedDevice; // system-wide unique id of selected device
			dictAppSettings.ConnectedDevices =
				Settings.Default.ConnectedDevices ?? new List<Guid>(); // list of noise-tuned mikes
			dictAppSettings.IsTrackMikeChanges = Settings.Default.IsTrackMikeChanges;
			dictAppSettings.Gain = Settings.Default.Gain;
			Version lastAppVersion = new Version();
			Version.TryParse(Settings.Default.LastVersion, out lastAppVersion);
			if (!AppUserData.instance.AppVersion.Equals(lastAppVersion))
			{
				VersionChanged();
			}
		}

		/// <summary>
		/// Clears tuned microphones and resets the selected device to Guid.Empty; the new version
		/// is only recorded when StoreDictAppSettings next writes LastVersion.
		/// </summary>
		private void VersionChanged()
		{
			dictAppSettings.ConnectedDevices.Clear();
			dictAppSettings.SelectedDevice = System.Guid.Empty;
		}
		private void StoreDictAppSettings()
		{
			Settings.Default.AutoReportMode = dictAppSettings.AutoReportMode;
			Settings.Default.SendingMode = dictAppSettings.SendingMode;
			Settings.Default.SelectedDevice = dictAppSettings.SelectedDevice;
			Settings.Default.Gain = dictAppSettings.Gain;
			Settings.Default.ConnectedDevices = DictAppSettings.ConnectedDevices;
			Settings.Default.IsTrackMikeChanges = DictAppSettings.IsTrackMikeChanges;
			Settings.Default.LastVersion = AppUserData.instance.AppVersion.ToString();
			Settings.Default.Save();
		}

		public string UserThemePath
		{
			get;
			set;
		}

		public static string AssemblyDirectory
		{
			get
			{
				string codeBase = Assembly.GetExecutingAssembly().CodeBase;
				UriBuilder uri = new UriBuilder(codeBase);
				string path = Uri.UnescapeDataString(uri.Path);
				return Path.GetDirectoryName(path);
			}
		}

		/// <summary>
		/// Chooses the debug or normal controller from HardcodedSettings and starts ServiceManager.
		/// It applies the theme color only if the resource string parses as a ThemeColor,
		/// subscribes the handlers, then starts the controller with the device name and gain from
		/// dictAppSettings and the saved hotkey.
		/// </summary>
		public void CreateController()
		{
			var controllerFactory = new ClientControllerFactory();
			
			if (!HardcodedSettings.Instance.IsControllerInDebugMode)
				controller = controllerFactory.Create(port, DictationApp.Properties.Settings.Default.UsePunctuator);
			else
				controller = controllerFactory.CreateDebug(port, DictationApp.Properties.Settings.Default.UsePunctuator);

			ServiceManager.Instance.FakeShow();
			ServiceManager.Instance.Start();
			ThemeColor colorSwitch;
			if (Enum.TryParse(ResourcesForVersions.ThemeColor, out colorSwitch))
				ThemeProperties.Instance.ThemeColor = colorSwitch;

			controller.MikeError += controller_MikeError;
			controller.ServerNotification += controller_ServerNotification;
			controller.MikeLevelChanged += controller_MikeLevelChanged;
			ClientConfig clientConfig = new ClientConfig();
			clientConfig.deviceName = WaveInEnumerator.Instance.GetNameByGuid(dictAppSettings.SelectedDevice);
			clientConfig.gain = dictAppSettings.Gain;
			controller.Start(clientConfig, (Hotkey) DictationApp.Properties.Settings.Default.Hotkey);

			// A None hotkey after Start means registration failed if the saved hotkey was not
			// None, and no hotkey was configured if it was None.
			if (controller.Hotkey == Hotkey.None)
			{
				if (DictationApp.Properties.Settings.Default.Hotkey != (int) controller.Hotkey)
				{
					notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.AttentionTitle, VocoProjectResources.Resources.CannotAssignHotkey, BalloonIcon.Error);
				}
				else
				{
					notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.AttentionTitle, VocoProjectResources.Resources.NoHotkey, BalloonIcon.Info);
				}
			}
			else
			{
				notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.NotificationTitle, string.Format(VocoProjectResources.Resources.HotKeyRegistered, HotKeyToStringConverter.GetHotkeyText(controller.Hotkey)), BalloonIcon.Info);
			}
			// These two subscriptions are the ones DestroyController removes; ControllerCreated
			// listeners run last, when the controller has already started.
			controller.ConnectionState += controller_ConnectionState;
			controller.GainChanged += controller_GainChanged;

			if(ControllerCreated != null)
			{
				ControllerCreated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The double gain is truncated by the cast, so 7.9 becomes 7, and is saved immediately.
		/// </summary>
		void controller_GainChanged(object sender, ServicePropertyChangedEventArgs<double> e)
		{
			//update gain
			dictAppSettings.Gain = (int)e.NewValue;
			Settings.Default.Gain = (int)e.NewValue;
			Settings.Default.Save();
		}

		/// <summary>
		/// Remembers the last state, so a drop back to Idle warns only if the server had been
		/// Connected or Ready.
		/// </summary>
		private AsrServerConnectionState _prevState = AsrServerConnectionState.Idle;

		/// <summary>
		/// Idle hides ServiceManager and Connecting only clears IsIdle; any other state sets IsIdle
		/// to true and shows it.
		/// </summary>
		private void controller_ConnectionState(object sender, AsrServerConnectionState e)
		{
			switch (e)
			{
				case AsrServerConnectionState.Idle:
					ServiceManager.Instance.IsIdle = false;
					ServiceManager.Instance.Hide();
					if (_prevState == AsrServerConnectionState.Connected || _prevState == AsrServerConnectionState.Ready)
						notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.AttentionTitle, VocoProjectResources.Resources.CannotConnectToServer,
							BalloonIcon.Info);
					break;
				case AsrServerConnectionState.Connecting:
					ServiceManager.Instance.IsIdle = false;
					break;
				default:
					ServiceManager.Instance.IsIdle = true;
					ServiceManager.Instance.Show();
					break;
			}
			_prevState = e;
		}

		private void controller_ServerNotification(object sender, string text)
		{
			notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.AttentionTitle, String.Format(VocoProjectResources.Resources.ServerIsDisconnected, text), BalloonIcon.Info);
		}

		// Оценка сервером громкости речи: предупреждение на мониторе и регулятор усиления
		private void controller_MikeLevelChanged(object sender, WsCommands.MessageMikeLevel.MikeLevel e)
		{
			// QuietSpeech maps to Low, LoudSpeech to High, and any other level to Normal.
			ServiceManager.Instance.Settings.SignalType = e == WsCommands.MessageMikeLevel.MikeLevel.QuietSpeech ? SignalType.Low
				: e == WsCommands.MessageMikeLevel.MikeLevel.LoudSpeech ? SignalType.High : SignalType.Normal;
		}

		private void controller_MikeError(object sender, MikeErrorType e)
		{
			OnMikeError(e);
		}

		/// <summary>
		/// NoError is ignored and NoDevice has its own balloon; every other error type is reported
		/// as a disconnected microphone.
		/// </summary>
		private void OnMikeError(MikeErrorType errorType)
		{
			if (errorType == MikeErrorType.NoError)
				return;
			if (errorType == MikeErrorType.NoDevice)
			{
				notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.NoMikeTitle, VocoProjectResources.Resources.NoMikeMessage, BalloonIcon.Error);
				return;
			}

			notifyIcon.ShowBalloonTip(VocoProjectResources.Resources.MikeDisconnectedTitle,
				VocoProjectResources.Resources.MikeDisconnectedMessage, BalloonIcon.Error);
		}

		/// <summary>
		/// Called by WPF and also directly with null by KillCurrentProcess, RestartApp and the bug
		/// reporter. Settings are stored first, and the local server is removed only when remote
		/// mode is off. Sound settings, controller and tray icon are released after that.
		/// </summary>
		protected override void OnExit(ExitEventArgs e)
		{
			StoreDictAppSettings();
			logger.Info(@"Application stops...");
			if (!HardcodedSettings.Instance.RemoteServerMode)
				DictationServerStarter.DeleteInstance(null);
			SoundSettingsModel.Instance.Dispose();
			DestroyController();
			if (null != notifyIcon)
				notifyIcon.Dispose();

			appInstanceChecker.Close();
			logger.Info(@"Application stopped.");
			base.OnExit(e);
		}

		public void KillCurrentProcess()
		{
			OnExit(null);
			Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Starts a new copy of the executable after cleanup and before this process is killed.
		/// </summary>
		public void RestartApp()
		{
			OnExit(null);
			Process.Start(System.Windows.Application.ResourceAssembly.Location);
			Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// ControllerDestroying fires while the controller is still running, so listeners can still
		/// use it. The controller is then stopped along with ServiceManager, unsubscribed from two
		/// events and cleared. A second call only logs.
		/// </summary>
		public void DestroyController()
		{
			logger.Info(@"DestroyController...");
			if (null != controller)
			{
				if (ControllerDestroying != null)
				{
					ControllerDestroying(this, EventArgs.Empty);
				}
				controller.Stop();
				ServiceManager.Instance.Stop();
				controller.ConnectionState -= controller_ConnectionState;
				controller.GainChanged -= controller_GainChanged;
				controller = null;
			}
			logger.Info(@"DestroyController done");
		}

		/// <summary>
		/// The getter returns a deep copy, so edits to it leave the working settings alone. The
		/// setter replaces and persists them, does a read-modify-write of a running controller's
		/// Config for device name and gain, and updates the server's sending mode.
		/// </summary>
		internal DictAppSettings DictAppSettings
		{
			get
			{
				return dictAppSettings.DeepCopy();
			}
			set
			{
				dictAppSettings = value;
				StoreDictAppSettings();
				if (null != controller)
				{
					var config = controller.Config;
					config.deviceName =
						WaveInEnumerator.Instance.GetNameByGuid(dictAppSettings.SelectedDevice);
					config.gain = dictAppSettings.Gain;
					controller.Config = config;
				}
				DictationServerStarter.SendingMode = dictAppSettings.SendingMode;
			}
		}

	}
}
