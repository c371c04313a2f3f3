/*
 * Component-selection page that binds to a ChoiceViewModel built from the shared
 * InstallationViewModel and lets the Space key toggle the selected list entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
	/// <summary>
	/// Interaction logic for UcWndChoice.xaml
	/// </summary>
	public partial class UcWndChoice : UserControl, IBaseUserControl
	{
		public UcWndChoice()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(InstallationViewModel _vm)
		{
			ChoiceViewModel cvm = new ChoiceViewModel(_vm);
			this.DataContext = cvm;
		}

		private void lvComponents_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key.Equals(Key.Space))
			{
				ViewModel.Component cmp = lvComponents.SelectedItem as ViewModel.Component;
				// Space toggles IsChecked only for an optional component; a null selection or a
				// required component is left unchanged.
				if ((cmp != null) && (cmp.IsOptional))
				{
					cmp.IsChecked = !cmp.IsChecked;
				}
			}
		}
	}
}
