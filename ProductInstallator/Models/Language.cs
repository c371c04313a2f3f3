/*
 * Describes one selectable language built from an enum value. The constructor looks up the first
 * culture whose English name equals the enum member's name. When one is found, its native name
 * with the first character upper-cased becomes the display name; otherwise Culture and
 * LanguageName stay null.
 */
using System.Globalization;
using System.Linq;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.Models
{
    /// <summary>
    /// Описывает элемент перечня языков.
    /// </summary>
    public class Language
    {
        public string LanguageName { get; private set; }
        public LanguageEnum ID { get; private set; }
        public CultureInfo Culture { get; private set; }

        public Language(LanguageEnum _id)
        {
            ID = _id;
            var allCultures = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                         .ToLookup(x => x.EnglishName);

            if (allCultures != null) Culture = allCultures[_id.ToString()].FirstOrDefault();
            if (Culture != null)
            {
                LanguageName = Culture.NativeName[0].ToString().ToUpper() + Culture.NativeName.Substring(1);
            }
        }
    }
}
