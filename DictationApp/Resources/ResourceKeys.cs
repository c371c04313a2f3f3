/*
 * Declares the keys under which shared brushes and styles are looked up from XAML. Each
 * ComponentResourceKey pairs this type with a string id, so a resource defined under the same type
 * and id in a resource dictionary matches it.
 */
using System.Windows;

namespace DictationApp.Resources
{
    public static class ResourceKeys
    {
        /// <summary>
        /// Each string id must match the ResourceId used where the resource is defined.
        /// </summary>
        public static readonly ComponentResourceKey ControlSmokeBrushKey = new ComponentResourceKey(typeof (ResourceKeys),
                                                                                          "ControlSmokeBrushKey");
        public static readonly ComponentResourceKey TutorialBackgroundStyleKey = new ComponentResourceKey(typeof (ResourceKeys),
                                                                                          "TutorialBackgroundStyleKey");
        public static readonly ComponentResourceKey HyperlinkBrushKey = new ComponentResourceKey(typeof (ResourceKeys),
                                                                                          "HyperlinkBrushKey");
        public static readonly ComponentResourceKey HyperlinkGrayStyleKey =
            new ComponentResourceKey(typeof (ResourceKeys),
                                     "HyperlinkGrayStyleKey");
    }
}
