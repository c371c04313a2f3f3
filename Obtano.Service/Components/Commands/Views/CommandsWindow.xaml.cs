/*
 * Places the commands window at the right edge of the desktop work area, centred vertically, and
 * makes it inactive once its native window exists.
 */
namespace Obtano.Service.Components.Commands.Views
{
	#region Using Directives

	using System;
	using System.Windows;
	using Helpers;

	#endregion

	/// <summary>
	/// Interaction logic for CommandsWindow.xaml
	/// </summary>
	internal partial class CommandsWindow
	{
		public CommandsWindow()
		{
			InitializeComponent();

			Loaded += delegate(object sender, RoutedEventArgs args)
			          	{
			          		// For example, a work area with top 0 and height 1040 and a window 400
			          		// high gives Top = 0 + 640/2 = 320.
			          		Top = SystemParameters.WorkArea.Top +
			          		      (SystemParameters.WorkArea.Height - RenderSize.Height)/2;
			          		Left = SystemParameters.WorkArea.Right - RenderSize.Width;
			          	};
			SourceInitialized += delegate(object sender, EventArgs args)
			                     	{
			                     		UiHelper.MakeWindowInactive(this);
			                     	};
		}
	}
}
