using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace ProductInstallator.Helpers
{
    /// <summary>
    /// Ресурсы всех языков лежат в самой сборке (Burn не грузит сателлитные сборки);
    /// в строках подставляются значения вида [ProductName].
    /// </summary>
    public class SingleAssemblyComponentResourceManager : ResourceManager
    {
        private static readonly Dictionary<string, string> replacePairs = new Dictionary<string, string>();
        private readonly Assembly assembly;
        private readonly string baseName;

        public SingleAssemblyComponentResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
        {
            this.baseName = baseName;
            this.assembly = assembly;
        }

        /// <summary>Менеджер ресурсов Properties.Resources: создаётся при первом обращении к любому из них.</summary>
        public static SingleAssemblyComponentResourceManager Instance
        {
            get { return (SingleAssemblyComponentResourceManager)Properties.Resources.ResourceManager; }
        }

        /// <summary>Подставлять value вместо [key].</summary>
        public void setReplacePair(string key, string value)
        {
            replacePairs["[" + key + "]"] = value;
        }

        public override string GetString(string name, CultureInfo culture)
        {
            string text = base.GetString(name, culture);
            if (text != null)
            {
                foreach (KeyValuePair<string, string> pair in replacePairs)
                {
                    text = text.Replace(pair.Key, pair.Value);
                }
            }
            return text;
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            for (CultureInfo c = culture; ; c = c.Parent)
            {
                string name = string.IsNullOrEmpty(c.Name) ? baseName + ".resources" : baseName + "." + c.Name + ".resources";
                Stream stream = assembly.GetManifestResourceStream(name);
                if (stream != null)
                {
                    return new ResourceSet(stream);
                }
                if (!tryParents || string.IsNullOrEmpty(c.Name))
                {
                    return base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
                }
            }
        }
    }
}
