using System.Windows;
using System.Windows.Controls;

namespace ProductInstallator.UC
{
	/// <summary>
	/// Подписанное поле ввода.
	/// </summary>
	public partial class UCTextEnter : UserControl
	{
		public UCTextEnter()
		{
			this.InitializeComponent();
		}

		public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
			"Label", typeof(string), typeof(UCTextEnter), new FrameworkPropertyMetadata(""));

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
			"Text", typeof(string), typeof(UCTextEnter),
			new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
	}
}
