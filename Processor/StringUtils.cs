/*
 * Upper-cases the first character of a string, so "hello" becomes "Hello"; null or empty input is
 * returned unchanged.
 */
using System.Linq;

namespace Processor
{
    internal sealed class StringUtils
    {
        private StringUtils()
        {
        }

        public static string MakeCapital(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return text.First().ToString().ToUpper() + text.Substring(1);
        }
    }
}
