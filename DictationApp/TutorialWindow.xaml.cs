/*
 * Shows five tutorial pages, taken from the DataTemplate resources "TutorialPage1" to
 * "TutorialPage5". A timer advances them automatically, and back/forward commands or clicks on a
 * list item move them by hand. Every route ends by setting TutorialPageIndex, whose change
 * callback Navigate rebuilds the page host and slides it left or right. The slide direction
 * travels to Navigate through _tutorialNavigationContext, which must be set before the index is
 * assigned and is cleared on each navigation. Manual navigation stops the timer without restarting
 * it; Loaded creates and starts it, and Unloaded or Closed stop and release it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DictationApp.Helpers;

namespace DictationApp
{
    /// <summary>
    /// The tutorial window represents the application's help system.
    /// </summary>
    public partial class TutorialWindow : Window
    {
        #region Dependency Properties

        /// <summary>
        /// Default -1 marks "no page shown yet", so the first real assignment always counts as a
        /// change. The coerce step clamps values into 0 to TutorialPageCount inclusive; for
        /// example, -3 becomes 0 and 9 becomes 5.
        /// </summary>
        public static readonly DependencyProperty TutorialPageIndexProperty =
            DependencyProperty.Register(
                "TutorialPageIndex",
                typeof(int),
                typeof(TutorialWindow),
                new FrameworkPropertyMetadata(
                    -1,
                    (o, args) => ((TutorialWindow)o).Navigate((int)args.OldValue, (int)args.NewValue),
                    (o, baseValue) => Math.Max(0, Math.Min(TutorialPageCount, (int)baseValue))));

        #endregion // Dependency Properties

        #region Constants

        /// <summary>
        /// Used both for wrap-around in the navigation handlers and as the upper clamp of the
        /// index.
        /// </summary>
        private const int TutorialPageCount = 5;

        /// <summary>
        /// Length of one page slide animation.
        /// </summary>
        private static readonly TimeSpan TutorialNavigationDuration = TimeSpan.FromSeconds(0.25);
        /// <summary>
        /// Time each page stays up before the timer moves to the next one.
        /// </summary>
        private static readonly TimeSpan TutorialNavigationDelay = TimeSpan.FromSeconds(10);

        #endregion // Constants

        #region Constructor

        public TutorialWindow()
        {
            InitializeComponent();
            InitializeCommands();

            Loaded += (sender, args) =>
                      {
                          // The null check stops a repeated Loaded from adding a second timer or a
                          // second Tick handler.
                          if (_tutorialTimer == null)
                          {
                              _tutorialTimer = new DispatcherTimer { Interval = TutorialNavigationDelay };
                              _tutorialTimer.Tick += OnTutorialTimerTick;
                              _tutorialTimer.Start();
                          }

                          // On first load this moves the index from -1 to 0, so Navigate shows
                          // page 1 immediately, without a slide.
                          TutorialPageIndex = 0;
                      };
            Unloaded += (sender, args) =>
                        {
                            // Both Unloaded and Closed may fire; the null check lets whichever
                            // comes second do nothing.
                            if (_tutorialTimer != null)
                            {
                                _tutorialTimer.Stop();
                                _tutorialTimer = null;
                            }
                        };
            Closed += (sender, args) =>
                      {
                          if (_tutorialTimer != null)
                          {
                              _tutorialTimer.Stop();
                              _tutorialTimer = null;
                          }
                      };
        }

        #endregion // Constructor

        #region Public Properties

        public int TutorialPageIndex
        {
            get { return (int)GetValue(TutorialPageIndexProperty); }
            set { SetValue(TutorialPageIndexProperty, value); }
        }

        #endregion // Public Properties

        #region Event Handling Overrides

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove requires the left button to be down, so this check guards the call and lets
            // clicks on the window body drag it.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #endregion // Event Handling Overrides

        #region Event Handlers

        private void InitializeCommands()
        {
            CommandBindings.Add(
                new CommandBinding(
                    ApplicationCommands.Close,
                    (sender, args) => Close()));
            CommandBindings.Add(
                new CommandBinding(
                    NavigationCommands.BrowseBack,
                    (sender, args) =>
                    {
                        // Stop the tutorial timer, and remember the navigation direction
                        _tutorialTimer.Stop();
                        // Must be set before assigning TutorialPageIndex, because its change
                        // callback runs inside the setter and reads this field.
                        _tutorialNavigationContext = new TutorialNavigationContext { Direction = TutorialNavigationDirection.Back };

                        // Calculate the new tutorial page index
                        int newTutorialPageIndex = TutorialPageIndex - 1;
                        if (newTutorialPageIndex < 0)
                        {
                            // Wraps backwards: from page 0, -1 becomes 5 + (-1) = 4, the last
                            // page.
                            newTutorialPageIndex = TutorialPageCount + newTutorialPageIndex;
                        }

                        // Update the state
                        TutorialPageIndex = newTutorialPageIndex;
                    }));
            CommandBindings.Add(
                new CommandBinding(
                    NavigationCommands.BrowseForward,
                    (sender, args) =>
                    {
                        // Stop the tutorial timer, and remember the navigation direction
                        _tutorialTimer.Stop();
                        // Set before the index assignment for the same reason as in BrowseBack.
                        _tutorialNavigationContext = new TutorialNavigationContext { Direction = TutorialNavigationDirection.Forward };

                        // Calculate the new tutorial page index
                        int newTutorialPageIndex = TutorialPageIndex + 1;
                        // Wraps forwards: from page 4, 5 becomes 5 - 5 = 0, the first page.
                        if (newTutorialPageIndex >= TutorialPageCount)
                        {
                            newTutorialPageIndex -= TutorialPageCount;
                        }

                        // Update the state
                        TutorialPageIndex = newTutorialPageIndex;
                    }));
        }

        /// <summary>
        /// Null means "no direction", and Navigate then swaps pages instantly instead of sliding.
        /// </summary>
        private TutorialNavigationContext? _tutorialNavigationContext;
        private void Navigate(int oldIndex, int newIndex)
        {
            // The old index is -1 only for the very first page, and that page is never animated.
            // List-item clicks leave the context null, so those pages appear instantly too.
            var direction = oldIndex >= 0 ? _tutorialNavigationContext : null;
            // Consumed here so a stale direction cannot animate a later change that set none.
            _tutorialNavigationContext = null;

            PagesHost.Children.Clear();
            PagesHost.ClearValue(Canvas.LeftProperty);
            // Removing any running animation together with the local Left value lets each
            // navigation start from the default position rather than from a half-finished slide.
            PagesHost.BeginAnimation(Canvas.LeftProperty, null);

            if (direction == null)
            {
                // Template keys are one-based: index 0 looks up "TutorialPage1". If the key is
                // missing, the host stays empty.
                var newTemplate = Resources["TutorialPage" + (newIndex + 1)] as DataTemplate;
                if (newTemplate == null)
                {
                    return;
                }

                // Binding Width to the canvas's ActualWidth makes each page exactly one canvas
                // wide, which matches the slide distance used below.
                var newHost = new ContentPresenter { ContentSource = "", ContentTemplate = newTemplate };
                newHost.SetBinding(
                    FrameworkElement.WidthProperty,
                    new Binding { Source = PagesCanvas, Path = new PropertyPath(FrameworkElement.ActualWidthProperty) });
                PagesHost.Children.Add(newHost);
            }
            else
            {
                var newTemplate = Resources["TutorialPage" + (newIndex + 1)] as DataTemplate;
                if (newTemplate == null)
                {
                    return;
                }

                // Both pages must exist for a slide; if either template is missing, the host is
                // left empty.
                var oldTemplate = Resources["TutorialPage" + (oldIndex + 1)] as DataTemplate;
                if (oldTemplate == null)
                {
                    return;
                }

                var newHost = new ContentPresenter { ContentSource = "", ContentTemplate = newTemplate };
                newHost.SetBinding(
                    FrameworkElement.WidthProperty,
                    new Binding { Source = PagesCanvas, Path = new PropertyPath(FrameworkElement.ActualWidthProperty) });

                var oldHost = new ContentPresenter { ContentSource = "", ContentTemplate = oldTemplate };
                oldHost.SetBinding(
                    FrameworkElement.WidthProperty,
                    new Binding { Source = PagesCanvas, Path = new PropertyPath(FrameworkElement.ActualWidthProperty) });

                // For back, the new page is the first child. With a 400-pixel canvas, Left runs
                // from -400 to 0 over 0.25 s, moving the content rightwards.
                if (direction.Value.Direction == TutorialNavigationDirection.Back)
                {
                    PagesHost.Children.Add(newHost);
                    PagesHost.Children.Add(oldHost);

                    PagesHost.BeginAnimation(
                        Canvas.LeftProperty,
                        new DoubleAnimation(-PagesCanvas.ActualWidth, 0, TutorialNavigationDuration));
                }
                else
                {
                    // For forward, the new page is the second child, and Left runs from 0 to -400
                    // for a 400-pixel canvas, moving the content leftwards.
                    PagesHost.Children.Add(oldHost);
                    PagesHost.Children.Add(newHost);

                    PagesHost.BeginAnimation(
                        Canvas.LeftProperty,
                        new DoubleAnimation(0, -PagesCanvas.ActualWidth, TutorialNavigationDuration));
                }
            }
        }

        /// <summary>
        /// Same step as BrowseForward but leaves the timer running, so the pages loop 0→1→…→4→0
        /// every ten seconds.
        /// </summary>
        private void OnTutorialTimerTick(object sender, EventArgs e)
        {
            // Remember the navigation direction
            _tutorialNavigationContext = new TutorialNavigationContext { Direction = TutorialNavigationDirection.Forward };

            // Calculate the new tutorial page index
            int newTutorialPageIndex = TutorialPageIndex + 1;
            if (newTutorialPageIndex >= TutorialPageCount)
            {
                newTutorialPageIndex -= TutorialPageCount;
            }

            // Update the state
            TutorialPageIndex = newTutorialPageIndex;
        }

        /// <summary>
        /// A click on a list item jumps straight to a page. No direction is set, so the change
        /// shows without a slide.
        /// </summary>
        private void OnTutorialNavigateByIndex(object sender, MouseButtonEventArgs e)
        {
            // Stop the tutorial timer
            _tutorialTimer.Stop();

            // Get the ListBoxItem from the sender
            var item = sender as ListBoxItem;
            if (item == null)
            {
                return;
            }

            // Navigate to the tutorial index specified by the current item
            TutorialPageIndex = (int)item.Content;
        }

        #endregion // Event Handlers

        #region Utility Functionality

        /// <summary>
        /// Null before Loaded and after Unloaded or Closed.
        /// </summary>
        DispatcherTimer _tutorialTimer;

        /// <summary>
        /// Carries the slide direction from a navigation handler to Navigate; wrapped in Nullable
        /// so "no direction" can be expressed.
        /// </summary>
        private struct TutorialNavigationContext
        {
            public TutorialNavigationDirection Direction { get; set; }
        }

        enum TutorialNavigationDirection { Forward, Back }

        #endregion // Utility Functionality
    }
}
