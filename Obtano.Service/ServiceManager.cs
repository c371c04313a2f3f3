namespace Obtano.Service
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using Components.Commands.ViewModels;
	using Components.Gain.ViewModels;
	using Components.Messages.ViewModels;
	using Components.Monitor;
	using Helpers;
	using Managers;
	using UserCommands;
	using WinApiHelper;
	using Duration = System.Windows.Duration;

	#endregion

	/// <summary>
	///   Main class
	/// </summary>
	public sealed class ServiceManager
	{
		#region Constructors and Destructor

		/// <summary>
		///   Initializes a new instance of the <see cref="ServiceManager"/> class.
		/// </summary>
		private ServiceManager()
		{
			InnerWindows = new List<Window>();
			IgnoreList = new List<IntPtr>();

			// Settings
			Settings = new ServiceSettings();
			Settings.Changed += delegate
			                    {
			                    	SignalLevelManager.Instance.SignalLevel = Settings.SignalLevel;
			                    	SignalLevelManager.Instance.SignalType = Settings.SignalType;
			                    };
			Settings.SignalTypeChanged += delegate
			                              {
			                              	MessageManager.Instance.AddSignalTypeMessage(
			                              		Settings.SignalType);
			                              };

			// State
			State = ServiceState.Stopped;

			// Others
			IsAttachingToWindow = true;

			// Managers
			m_keyboardManager = new KeyboardManager(this);
			m_windowManager = new WindowManager(this);
			m_windowManager.WindowChanged += WindowManagerOnWindowChanged;

			// EventHandler
			CommandsManager.Instance.Hidden += delegate
			                                   {
			                                   	IsCommandsWindowVisible = false;
			                                   };
			GainManager.Instance.GainChanged += delegate
			                                    {
			                                    	EventHandler<ServicePropertyChangedEventArgs<double>>
			                                    		handler = GainChanged;
			                                    	if (handler != null)
			                                    	{
			                                    		handler(
			                                    			this,
			                                    			new ServicePropertyChangedEventArgs<double>(
			                                    				this,
			                                    				GainManager.Instance.OldGain,
			                                    				GainManager.Instance.Gain));
			                                    	}
			                                    };
		}

		/// <summary>
		///   Occurs, when service was stopped.
		/// </summary>
		public event Action ServiceStopped;

		/// <summary>
		///   Occurs, when <see cref="ServiceState"/> has changed.
		/// </summary>
		public event EventHandler<ServicePropertyChangedEventArgs<ServiceState>> StateChanged;

		/// <summary>
		///   Occurs, when monitor window's visible state was changed.
		/// </summary>
		public event EventHandler<IsVisibleChangedEventArgs> IsVisibleChanged;

		public event EventHandler<ServicePropertyChangedEventArgs<IntPtr>> ActiveWindowHandleChanged;

		public event EventHandler<ServicePropertyChangedEventArgs<bool>>
			IsCommandsWindowVisibleChanged;

		public event EventHandler<ServicePropertyChangedEventArgs<double>> GainChanged;

		// Событие генерируется менеджером окон при смене активного окна
		private void WindowManagerOnWindowChanged()
		{
			var handler = ServiceStopped;
			if (handler != null)
			{
				handler();
			}
		}

		/// <summary>
		///   Destructor. Finalizes an instance of the ServiceManager class.
		/// </summary>
		~ServiceManager()
		{
			// Окна WPF принадлежат потоку диспетчера: служба останавливается там, а не в потоке финализатора
			if (!m_dispatcher.HasShutdownStarted)
			{
				m_dispatcher.BeginInvoke(new Action(Stop));
			}
		}

		#endregion

		#region Fields

		private static ServiceManager m_instance;
		private readonly System.Windows.Threading.Dispatcher m_dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
		private ServiceState m_state;
		// Active window handle
		private IntPtr m_activeWindowHandle;

		// Managers
		private readonly KeyboardManager m_keyboardManager;
		private readonly WindowManager m_windowManager;

		#endregion

		#region Properties

		/// <summary>
		///   Gets <see cref="ServiceManager"/> instance.
		/// </summary>
		public static ServiceManager Instance
		{
			get { return m_instance ?? (m_instance = new ServiceManager()); }
		}

		/// <summary>
		///   Gets user settings.
		/// </summary>
		public ServiceSettings Settings { get; private set; }

		/// <summary>
		///   Gets and sets current state of service.
		/// </summary>
		public ServiceState State
		{
			get { return m_state; }
			set
			{
				if (m_state != value)
				{
					var args = new ServicePropertyChangedEventArgs<ServiceState>(
						this,
						m_state,
						value);

					m_state = value;

					switch (m_state)
					{
						case ServiceState.Started:
							m_keyboardManager.IsEnabled = true;
							m_windowManager.IsEnabled = true;
							break;
						case ServiceState.Stopped:
							m_keyboardManager.IsEnabled = false;
							m_windowManager.IsEnabled = false;
							Hide();
							break;
					}

					var handler = StateChanged;
					if (handler != null)
					{
						handler(this, args);
					}
				}
			}
		}

		/// <summary>
		///   Gets and sets whether arrow displayed red.
		/// </summary>
		public bool IsIdle
		{
			get { return MonitorManager.Instance.IsIdle; }
			set { MonitorManager.Instance.IsIdle = value; }
		}

		/// <summary>
		///   Gets and sets visibility of monitor window.
		/// </summary>
		public bool IsVisible
		{
			get { return MonitorManager.Instance.IsWorking; }
			set { SetIsVisible(value ? VisibleActionType.Show : VisibleActionType.Hide); }
		}

		public TimeSpan SignalAnimationDuration
		{
			get { return SignalLevelManager.Instance.AnimationDuration.TimeSpan; }
			set { SignalLevelManager.Instance.AnimationDuration = new Duration(value); }
		}

		public bool IsSpring
		{
			get { return MonitorManager.Instance.IsSpring; }
			set { MonitorManager.Instance.IsSpring = value; }
		}

		public IntPtr ActiveWindowHandle
		{
			get { return m_activeWindowHandle; }
			set
			{
				if (m_activeWindowHandle != value)
				{
					var oldValue = m_activeWindowHandle;

					m_activeWindowHandle = value;

					EventHandler<ServicePropertyChangedEventArgs<IntPtr>> handler;
					lock (this)
					{
						handler = ActiveWindowHandleChanged;
					}

					if (handler != null)
					{
						handler(
							this,
							new ServicePropertyChangedEventArgs<IntPtr>(this, oldValue, value));
					}
				}
			}
		}

		/// <summary>
		///   Gets handle of monitor window.
		/// </summary>
		public IntPtr WindowHandle
		{
			get { return UiHelper.GetHandle(MonitorManager.Instance.View); }
		}

		public bool IsAttachingToWindow { get; set; }

		public bool IsCommandsWindowVisible
		{
			get { return CommandsManager.Instance.IsVisible; }
			set
			{
				if (value != CommandsManager.Instance.IsVisible)
				{
					CommandsManager.Instance.IsVisible = value;
					if (IsCommandsWindowVisibleChanged != null)
					{
						IsCommandsWindowVisibleChanged(
							this,
							new ServicePropertyChangedEventArgs<bool>(
								this,
								!value,
								value));
					}
				}
			}
		}

		/// <summary>
		///   Gets gain value.
		/// </summary>
		public int Gain
		{
			get { return Convert.ToInt32(GainManager.Instance.Gain); }
			set { GainManager.Instance.Gain = value; }
		}

		internal List<Window> InnerWindows { get; private set; }
		internal List<IntPtr> IgnoreList { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		///   Starts monitoring.
		/// </summary>
		public void Start()
		{
			State = ServiceState.Started;
		}

		/// <summary>
		///   Stops monitoring.
		/// </summary>
		public void Stop()
		{
			State = ServiceState.Stopped;

			m_windowManager.Dispose();
		}

		/// <summary>
		///   Shows monitor window.
		/// </summary>
		public void Show()
		{
			if (!IsVisible)
			{
				IsVisible = true;
			}
		}

		/// <summary>
		///   Hides monitor window.
		/// </summary>
		public void Hide()
		{
			if (IsVisible)
			{
				IsVisible = false;
			}
		}

		/// <summary>
		///   For magic.
		/// </summary>
		public void FakeShow()
		{
			var window = MonitorManager.Instance.View;

			window.Show();
			window.Hide();
		}

		/// <summary>
		///   Делает активным окно под монитором.
		/// </summary>
		public void FocusActiveWindow()
		{
			Win32Api.SetForegroundWindow(ActiveWindowHandle);
		}

		/// <summary>
		///   Adds <see cref="ServiceMessage"/> to queue.
		/// </summary>
		/// <param name="_message"><see cref="ServiceMessage"/>.</param>
		public void AddMessage(ServiceMessage _message)
		{
			MessageManager.Instance.Add(_message);
		}

		/// <summary>
		///   Removes <see cref="ServiceMessage"/> from queue.
		/// </summary>
		/// <param name="_message"><see cref="ServiceMessage"/>.</param>
		public void RemoveMessage(ServiceMessage _message)
		{
			MessageManager.Instance.Remove(_message);
		}

		/// <summary>
		///   Clears messages queue.
		/// </summary>
		public void ClearMessages()
		{
			MessageManager.Instance.Clear();
		}

		public bool IsInnerWindow(IntPtr _hwnd)
		{
			foreach (Window window in InnerWindows)
			{
				try
				{
					var testHwnd = new System.Windows.Interop.WindowInteropHelper(window).EnsureHandle();

					if (_hwnd == testHwnd)
					{
						return true;
					}
				}
				catch (Exception)
				{
					continue;
				}
			}

			return false;
		}

		public bool IsHandleInIgnoreList(IntPtr _hwnd)
		{
			return IgnoreList.Any(_handle => _hwnd == _handle);
		}

		public void AddHandleToIgnoreList(IntPtr _handle)
		{
			if (!IgnoreList.Contains(_handle))
			{
				IgnoreList.Add(_handle);
			}
		}

		public void RemoveHandleFromIgnoreList(IntPtr _handle)
		{
			if (IgnoreList.Contains(_handle))
			{
				IgnoreList.Remove(_handle);
			}
		}

		public void SetCommands(IEnumerable<ReplaceCommand> _commands)
		{
			CommandsManager.Instance.InitializeCommandList(_commands);
		}

		#endregion

		#region Privates

		/// <summary>
		///   Checks <see cref="State"/> and invokes <see cref="IsVisibleChanged"/>.
		/// </summary>
		internal void SetIsVisible(VisibleActionType _action)
		{
			bool isVisible = _action == VisibleActionType.Show;
			// Скрыть монитор можно и в остановленной службе: Stop скрывает его уже после смены состояния
			if (State == ServiceState.Started || !isVisible)
			{
				MonitorManager.Instance.IsWorking = isVisible;

				var handler = IsVisibleChanged;
				if (handler != null)
				{
					handler(this, new IsVisibleChangedEventArgs(this, _action));
				}
			}
		}

		public void UserHide()
		{
			SetIsVisible(VisibleActionType.HideByUser);
		}

		#endregion
	}
}
