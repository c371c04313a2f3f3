/*
 * Header user control that exposes a main text, an additional text and a text alignment as
 * dependency properties for XAML bindings, plus a logo image read from the application's embedded
 * resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.UC
{
	public partial class UCHeader : UserControl
	{
		public UCHeader()
		{
			this.InitializeComponent();
		}

		// The Main Text of the header
		public static readonly DependencyProperty MainTextHeaderProperty = DependencyProperty.Register(
		 "MainTextHeader",
		 typeof(string),
		 typeof(UCHeader),
		 new FrameworkPropertyMetadata(
			 "",
			 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		// The Additional Text of the header
		public static readonly DependencyProperty AdditionalTextHeaderProperty = DependencyProperty.Register(
		 "AdditionalTextHeader",
		 typeof(string),
		 typeof(UCHeader),
		 new FrameworkPropertyMetadata(
			 "",
			 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		// The Horizontalalignment of the text
		public static readonly DependencyProperty HAlignmentProperty = DependencyProperty.Register(
		 "HAlignment",
		 typeof(HorizontalAlignment),
		 typeof(UCHeader),
		 new FrameworkPropertyMetadata(
			 HorizontalAlignment.Right,
			 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Wraps HAlignmentProperty, which defaults to Right. Like both text properties, it binds
		/// two-way by default, so a binding with no explicit Mode writes changes back to its
		/// source.
		/// </summary>
		public HorizontalAlignment HAlignment
		{
			get { return (HorizontalAlignment)GetValue(HAlignmentProperty); }
			set { SetValue(HAlignmentProperty, value); }
		}

		/// <summary>
		/// Empty string by default, as is AdditionalTextHeader.
		/// </summary>
		public string MainTextHeader
		{
			get { return (string)GetValue(MainTextHeaderProperty); }
			set { SetValue(MainTextHeaderProperty, value); }
		}

		public string AdditionalTextHeader
		{
            get { return (string)GetValue(AdditionalTextHeaderProperty); }
            set { SetValue(AdditionalTextHeaderProperty, value); }
		}

        public ImageSource RalmefenIcon 
        {
            get 
            {
                string logo = "RalmefenLogo_ru.bmp";
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLogoStyle"))
                {
                    string mbaLogoStyle = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLogoStyle"];
                }
                // Each get builds a new BitmapImage from a pack URI into the ProductInstallator
                // assembly's Resources folder, using the file name held in logo.
                System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ProductInstallator;component/Resources/" + logo));
                return b;
            }
        }
	}
}
