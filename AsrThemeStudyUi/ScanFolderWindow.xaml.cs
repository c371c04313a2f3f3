/*
 * Lets the user pick a folder, searches it for files with the given extensions in a cancellable
 * modal window, and passes the found paths to App.DataManager.AddFiles. TaskActionOverride, called
 * by TaskWindow on load, runs FilteredFileSearcher on a long-running task. Its callbacks collect
 * paths into _files and post the current directory and file count to the UI dispatcher. Closing
 * the window cancels the token, and each callback then returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using AsrThemeStudy;
using AsrThemeStudyUi.Components;
using AsrThemeStudyUi.Documents;
using AsrThemeStudyUi.Services;
using AsrThemeStudyUi.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;
using Application = System.Windows.Application;

namespace AsrThemeStudyUi
{
	public partial class ScanFolderWindow : TaskWindow
	{
		#region Dependency Properties

		public static readonly DependencyProperty CurrentPathProperty = DependencyProperty.Register(
			"CurrentPath", typeof(string), typeof(ScanFolderWindow), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty FileCountProperty = DependencyProperty.Register(
			"FileCount", typeof(int), typeof(ScanFolderWindow), new FrameworkPropertyMetadata(0));
		#endregion

		private readonly string _path;
		private readonly IEnumerable<string> _extensions;
		private readonly ICollection<string> _files = new List<string>();
		private ScanFolderWindow(string path, IEnumerable<string> extensions)
		{
			this.InitializeComponent();
			this._path = path;
			this._extensions = extensions;
		}

		public string CurrentPath
		{
			get
			{
				return (string)this.GetValue(CurrentPathProperty);
			}

			set
			{
				this.SetValue(CurrentPathProperty, value);
			}
		}

		public int FileCount
		{
			get
			{
				return (int)this.GetValue(FileCountProperty);
			}

			set
			{
				this.SetValue(FileCountProperty, value);
			}
		}

		public static void SearchFiles(IEnumerable<string> extensions)
		{
			var dialog = new FolderBrowserDialog { ShowNewFolderButton = false };
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			var window = new ScanFolderWindow(dialog.SelectedPath, extensions);
			window._files.Clear();
			window.ShowDialog();
		}

		protected override async void TaskActionOverride()
		{
			this.CancellationTokenSource = new CancellationTokenSource();

			// Runs on the worker thread, so UI properties are set through the dispatcher.
			Func<string, bool> directoryChanged = s =>
				 {
					 Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.CurrentPath = s; }));
					 return !this.CancellationTokenSource.IsCancellationRequested;
				 };

			Func<string[], bool> filesFound =
				files =>
					{
						foreach (var file in files)
						{
							this._files.Add(file);
						}

						Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.FileCount = this._files.Count; }));
						return !this.CancellationTokenSource.IsCancellationRequested;
					};

			// Returns false only after cancellation was requested, whatever the error.
			Func<Exception, bool> errorHappened = s =>
				{
					return !this.CancellationTokenSource.IsCancellationRequested;
				};

			try
			{
				Func<bool> searchWork = () =>
					{
						var success = false;
						try
						{
							success = new FilteredFileSearcher().SearchFiles(this._path, this._extensions.ToArray(),
								directoryChanged, filesFound, errorHappened);
						}
						catch (Exception ex)
						{
							errorHappened(ex);
						}

						// After a cancelled search this throws, so the catch below skips AddFiles
						// and DialogResult and the partial results are discarded.
						this.CancellationTokenSource.Token.ThrowIfCancellationRequested();
						return success;
					};

				// Passing the token also makes the await throw if cancellation comes before the
				// task starts.
				var success = await Task.Factory.StartNew(searchWork, this.CancellationTokenSource.Token,
											TaskCreationOptions.LongRunning, TaskScheduler.Default);

				App.DataManager.AddFiles(this._files);

				// Reports false when the searcher returned false or threw.
				this.DialogResult = success;
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
				// Marking completion first lets the Closing handler in TaskWindow allow this
				// Close.
				this.IsCompleted = true;
				Close();
			}
		}
	}
}
