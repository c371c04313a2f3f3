/*
 * Lazily creates one monitor controller that owns the monitor window and acts as its data context,
 * exposing three boolean flags to the view as dependency properties. Switching IsWorking turns the
 * message manager on or off and starts or stops the window's animation. Construction resets the
 * service's inner-window list to the monitor and commands windows. The hide command sends a
 * user-initiated hide back through the service.
 */
using System.Windows.Markup;

namespace Obtano.Service.Components.Monitor
{
	#region Using Directives

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Messages.ViewModels;
	using Annotations;
	using Commands.ViewModels;
	using Obtano.Service.Commands;

	#endregion

	/// <summary>
	///   Controller for monitor view.
	/// </summary>
	internal sealed class MonitorManager : DependencyObject
	{
		#region Fields

		// Models
		private static MonitorManager _instance;

		public static readonly DependencyProperty IsSpringProperty =
			DependencyProperty.Register(
				"IsSpring",
				typeof (bool),
				typeof (MonitorManager),
				new PropertyMetadata(false)
				);

		public readonly static DependencyProperty IsIdleProperty =
			DependencyProperty.Register(
				"IsIdle",
				typeof (bool),
				typeof (MonitorManager),
				new PropertyMetadata(
					false
					)
				);

		public readonly static DependencyProperty IsWorkingProperty = DependencyProperty.Register(
			"IsWorking",
			typeof (bool),
			typeof (MonitorManager),
			new PropertyMetadata(
				false,
				(o, args) =>
					{
						// The change callback is static, so the owning instance is recovered from
						// the sender before its view is touched.
						var manager = o as MonitorManager;
						if (manager == null)
						{
							return;
						}

						var isWorking = (bool) args.NewValue;

						MessageManager.Instance.IsEnabled = isWorking;

						manager.View.DisplayAnimation(isWorking);
					}
				)
			);

		#endregion

		#region Constructors

		public MonitorManager()
		{
			View = new MonitorWindow {DataContext = this};

			InitializeCommands();

			// Clearing first keeps the list at exactly these two windows even if this constructor
			// runs again; the service matches window handles against this list.
			ServiceManager.Instance.InnerWindows.Clear();
			ServiceManager.Instance.InnerWindows.Add(View);
			ServiceManager.Instance.InnerWindows.Add(CommandsManager.Instance.CommandsWindow);
		}

		#endregion

		#region Properties

		[UsedImplicitly]
		public bool IsSpring
		{
			get { return (bool) GetValue(IsSpringProperty); }
			set { SetValue(IsSpringProperty, value); }
		}

		[UsedImplicitly]
		public bool IsIdle
		{
			get { return (bool) GetValue(IsIdleProperty); }
			set { SetValue(IsIdleProperty, value); }
		}

		public bool IsWorking
		{
			get { return (bool) GetValue(IsWorkingProperty); }
			set { SetValue(IsWorkingProperty, value); }
		}

		public static MonitorManager Instance
		{
			get { return _instance ?? (_instance = new MonitorManager()); }
		}

		public MonitorWindow View { get; private set; }

		public Panel MessageContainer
		{
			get { return View.MessageContainer; }
		}

		public ICommand HideCommand { get; private set; }

		#endregion

		#region Method

		// инициализируем команды
		private void InitializeCommands()
		{
			// HideByUser, unlike a plain Hide, lets IsVisibleChanged listeners tell that the user
			// dismissed the monitor.
			HideCommand = new RelayCommand(
				param =>
					{
						ServiceManager.Instance.SetIsVisible(VisibleActionType.HideByUser);
					}
				);
		}

		#endregion
	}
}
