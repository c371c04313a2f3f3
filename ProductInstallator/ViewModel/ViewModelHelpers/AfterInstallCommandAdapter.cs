/*
 * Runs a list of commands taken from the bootstrapper property MbaCommandsToRunAfterInstall,
 * unless the current install action is a removal. The public entry point wraps the whole run, so
 * any exception is logged instead of propagating. The property text is split into commands with
 * optional arguments, and each command with a non-empty executable is run in turn with its result
 * logged.
 */
using ProductInstallator.Helpers;
using RALMEFEN.Utils;
using System;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.ViewModel.ViewModelHelpers
{
    public class AfterInstallCommandAdapter
    {
        public static void RunCommandsAfterInstall(BAProcessorWrapper baWrapper)
        {
            try
            {
                Run(baWrapper);
            }
            catch (Exception ex)
            {
                Log.Instance.Error("Can't launch after-install commands: {0}", new object[] { ex.Message });
            }
        }

        private static void Run(BAProcessorWrapper baWrapper)
        {
            if (ControlsProcessor.Action.Remove!= baWrapper.GetCurrentInstallState())
            {
                Log.Instance.Debug("I've got some commands to launch");
                string commandToRun = baWrapper.GetMbaPropertyOrDefault("MbaCommandsToRunAfterInstall", "");
                Log.Instance.Debug("Commands list: {0}", new object[] { commandToRun });

                string[][] parsedCommands = Parse(commandToRun);

                ExecuteCommands(parsedCommands);
            }
        }

        /// <summary>
        /// Parse format: "cmd.exe,args=/c start __INSTALLDIR__enableNATFixAndRestartService.cmd;cmd.exe"
        /// </summary>
        private static string[][] Parse(string commandToRun)
        {
            // Example: "a.exe,args=/x;b.exe" gives [["a.exe","/x"],["b.exe"]]. An empty property
            // gives the single entry [""], which ExecuteCommands skips, and a trailing ";" adds
            // another such entry.
            string[] splitCommands = commandToRun.Split(new char[] { ';' });
            string[][] commandsWithArgs = new string[splitCommands.Length][];
            for (int i = 0; i < splitCommands.Length; ++i)
            {
                string[] separator = { ",args=" };
                commandsWithArgs[i] = splitCommands[i].Split(separator, StringSplitOptions.None);
            }
            return commandsWithArgs;
        }
        
        private static void ExecuteCommands(string[][] commands)
        {
            foreach (string[] cmi in commands)
            {
                Log.Instance.Debug("Executing command: {0}", cmi);
                if (cmi[0] != "")
                {
                    string result = RunCommand(cmi);
                    Log.Instance.Debug("Result: {0}", new object[] { result });
                }
            }
        }

        private static string RunCommand(string[] com)
        {
            // Without an ",args=" part the command runs with empty arguments. Text after a second
            // ",args=" lands in a third element and is ignored.
            if (com.Length < 2)
            {
                return CommandExecute.RunCommand(com[0], "", true);    
            }
            else
            {
                return CommandExecute.RunCommand(com[0], com[1], true);
            }
            
        }
    }
}
