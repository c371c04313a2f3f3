/*
 * Keeps the replace commands with one compiled regex per pattern, finds command phrases in text,
 * and saves edits to customized_commands.xml in the settings folder. The constructor compiles the
 * given commands, then Load merges the saved file and writes it back. Process matches every
 * pattern against the text, orders the hits by position and splits the text into plain and command
 * entries. The add, remove, change and update calls keep allCommands and regexpList in step, and
 * save the list without its read-only commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DictationUtils;
using log4net;
using UserCommands;
using VocoProjectResources;
using WsCommands;

namespace Processor
{
    sealed internal class ParserImpl : Parser
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ParserImpl));

        /// <summary>
        /// This is the caller's list itself, not a copy. Its order is matching priority: hits at
        /// the same position keep this order through the stable OrderBy, so the earlier command
        /// wins.
        /// </summary>
        private readonly List<UserCommand> allCommands;
        /// <summary>
        /// Each command in allCommands needs an entry here, because Process reads it with the
        /// indexer, which throws when the key is missing.
        /// </summary>
        private readonly Dictionary<UserCommand, List<Regex>> regexpList = new Dictionary<UserCommand, List<Regex>>();
        private readonly string xmlDir = HardcodedSettings.Instance.BaseAppFolder + "\\settings";
        private readonly string xmlFilename;
        private string lastError = String.Empty;

        public ParserImpl(List<UserCommand> list)
        {
            Directory.CreateDirectory(xmlDir);
            xmlFilename = xmlDir + "\\customized_commands.xml";

            allCommands = list;

            foreach (var item in allCommands)
            {
                // Puts the short title in place of @TITLE in each script item's code; the command
                // objects are changed in place.
                ProcessDisclaimerAndSignature(item);
                List<Regex> listRegexp = new List<Regex>();
                foreach (var pattern in item.Patterns)
                {
                    var re = CreatePattern(pattern, item.IsRegex);
                    listRegexp.Add(re);
                }
                regexpList[item] = listRegexp;
            }

            // Must run after regexpList is filled, because the ReplaceText and AddReplaceCommands
            // calls it makes read and extend that map.
            Load();
        }

        private void ProcessDisclaimerAndSignature(UserCommand cmd)
        {
            for (int i = 0; i < cmd.Script.Count; i++)
            {
                cmd.Script[i].Code = cmd.Script[i].Code.Replace("@TITLE", ResourcesForVersions.ShortTitle);
            }
        }

        public List<UserCommand> AllCommands
        {
            get { return allCommands; }
        }

        public List<ReplaceCommand> GetReplaceCommands()
        {
            return new List<ReplaceCommand>(allCommands);
        }

        public bool AddReplaceCommands(ReplaceCommand cmd)
        {
            return AddReplaceCommands(cmd, -1, true);
        }

        public bool AddReplaceCommands(ReplaceCommand cmd, bool isStore)
        {
            return AddReplaceCommands(cmd, -1, isStore);
        }

        /// <summary>
        /// Called by Load for a saved system command. It swaps in a copy whose text script items
        /// hold the saved text, moves the old regexes to the copy and appends the copy, so that
        /// command drops to last priority. Unknown names and read-only commands return false, and
        /// nothing is stored here.
        /// </summary>
        private bool ReplaceText(string name, string text)
        {

            UserCommand old = allCommands.Find(x => x.Name.Equals(name));
            if (old != null && !old.IsTextReadonly)
            {
                UserCommand updated = old.NotSoDeepCopy();

                foreach (ScriptItem item in updated.Script)
                {
                    if (item.Type == CommandType.text)
                    {
                        item.Code = text;
                    }
                }

                allCommands.Remove(old);
                regexpList[updated] = regexpList[old];
                regexpList.Remove(old);

                allCommands.Add(updated);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Example with a command whose pattern is "comma": in "Hello comma world" its regex
        /// matches " comma", and group Z gives index 6 and length 5. GetTextAndCommands then
        /// returns plain (0,6), the command (6,5) and plain (11,6).
        /// </summary>
        public List<CommandEntry> Process(string text)
        {
            // Matching runs on the lower-cased copy, and the match offsets are then applied to the
            // original text.
            String textLower = text.ToLower();
            List<UserCommand> all = allCommands;
            List<CommandEntry> entriesInMessage = new List<CommandEntry>();
            foreach (var command in all)
            {
                List<Regex> listRegexp = regexpList[command];
                foreach (var regex in listRegexp)
                {
                    MatchCollection matches = regex.Matches(textLower);
                    foreach (Match t in matches)
                    {
                        // Group Z leaves out the leading non-word character, so the entry spans
                        // only the phrase.
                        var index = t.Groups["Z"];
                        var m = AddMatch(index, text, command, regex);
                        entriesInMessage.Add(m);
                    }
                }
            }

            var sortedEntries = entriesInMessage.OrderBy(o => o.index).ToList();
            var col = GetTextAndCommands(text, sortedEntries);
            return col;
        }

        /// <summary>
        /// Walks the sorted hits with a cursor. A gap before a hit becomes a plain entry with a
        /// null command. A hit that starts at the cursor is kept and moves the cursor past it. A
        /// hit that starts earlier overlaps a kept one and is logged and dropped: of hits (6,5) and
        /// (8,3), only the first is kept. A Final command ends the walk and drops the rest of the
        /// text; otherwise a non-empty tail becomes a last plain entry.
        /// </summary>
        private List<CommandEntry> GetTextAndCommands(string text, List<CommandEntry> sortedEntries)
        {
            List<CommandEntry> all = new List<CommandEntry>();
            int lastIndex = 0;
            bool isFinalFound = false;
            foreach (var command in sortedEntries)
            {
                if (command.index > lastIndex)
                {
                    var num = command.index - lastIndex;
                    all.Add(new CommandEntry(lastIndex, num, null));
                    lastIndex += num;
                }

                if (lastIndex == command.index)
                {
                    all.Add(command);
                    lastIndex += command.length;
                    if (command.command.Final)
                    {
                        isFinalFound = true;
                        break;
                    }
                }
                else
                {
                    log.DebugFormat("Ignored before {0} {1}", lastIndex, command);
                }
            }

            if (!isFinalFound)
            {
                var num = text.Length - lastIndex;
                if (num > 0)
                {
                    all.Add(new CommandEntry(lastIndex, num, null));
                }
            }

            return all;
        }

        private CommandEntry AddMatch(Group m, string text, UserCommand command, Regex regexp)
        {
            var word = text.Substring(m.Index, m.Length);
            log.DebugFormat("Found {0} at {1} for {2} of {3}", word, m.Index, regexp, command);
            var commandEntry = new CommandEntry(m.Index, m.Length, command);
            return commandEntry;
        }

        /// <summary>
        /// Rejects a command equal to one already in the list (throwing in testing mode), and also
        /// one whose Pattern equals any existing pattern. Patterns are compiled before the list
        /// changes, so an invalid pattern throws with nothing added; a ReplaceCommand that is not a
        /// UserCommand fails the cast. An ind of -1 appends, and other values go to List.Insert.
        /// The file is written only when isStore is true.
        /// </summary>
        public bool AddReplaceCommands(ReplaceCommand cmd, int ind = -1, bool isStore = true)
        {
            foreach (var u in allCommands)
            {
                if (u == cmd)
                {
                    lastError = String.Format("This command '{0}' is already added", cmd);
                    log.Error(lastError);
                    if (HardcodedSettings.Instance.IsTestingMode)
                    {
                        throw new ApplicationException(lastError);
                    }
                    return false;
                }

                foreach (var pattern in u.Patterns)
                {
                    if (pattern.Equals(cmd.Pattern))
                    {
                        lastError = String.Format("Command with pattern '{0}' is already added", cmd.Pattern);
                        log.Info(lastError);
                        return false;
                    }
                }
            }

            UserCommand newCommand = (UserCommand)cmd;
            List<Regex> listRegexp = new List<Regex>();
            foreach (var pattern in newCommand.Patterns)
            {
                var re = CreatePattern(pattern, cmd.IsRegex);
                listRegexp.Add(re);
            }

            if (ind == -1)
            {
                allCommands.Add(newCommand);
            }
            else
            {
                allCommands.Insert(ind, newCommand);
            }
            regexpList[newCommand] = listRegexp;

            if (isStore)
            {
                Store();
            }

            return true;
        }

        /// <summary>
        /// System commands are refused. Otherwise the instance found with == is removed from the
        /// list and from the regex map, and the file is rewritten. A command that is not in the
        /// list fails, throwing in testing mode.
        /// </summary>
        public bool RemoveReplaceCommands(ReplaceCommand cmd2del)
        {
            if (cmd2del.IsSystem)
            {
                lastError = String.Format("This command '{0}' cannot be deleted", cmd2del);
                log.Error(lastError);
                if (HardcodedSettings.Instance.IsTestingMode)
                {
                    throw new ApplicationException(lastError);
                }
                return false;
            }

            UserCommand uc = allCommands.Find(x => x == cmd2del);

            if (uc != null)
            {
                allCommands.Remove(uc);
                regexpList.Remove(uc);
                Store();
                return true;
            }
            lastError = String.Format("This command '{0}' is not added", cmd2del);
            log.Error(lastError);
            if (HardcodedSettings.Instance.IsTestingMode)
            {
                throw new ApplicationException(lastError);
            }
            return false;
        }

        /// <summary>
        /// Keeps oldCmd's position: it removes oldCmd, then inserts newCmd at the saved index, so
        /// the new command gets the same priority. A failed removal returns false at once. If the
        /// add fails or throws, the old command goes back to its index when it was in the list and
        /// is now missing. Input that is not a UserCommand returns false.
        /// </summary>
        public bool ChangeReplaceCommand(ReplaceCommand oldCmd, ReplaceCommand newCmd)
        {
            if (!(oldCmd is UserCommand))
            {
                return false;
            }

            var index = allCommands.IndexOf((UserCommand)oldCmd);
            try
            {
                if (!RemoveReplaceCommands(oldCmd))
                {
                    return false;
                }
                if (AddReplaceCommands(newCmd, index, true))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            // новая команда не добавлена: прежняя возвращается на своё место
            if (index >= 0 && !allCommands.Contains((UserCommand)oldCmd))
            {
                AddReplaceCommands(oldCmd, index, true);
            }
            return false;
        }

        /// <summary>
        /// Does the same swap as ReplaceText, but for a given instance and followed by a store: a
        /// copy's text script items get newText, the regexes move to the copy, and the copy is
        /// appended. The old instance leaves the list, so callers must go on with the returned
        /// copy; null means the command was refused or not found.
        /// </summary>
        public ReplaceCommand UpdateSystemCommandText(ReplaceCommand cmd2update, string newText)
        {
            if (cmd2update.IsTextReadonly)
            {
                lastError = String.Format("This command '{0}' cannot be modified", cmd2update);
                log.Error(lastError);
                if (HardcodedSettings.Instance.IsTestingMode)
                {
                    throw new ApplicationException(lastError);
                }
                return null;
            }
            var old = allCommands.Find(x => x == cmd2update);
            if (old != null)
            {
                UserCommand updated = old.NotSoDeepCopy();

                foreach (ScriptItem item in updated.Script)
                {
                    if (item.Type == CommandType.text)
                    {
                        item.Code = newText;
                    }
                }

                allCommands.Remove(old);
                regexpList[updated] = regexpList[old];
                regexpList.Remove(old);

                allCommands.Add(updated);
                Store();
                return updated;
            }
            lastError = String.Format("This command '{0}' is not added", cmd2update);
            log.Error(lastError);
            if (HardcodedSettings.Instance.IsTestingMode)
            {
                throw new ApplicationException(lastError);
            }
            return null;
        }

        /// <summary>
        /// (\W|^) needs a non-word character or the start of the text before the phrase, and group
        /// Z captures the phrase itself. Nothing is required after it, so "comma" also matches
        /// inside "commas". Text patterns must pass CanStringBeTextPattern or an
        /// ApplicationException is thrown; they are inserted unescaped, and none of the allowed
        /// characters is a regex metacharacter.
        /// </summary>
        internal static Regex CreatePattern(string pattern, bool isRegexp)
        {
            if (isRegexp)
            {
                return new Regex(@"(\W|^)(?<Z>" + pattern + @")", RegexOptions.Compiled);
            }

            if (!CanStringBeTextPattern(pattern))
            {
                throw new ApplicationException(String.Format("Pattern '{0}' cannot be used as a text pattern", pattern));
            }
            return new Regex(@"(\W|^)(?<Z>" + pattern + @")", RegexOptions.Compiled);
        }

        /// <summary>
        /// Matches any string that has a character other than Latin letters, digits, Russian
        /// letters and space.
        /// </summary>
        private static readonly Regex notProducedByAsr = new Regex(@".*[^a-zA-Z0-9йцукенгшщзхъфывапролджэячсмитьбюёЙЦУКЕНГШЩЗХЪФЫВАПРОЛДЖЭЯЧСМИТЬБЮЁ ].*", RegexOptions.Compiled);

        /// <summary>
        /// For example, "new line" passes and "new.line" fails.
        /// </summary>
        internal static bool CanStringBeTextPattern(string pattern)
        {
            return !notProducedByAsr.Match(pattern).Success;
        }

        /// <summary>
        /// Saves a snapshot of the list without read-only commands, so edited system commands are
        /// saved along with user ones. Errors are logged and reported and return false, or are
        /// rethrown as ApplicationException in testing mode.
        /// </summary>
        private bool Store()
        {
            try
            {
                log.Debug("commands store start");
                List<UserCommand> toSave = new List<UserCommand>(allCommands);
                toSave.RemoveAll(s => s.IsTextReadonly);
                UserCommandsSerializer<UserCommand> sp = new UserCommandsSerializer<UserCommand>(xmlFilename, toSave); 
                log.Debug("commands store serializer " + toSave.Count);
                sp.save();
                log.Debug("commands store end");

                return true;
            }
            catch (Exception e)
            {
                log.Error("Store", e);
                if (HardcodedSettings.Instance.IsTestingMode)
                {
                    throw new ApplicationException("Cannot store user commands");
                }
                BugReporter.Instance.JustReport(e);
            }
            return false;
        }

        /// <summary>
        /// Runs only when the file exists. Read-only entries are skipped, system entries only
        /// overwrite the text of a command with the same name, and the others are added without a
        /// store for each one; a duplicate is rejected. One Store at the end rewrites the file from
        /// the merged list.
        /// </summary>
        private bool Load()
        {
            try
            {
                if (File.Exists(xmlFilename))
                {
                    log.Debug("commands load start");
                    var sd = new UserCommandsDeserializer<UserCommand>();
                    log.Debug("commands load deserializer");
                    var uc = sd.LoadFromFile(xmlFilename);
                    log.Debug("commands load from file");
                    foreach (var command in uc)
                    {
                        if (command.IsTextReadonly) continue;

                        if (command.IsSystem)
                        {
                            ReplaceText(command.Name, command.Text);    
                        }
                        else
                        {
                            AddReplaceCommands(command, false);    
                        }
                    }
                    Store();
                    log.Debug("commands load end");
                    return true;
                }
            }
            catch (Exception e)
            {
                log.Error("Store", e);
                if (HardcodedSettings.Instance.IsTestingMode)
                {
                    throw new ApplicationException("Cannot store user commands");
                }
                BugReporter.Instance.JustReport(e);
            }
            return false;
        }
    }
}
