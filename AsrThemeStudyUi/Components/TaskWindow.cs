/*
 * Base for modal windows that run a task: once loaded it calls TaskActionOverride. While
 * IsCompleted is false, it turns each close request, including CancelCommand, into a stop request.
 * A live TaskThread on an abortable window is aborted and marked completed, so a second close goes
 * through. Otherwise an existing CancellationTokenSource is cancelled and closing is vetoed,
 * leaving the subclass to set IsCompleted and call Close itself. When neither applies, the window
 * closes at once.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AsrThemeStudyUi.ViewModels;
using AppContext = AsrThemeStudyUi.ViewModels.AppContext;
using GalaSoft.MvvmLight.CommandWpf;

namespace AsrThemeStudyUi.Components
{
	public abstract class TaskWindow : Window
	{
		public static readonly DependencyProperty CanAbortedProperty = DependencyProperty.Register(
			"CanAborted", typeof(bool), typeof(TaskWindow), new PropertyMetadata(false));

		protected TaskWindow()
		{
			Owner = Application.Current.MainWindow;
			this.InitializeCommands();

			this.Loaded += delegate(object sender, RoutedEventArgs args)
				{
					this.TaskActionOverride();
				};

			this.Closing += delegate(object sender, CancelEventArgs args)
				{
					if (!this.IsCompleted)
					{
						if (this.CanAborted && this.TaskThread != null && this.TaskThread.IsAlive)
						{
							this.TaskThread.Abort();

							this.IsCompleted = true;
							args.Cancel = true;
						}
						else if (this.CancellationTokenSource != null)
						{
							if (!this.CancellationTokenSource.IsCancellationRequested)
							{
								this.CancellationTokenSource.Cancel();
							}

							args.Cancel = true;
						}
					}
				};
		}

		public bool CanAborted
		{
			get
			{
				return (bool)this.GetValue(CanAbortedProperty);
			}

			set
			{
				this.SetValue(CanAbortedProperty, value);
			}
		}

		public ICommand CancelCommand { get; private set; }

		private void InitializeCommands()
		{
			CancelCommand = new RelayCommand(this.Close);
		}

		protected abstract void TaskActionOverride();

		protected AppContext AppContext
		{
			get
			{
				return App.AppContext;
			}
		}

		protected CancellationTokenSource CancellationTokenSource { get; set; }
		/// <summary>
		/// Must be set true before a subclass calls Close itself, or the Closing handler may veto
		/// it.
		/// </summary>
		protected bool IsCompleted { get; set; }
		protected Thread TaskThread { get; set; }
	}
}
