/*
 * Declares the command contracts: ReplaceCommandsController lists, adds, removes, swaps and edits
 * replace commands, and Parser adds splitting text into command entries along with the full
 * UserCommand list.
 */
using System.Collections.Generic;
using UserCommands;
using WsCommands;

namespace Processor
{
    public interface Parser : ReplaceCommandsController
    {
        List<CommandEntry> Process(string text);
        List<UserCommand> AllCommands { get; }
    }

    public interface ReplaceCommandsController
    {
        List<ReplaceCommand> GetReplaceCommands();
        bool AddReplaceCommands(ReplaceCommand cmd);
        bool RemoveReplaceCommands(ReplaceCommand cmd);
        bool ChangeReplaceCommand(ReplaceCommand oldCmd, ReplaceCommand newCmd);
        ReplaceCommand UpdateSystemCommandText(ReplaceCommand cmd, string newText);
    }
}
