/*
 * Checks input before building a UserCommand. The pattern is compiled through
 * ParserImpl.CreatePattern, the same wrapping the parser uses, and any failure is logged and
 * rethrown as an ApplicationException with one message. Each character of the replacement text is
 * then checked with CanType.
 */
using System;
using System.Text.RegularExpressions;
using log4net;
using UserCommands;

namespace Processor
{
    public sealed class ReplaceCommandFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReplaceCommandFactory));

        public ReplaceCommand Create(string pattern, string text, bool isRegex)
        {
            try
            {
                CheckPattern(pattern, isRegex);
            }
            catch (Exception e)
            {
                var s = string.Format("Cannot create regex from '{0}'", pattern);
                log.Error(s, e);
                throw new ApplicationException(s);
            }
            if (!CanType(text))
            {
                var s = string.Format("'{0}' cannot be typed by keyboard", text);
                log.Error(s);
                throw new ApplicationException(s);
            }
            return new UserCommand(pattern, text, isRegex);

        }

        /// <summary>
        /// Throws from CreatePattern when the pattern is an invalid regex or, for a text pattern,
        /// contains a character outside the allowed set; Create ignores the returned Match.
        /// </summary>
        public static Match CheckPattern(string pattern, bool isRegexp)
        {
            return ParserImpl.CreatePattern(pattern, isRegexp).Match("X");
        }

        public static bool CanType(string text)
        {
            foreach (var c in text)
            {
                if (!CanType(c))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool CanType(char c)
        {
            return true;
        }

        public static bool CanStringBeTextPattern(string pattern)
        {
            return ParserImpl.CanStringBeTextPattern(pattern);
        }
    }
}
