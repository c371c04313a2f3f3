/*
 * Describes one span of parsed text by start index, length and matched command, where a null
 * command means plain text; the engine sets step2index and step2text when it queues the entry for
 * later handling.
 */
namespace Processor
{
	public sealed class CommandEntry
	{
		public readonly int index;
		public readonly int length;
		public readonly UserCommands.UserCommand command;
		public int step2index = -1;
		public string step2text = string.Empty;
	
		public CommandEntry(int index, int length, UserCommands.UserCommand command)
		{
			this.index = index;
			this.length = length;
			this.command = command;
		}

		public override string ToString()
		{
			string cs = (this.command != null) ? command.Name : "plain text";
			return string.Format("at {0} l={1}  {2} step2index={3}", this.index, this.length, cs, this.step2index);
		}
	}
}
