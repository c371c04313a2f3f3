/*
 * Shows the language-choice dialog. The constructor switches the current thread to the OS UI
 * language, fills a LanguageViewModel with English, Russian and Spanish, preselects the one
 * matching the OS, and binds the model as DataContext. The window closes when the model raises
 * RequestClose. The DialogResult attached property lets a binding set the window's DialogResult.
 */
using ProductInstallator.ViewModel;
using ProductInstallator.WorkFlow;
using System;
using System.Resources;
using RALMEFEN.Utils;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace ProductInstallator.Wnds
{
	/// <summary>
	/// Interaction logic for WndLanguage.xaml
	/// </summary>
	public partial class WndLanguage : Window
	{
		/// <summary>
		/// Callback for the attached property: copies the new value into Window.DialogResult, which
		/// in WPF closes a window opened with ShowDialog; a target that is not a Window is ignored.
		/// </summary>
		private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var window = d as Window;
			if (window != null)
				window.DialogResult = e.NewValue as bool?;
		}

		public static void SetDialogResult(Window target, bool? value)
		{
			target.SetValue(DialogResultProperty, value);
		}

		// Using a DependencyProperty as the backing store for DialogResult. This enables animation, styling, binding, etc...
		public static readonly DependencyProperty DialogResultProperty =
			 DependencyProperty.RegisterAttached("DialogResult", typeof(bool?),
			 typeof(WndLanguage), new PropertyMetadata(DialogResultChanged));
		public WndLanguage(string _title)
        {
            Log.Instance.Debug("WndLanguage InstalledUICulture.Name {0}", CultureInfo.InstalledUICulture.Name);
            // Uses only the two-letter language of the installed UI culture, so ru-RU becomes the
            // neutral ru culture; it is set before InitializeComponent and the view model run, so
            // anything reading the current culture there sees this one.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(CultureInfo.InstalledUICulture.TwoLetterISOLanguageName);

            InitializeComponent();
            LanguageViewModel model = new LanguageViewModel(_title);
            model.Languages.Add(new Models.Language(LanguageEnum.English));
            model.Languages.Add(new Models.Language(LanguageEnum.Russian));
            model.Languages.Add(new Models.Language(LanguageEnum.Spanish));

            // The indexes follow the Add order above (English 0, Russian 1, Spanish 2); any other
            // language, such as de, falls back to English.
            switch (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName)
            {
                case "en": model.SelectedLanguageIndx = 0; break;
                case "ru": model.SelectedLanguageIndx = 1; break;
                case "es": model.SelectedLanguageIndx = 2; break;
                default: model.SelectedLanguageIndx = 0; break;

            }

            CultureInfo current = Thread.CurrentThread.CurrentCulture;
            // attach the view-model RequestClose handler
            if (model != null)
            {
                model.RequestClose += model_RequestClose;
            }

            // set the data context on the window.
            this.DataContext = model;

            var converter = new ImageSourceConverter();
            this.Icon = (ImageSource)converter.ConvertFromString(UglyIconPath());
        }
        /// <summary>
        /// Returns the pack URI of the icon embedded in this assembly; the constructor turns it
        /// into an ImageSource through ImageSourceConverter.
        /// </summary>
        private string UglyIconPath()
        {
            string media = "pack://application:,,,/ProductInstallator;component/Resources/ralmefen.ico";
            if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLogoStyle"))
            {
                var style = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLogoStyle"];
            }
            return media;
        }
        private void model_RequestClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
