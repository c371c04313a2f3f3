using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VocoProjectResources;

namespace Obtano.Service.Components.Monitor.Controls
{
    /// <summary>
    /// Decorator that draws shadows for the monitor.
    /// </summary>
    internal sealed class MonitorDecorator : Decorator
    {
        #region Fields (3) 

        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register(
                "Background",
                typeof(Brush),
                typeof(MonitorDecorator),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty GlassBrushProperty =
            DependencyProperty.Register(
                "GlassBrush",
                typeof(Brush),
                typeof(MonitorDecorator),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));


        private readonly Brush _patternBrush = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Obtano.Service;component/Assets/LORREVIA-Pattern.png", UriKind.RelativeOrAbsolute))) { Viewport = new Rect(0, 0, 48, 26), ViewportUnits = BrushMappingMode.Absolute, TileMode = TileMode.Tile, Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top, Opacity=0.03 };

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorDecorator"/> class.
        /// </summary>
        public MonitorDecorator()
        {
            _patternBrush.Freeze();
        }

        #endregion Constructors 

        #region Properties (2) 

        /// <summary>
        /// Gets or sets the inner background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the brush to draw outer glass rings.
        /// </summary>
        /// <value>
        /// The brush to draw outer glass rings.
        /// </value>
        public Brush GlassBrush
        {
            get { return (Brush)GetValue(GlassBrushProperty); }
            set { SetValue(GlassBrushProperty, value); }
        }

        #endregion Properties 

        #region Methods (6) 

        // Protected Methods (4) 

        /// <summary>
        /// Called when rendering.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        protected override void OnRender(DrawingContext context)
        {
            // render shadow first

            var innerBounds = new Rect(5, 5, Math.Max(0, RenderSize.Width - 10), Math.Max(0, RenderSize.Height - 10));
            var middleBounds = new Rect(innerBounds.Left + 4, innerBounds.Left + 4, Math.Max(0, innerBounds.Width - 8),
                                        Math.Max(0, innerBounds.Height - 8));

            var bounds = innerBounds;
            DrawShadow(context, bounds, 0.30);
            bounds.Inflate(1, 1);
            DrawShadow(context, bounds, 0.22);
            bounds.Inflate(1, 1);
            DrawShadow(context, bounds, 0.13);
            bounds.Inflate(1, 1);
            DrawShadow(context, bounds, 0.07);
            bounds.Inflate(1, 1);
            DrawShadow(context, bounds, 0.02);

            // draw aliasing ring around the middle bounds
            context.PushClip(new GeometryGroup { Children = new GeometryCollection { new RectangleGeometry(innerBounds), new RectangleGeometry(middleBounds) } });
            context.DrawRectangle(GlassBrush, null, innerBounds);
            context.Pop();

            // draw middle background
            context.DrawRectangle(Background, null, middleBounds);

            if (ResourceHelper.ProductName == ProductNames.Vinote)
            {
                context.DrawRectangle(_patternBrush, null, middleBounds);
            }
        }

        /// <summary>
        /// Measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/>-derived class.
        /// </summary>
        /// <param name="constraint">An upper limit <see cref="T:System.Windows.Size"/> that should not be exceeded.</param>
        /// <returns>
        /// The <see cref="T:System.Windows.Size"/> that represents the desired size of the element.
        /// </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            var additionalSize = new Size(10, 10);
            if (Child != null)
            {
                Child.Measure(constraint);
                additionalSize.Width += Child.DesiredSize.Width;
                additionalSize.Height += Child.DesiredSize.Height;
            }

            return new Size(
                Math.Min(constraint.Width, additionalSize.Width),
                Math.Min(constraint.Height, additionalSize.Height));
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Child != null)
            {
                Child.Arrange(new Rect(5, 5, arrangeSize.Width - 10, arrangeSize.Height - 10));
            }

            return arrangeSize;
        }

        #endregion Methods 

        #region Methods (1) 

        // Private Methods (1) 

        private void DrawShadow(DrawingContext context, Rect innerBounds, double opacity)
        {
            var bounds = innerBounds;
            bounds.Inflate(1, 1);
            context.PushClip(new GeometryGroup { Children = new GeometryCollection { new RectangleGeometry(bounds), new RectangleGeometry(innerBounds) } });
            context.PushOpacity(opacity);
            context.DrawRectangle(Brushes.Black, null, bounds);
            context.Pop();
            context.Pop();
        }

        #endregion Methods 
    }
}
