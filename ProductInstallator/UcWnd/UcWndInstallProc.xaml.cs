/*
 * Install-progress page that binds to an InstallProcessViewModel and runs a looping five-page
 * tutorial slideshow. Every change of TutorialPageIndex goes through the property's changed
 * callback into TutorialNavigate, which rebuilds the page host from the TutorialPageN templates in
 * Resources. The change can come from the back and forward handlers, a list item click or a
 * ten-second timer. Handlers store a direction in _tutorialNavigationContext just before setting
 * the index, and TutorialNavigate reads and clears it: two pages slide when it was set, and one
 * page appears directly when it was not.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
	/// <summary>
	/// Interaction logic for UcWndInstallProc.xaml
	/// </summary>
	public partial class UcWndInstallProc : UserControl, IBaseUserControl
	{
		#region Constants

		private const int TutorialPageCount = 5;

		private static readonly TimeSpan TutorialNavigationDuration = TimeSpan.FromSeconds(0.25);

		private static readonly TimeSpan TutorialNavigationDelay = TimeSpan.FromSeconds(10.0);

		#endregion

		/// <summary>
		/// Coercion clamps to 0 through TutorialPageCount inclusive, so -3 becomes 0 and 9 becomes
		/// 5. The changed callback runs only when the coerced value differs from the old one.
		/// </summary>
		public static readonly DependencyProperty TutorialPageIndexProperty =
			DependencyProperty.Register(
				"TutorialPageIndex",                                                // property name
				typeof(int),                                                        // property type
				typeof(UcWndInstallProc),                                          // property owner
				new FrameworkPropertyMetadata(
					0,                                                              // initial property value
					(DependencyObject owner, DependencyPropertyChangedEventArgs args) => ((UcWndInstallProc)owner).TutorialNavigate((int)args.OldValue, (int)args.NewValue),
					(DependencyObject owner, Object baseValue) => Math.Max(0, Math.Min(TutorialPageCount, (int)baseValue))));

		/// <summary>
		/// Nullable so that null means no slide. The back, forward and tick handlers set it, and
		/// TutorialNavigate clears it on every call.
		/// </summary>
		private TutorialNavigationContext? _tutorialNavigationContext;

		private System.Windows.Threading.DispatcherTimer _tutorialTimer;

		#region Constructors

		public UcWndInstallProc()
		{
			this.InitializeComponent(); // XAML init

			// Init tutorial page navigation timer
			this.Loaded += (object sender, RoutedEventArgs args) => // timer init on component load
			{
				// The null check stops a repeated Loaded from adding a second timer. Unloaded
				// nulls the field, so the next Loaded starts a fresh one.
				if (this._tutorialTimer == null)
				{
					this._tutorialTimer = new System.Windows.Threading.DispatcherTimer();
					this._tutorialTimer.Interval = TutorialNavigationDelay;
					this._tutorialTimer.Tick += this.OnTutorialTimerTick;
					this._tutorialTimer.Start();
				}
			};
			this.Unloaded += (object sender, RoutedEventArgs args) => // timer release on component unload
			{
				if (this._tutorialTimer != null)
				{
					this._tutorialTimer.Stop();
					this._tutorialTimer = null;
				}
			};
		}

		#endregion

		#region Properties

		public InstallProcessViewModel InstallModel
		{
			get;
			private set;
		}

		public int TutorialPageIndex
		{
			get
			{
				return (int)this.GetValue(TutorialPageIndexProperty);
			}
			set
			{
				this.SetValue(TutorialPageIndexProperty, value);
			}
		}

		#endregion

		#region Tutorial Navigation Methods

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// The default index 0 raises no change callback, so the first page is shown here.
			// Passing oldIndex -1 makes TutorialNavigate ignore any context and skip the slide.
			this.TutorialNavigate(
				/*oldIndex*/ -1,
				/*newIndex*/ 0);
		}

		private void TutorialNavigate(
			Int32 oldIndex,
			Int32 newIndex)
		{
			TutorialNavigationContext? curContext = (oldIndex >= 0 ? this._tutorialNavigationContext : null);

			// Cleared before any early return, so a direction set for one change never animates a
			// later one.
			this._tutorialNavigationContext = null;

			this.PagesHost.Children.Clear();
			this.PagesHost.ClearValue(Canvas.LeftProperty);
			// Passing null removes the running slide animation; otherwise the animated Canvas.Left
			// would keep overriding the cleared local value.
			this.PagesHost.BeginAnimation(Canvas.LeftProperty, null);

			if (curContext == null)
			{
				DataTemplate curPageTemplate = this.Resources["TutorialPage" + (newIndex + 1)] as DataTemplate;
				if (curPageTemplate == null) return;

				// The new page is displayed in the center of the canvas
				ContentPresenter curPageHost = new ContentPresenter
				{
					ContentSource = "",
					ContentTemplate = curPageTemplate,
				};
				// Each page's width follows the canvas's actual width, so one page fills the
				// visible area and a second one sits exactly one width away.
				curPageHost.SetBinding(FrameworkElement.WidthProperty, new Binding
				{
					Source = this.PagesCanvas,
					Path = new PropertyPath(FrameworkElement.ActualWidthProperty),
				});

				this.PagesHost.Children.Add(curPageHost);
			}
			else
			{
				DataTemplate curPageTemplate = this.Resources["TutorialPage" + (newIndex + 1)] as DataTemplate;
				// If the new or old template is missing, the host stays empty, since its children
				// were already cleared.
				if (curPageTemplate == null) return;

				DataTemplate oldPageTemplate = this.Resources["TutorialPage" + (oldIndex + 1)] as DataTemplate;
				if (oldPageTemplate == null) return;

				// The new page is displayed on the left or right of the container
				ContentPresenter curPageHost = new ContentPresenter
				{
					ContentSource = "",
					ContentTemplate = curPageTemplate,
				};
				curPageHost.SetBinding(FrameworkElement.WidthProperty, new Binding
				{
					Source = this.PagesCanvas,
					Path = new PropertyPath(FrameworkElement.ActualWidthProperty),
				});

				ContentPresenter oldPageHost = new ContentPresenter
				{
					ContentSource = "",
					ContentTemplate = oldPageTemplate,
				};
				oldPageHost.SetBinding(FrameworkElement.WidthProperty, new Binding
				{
					Source = this.PagesCanvas,
					Path = new PropertyPath(FrameworkElement.ActualWidthProperty),
				});

				// Show animation
				if (curContext.Value.Direction == TutorialNavigationDirection.Back)
				{
					// New page on the left and old page on the right
					this.PagesHost.Children.Add(curPageHost);
					this.PagesHost.Children.Add(oldPageHost);

					// With a 600-pixel canvas, the row starts at -600 showing the old page, then
					// slides right for 0.25 s until the new page fills the canvas.
					this.PagesHost.BeginAnimation(Canvas.LeftProperty, new DoubleAnimation(
						/*from*/ -this.PagesCanvas.ActualWidth, // off-screen
						/*to*/ 0,                               // centered
						TutorialNavigationDuration));
				}
				else // (curContext.Value.Direction == TutorialNavigationDirection.Forward)
				{
					// Old page on the left and new page on the right
					this.PagesHost.Children.Add(oldPageHost);
					this.PagesHost.Children.Add(curPageHost);

					// The row slides from 0 to minus the canvas width, e.g. 0 to -600, moving the
					// old page out to the left and ending on the new page.
					this.PagesHost.BeginAnimation(Canvas.LeftProperty, new DoubleAnimation(
						/*from*/ 0,                             // centered
						/*to*/ -this.PagesCanvas.ActualWidth,   // off-screen
						TutorialNavigationDuration));
				}
			}
		}

		private void OnTutorialNavigateBack(
			Object sender,
			RoutedEventArgs e)
		{
			// Any manual navigation stops auto-advance until the control is unloaded and loaded
			// again, which creates a new timer.
			this._tutorialTimer.Stop();

			this._tutorialNavigationContext = new TutorialNavigationContext
			{
				Direction = TutorialNavigationDirection.Back,
			};

			Int32 newIndex = this.TutorialPageIndex - 1;
			if (newIndex < 0)
			{
				// Wraps around: from index 0, -1 becomes 5 + -1 = 4, the last page.
				newIndex = TutorialPageCount + newIndex;
			}

			this.TutorialPageIndex = newIndex;
		}

		private void OnTutorialNavigateForward(
			Object sender,
			RoutedEventArgs e)
		{
			this._tutorialTimer.Stop();

			this._tutorialNavigationContext = new TutorialNavigationContext
			{
				Direction = TutorialNavigationDirection.Forward,
			};

			Int32 newIndex = this.TutorialPageIndex + 1;
			if (newIndex >= TutorialPageCount)
			{
				// From index 4, 5 becomes 0, the first page.
				newIndex -= TutorialPageCount;
			}

			this.TutorialPageIndex = newIndex;
		}

		private void OnTutorialNavigateByIndex(Object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this._tutorialTimer.Stop();

			ListBoxItem item = sender as ListBoxItem;
			if (item == null) return;

			// No navigation context is set, so a picked page appears without sliding. The cast
			// expects each item's Content to be a boxed Int32 page index.
			this.TutorialPageIndex = (Int32)item.Content;
		}

		/// <summary>
		/// Same wraparound as the forward handler, but the timer keeps running, so pages advance
		/// every ten seconds in a loop.
		/// </summary>
		private void OnTutorialTimerTick(Object sender, EventArgs e)
		{
			this._tutorialNavigationContext = new TutorialNavigationContext
			{
				Direction = TutorialNavigationDirection.Forward,
			};

			Int32 newIndex = this.TutorialPageIndex + 1;
			if (newIndex >= TutorialPageCount)
			{
				newIndex -= TutorialPageCount;
			}

			this.TutorialPageIndex = newIndex;
		}

		#endregion

        #region Methods

		public void SetDataContext(InstallationViewModel _vm)
		{
			this.InstallModel = new InstallProcessViewModel(_vm);
			this.DataContext = this.InstallModel; 
		}

		#endregion

		#region Nested Types

		private struct TutorialNavigationContext
		{
			public TutorialNavigationDirection Direction
			{
				get;
				set;
			}
		}

		private enum TutorialNavigationDirection
		{
			Forward,
			Back
		}

		#endregion
	}
}
