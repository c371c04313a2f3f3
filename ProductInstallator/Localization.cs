using System.Globalization;
using System.Threading;
using ProductInstallator.Helpers;
using ProductInstallator.WorkFlow;

namespace ProductInstallator
{
    /// <summary>
    /// Язык мастера: выбранный (MbaLang), записанный в реестр при прошлой установке или первый из доступных.
    /// </summary>
    public sealed class Localization
    {
        public static readonly Localization Instance = new Localization();

        private Localization()
        {
        }

        public void SetCulture()
        {
            var engine = BAProcessor.Instance.Bootstrapper.Engine;
            string lang = engine.StringVariables.Contains("MbaLang") ? engine.StringVariables["MbaLang"] : RegistryWork.GetRegistryParameter(Properties.Settings.Default.LangParamName, null);
            if (string.IsNullOrEmpty(lang))
            {
                lang = Properties.Settings.Default.Languages.Split(',')[0];
            }
            var culture = new CultureInfo(lang);
            Thread.CurrentThread.CurrentUICulture = culture;
            Properties.Resources.Culture = culture;
        }

        /// <summary>Язык мастера, например "ru".</summary>
        public string GetCulture()
        {
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
