/*
 * Turns streamed recognition results into text typed into a window. Each message is split by the
 * parser into plain spans and command spans, which are applied to an in-memory copy of the text
 * held in EngineStack. Command items that are neither text nor func are queued for a second pass.
 * UpdateText then diffs the previous and new text and hands the type writer a count to erase, the
 * new tail and the queue. Text is applied only while Mode is ON and only for the current stream
 * id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UserCommands;
using WsCommands;

namespace Processor
{
	/// <summary>
	/// A partial result is always rebuilt on top of fixedText, and only a final result moves
	/// fixedText forward.
	/// </summary>
	internal sealed class EngineImp : Engine, ReplaceCommandsController
	{
		private readonly Parser parser;
		private EngineState mode;
		private EngineStack stack = new EngineStack();
		private readonly TextTypeWriter textTypeWriter = new TextTypeWriter();
		private bool dontPutIntoPhrases = false;
		private IntPtr currentWindowHandle = default(IntPtr);
		private int currentStreamId = 0;
		/// <summary>
		/// Commands in parse order whose scripts hold deferred item types; the queue is recreated
		/// after every message and by Reset.
		/// </summary>
		private Queue<CommandEntry> commandsForStep2;
		private bool undoDone = false;
		private readonly bool isSpelling = false;
		private bool isFirstSpellingResult = false;
		/// <summary>
		/// Matches the last word or punctuation symbol, with non-word characters before it and
		/// whitespace after it. RemoveLastToken cuts the text at the start of this match.
		/// </summary>
		private readonly Regex rxEndingToken = new Regex("\\W*([.,;:!@#$%^&()/]|(\\w+))\\s*$", RegexOptions.Compiled);
		/// <summary>
		/// AddText tests only the first character of new text against this set; a match means no
		/// separating space is added.
		/// </summary>
		private readonly Regex rxNoSpaceBeforeToken = new Regex("[.,;:?!¶\"»)-]", RegexOptions.Compiled);
		/// <summary>
		/// A failed match on a character means that character ends a sentence.
		/// </summary>
		private readonly Regex rxNotEndSentence = new Regex("[^!?.]", RegexOptions.Compiled);

		public event commandStatusDelegate CommandStatusChanged;

		public event streamStartedStoppedChangedDelegate StreamStartedStoppedChanged;

		public event EventHandler<bool> EngineStateChanged;

		/// <summary>
		/// The field is set directly, so no stream start or stop event fires during construction.
		/// </summary>
		public EngineImp(Parser parser)
		{
			this.parser = parser;
			this.Reset();
			this.mode = EngineState.OFF;
		}

		public void Start()
		{
			this.textTypeWriter.Start();
		}

		public void Stop()
		{
			this.textTypeWriter.Stop();
		}

		public void TurnOn(IntPtr currentWindowHandle)
		{
			this.currentWindowHandle = currentWindowHandle;
			this.Mode = EngineState.ON;
		}

		public void TurnOff()
		{
			this.Mode = EngineState.OFF;
		}

		public EngineState Mode
		{
			get
			{
				return this.mode;
			}
			// Only a real change acts. ON resets the state and announces a new stream id. OFF from
			// ON cancels pending printing, announces a stop for the current id and resets. OFF
			// from WAITING_FOR_READY only changes the value.
			private set
			{
				EngineState previousMode = this.mode;
				if (this.mode != value)
				{
					this.mode = value;
					log.DebugFormat("EngineState set to '{0}'", value.ToString());
					switch (this.mode)
					{
					case EngineState.WAITING_FOR_READY:
						break;
					case EngineState.ON:
						this.Reset();
						this.SendStartForCurrentStream();
						return;
					case EngineState.OFF:
						if (previousMode == EngineState.ON)
						{
							this.textTypeWriter.CancelPrint();
							this.SendStopForCurrentStream();
							this.Reset();
						}
						break;
					default:
						throw new ApplicationException("Wrong EngineState's value: " + this.mode.ToString());
					}
				}
			}
		}
	
		public bool UsePunctuator { get; set; }

		/// <summary>
		/// With UsePunctuator set, the text is rebuilt from the words, joined by spaces, each
		/// followed by its stop mark. For example "hello" with a comma stop and "world" with a dot
		/// stop give "hello, world.".
		/// </summary>
		public void ProcessText(MessageText msg)
		{
			if (this.UsePunctuator)
			{
				StringBuilder stringBuilder = new StringBuilder();
				foreach (AsrSdkWord asrSdkWord in msg.words)
				{
					if (stringBuilder.Length != 0)
					{
						stringBuilder.Append(" ");
					}
					stringBuilder.Append(asrSdkWord.Text);
					switch (asrSdkWord.EndSentence)
					{
					case AsrSdkWord.TypeOfStops.STOP_COLON:
						stringBuilder.Append(":");
						break;
					case AsrSdkWord.TypeOfStops.STOP_COMMA:
						stringBuilder.Append(",");
						break;
					case AsrSdkWord.TypeOfStops.STOP_DASH:
						stringBuilder.Append(" — ");
						break;
					case AsrSdkWord.TypeOfStops.STOP_DOT:
						stringBuilder.Append(".");
						break;
					case AsrSdkWord.TypeOfStops.STOP_EXCLAMATION_POINT:
						stringBuilder.Append("!");
						break;
					case AsrSdkWord.TypeOfStops.STOP_QUESTION_MARK:
						stringBuilder.Append("?");
						break;
					case AsrSdkWord.TypeOfStops.STOP_SEMICOLON:
						stringBuilder.Append(";");
						break;
					}
				}
				this.ProcessText(msg.streamId, stringBuilder.ToString(), msg.isFinal);
				return;
			}
			this.ProcessText(msg.streamId, msg.text, msg.isFinal);
		}

		/// <summary>
		/// Partial results are typed without the hook, and final results are typed with it.
		/// Afterwards prevText holds what was sent out, ready for the next diff.
		/// </summary>
		private void ProcessText(int streamId, string text, bool isFinal)
		{
			if (this.Mode != EngineState.ON)
			{
				log.Debug("Engine is not ON. Text ignored.");
				return;
			}
			if (streamId == this.currentStreamId)
			{
				log.DebugFormat("Actual text: '{0}' isFinal: '{1}'", EngineStack.TrimLargeString(text), isFinal);
				if (!isFinal)
				{
					this.EngineStateChanged(this, true);
				}
				this.dontPutIntoPhrases = true;
				log.DebugFormat("PHASE 1: {0}", this.stack.ToString());
				// Each message restarts from the last final text, so a new partial result replaces
				// the previous partial instead of adding to it.
				this.stack.allText = this.stack.fixedText;
				this.ProcessTextStep1(text);
				log.DebugFormat("PHASE 2: {0}", this.stack.ToString());
				if (isFinal)
				{
					bool wasSpelling = this.isSpelling;
					if (this.mode == EngineState.ON)
					{
						this.dontPutIntoPhrases = false;
					}
					this.EngineStateChanged(this, false);
					string oldText = this.stack.allText;
					this.undoDone = false;
					this.UpdateText(this.stack.prevText, this.stack.allText, true);
					if (this.undoDone)
					{
						log.DebugFormat("PHASE 3F:UNDO: {0}", this.stack.ToString());
						this.UpdateText(oldText, this.stack.allText, false);
					}
					this.stack.fixedText = this.stack.allText;
					if (wasSpelling)
					{
						this.isFirstSpellingResult = false;
					}
					log.DebugFormat("PHASE 3F: {0}", this.stack.ToString());
					// A new queue is created rather than the old one cleared, so the instance
					// passed to PushText is not emptied here.
					this.commandsForStep2 = new Queue<CommandEntry>();
				}
				else
				{
					this.UpdateText(this.stack.prevText, this.stack.allText, false);
					this.commandsForStep2 = new Queue<CommandEntry>();
					log.DebugFormat("PHASE 3NF: {0}", this.stack.ToString());
				}
				this.stack.prevText = this.stack.allText;
				log.DebugFormat("PHASE 4: {0}", this.stack.ToString());
			}
			else
			{
				log.DebugFormat("Obsolete text: '{0}' isFinal: '{1}'", EngineStack.TrimLargeString(text), isFinal);
			}
			log.Debug("Process text done");
		}

		/// <summary>
		/// A start with a new id adopts that id and resets the state. A start for the current id
		/// does nothing, and a stop only logs when its id differs.
		/// </summary>
		public void PutMessageStream(int streamId, bool isStart)
		{
			log.DebugFormat("Arrived isStart = '{0}' streamId = '{1}', currentStreamId = '{2}'", isStart, streamId, this.currentStreamId);
			if (isStart)
			{
				if (this.currentStreamId != streamId)
				{
					this.currentStreamId = streamId;
					this.Reset();
					return;
				}
			}
			else if (this.currentStreamId != streamId)
			{
				log.Debug("Arrived stopped with wrong streamId");
			}
		}
	
		public void SendStartForCurrentStream()
		{
			// Pre-increments the id; for example, from 3 listeners get 4, and later text tagged 3
			// is logged as obsolete.
			this.StreamStartedStoppedChanged(true, ++this.currentStreamId, this.isSpelling);
		}

		public void SendStopForCurrentStream()
		{
			this.StreamStartedStoppedChanged(false, this.currentStreamId, this.isSpelling);
		}
	
		public void SetWaiting()
		{
			this.Mode = EngineState.WAITING_FOR_READY;
		}

		/// <summary>
		/// Plain spans append their substring of text. A command entry whose items include a
		/// deferred type is queued, with step2index set to the current allText length as its
		/// position. A Final command stops the walk, so later spans in the message are dropped.
		/// </summary>
		private void ProcessTextStep1(string text)
		{
			List<CommandEntry> list = this.parser.Process(text);
			bool finalFound = false;
			foreach (CommandEntry commandEntry in list)
			{
				if (commandEntry.command == null)
				{
					if (this.Mode == EngineState.ON)
					{
						this.AddText(text.Substring(commandEntry.index, commandEntry.length));
					}
				}
				else
				{
					bool toStep2 = false;
					foreach (ScriptItem scriptItem in commandEntry.command.Script)
					{
						toStep2 |= this.ProcessCommandStep1(text, scriptItem, commandEntry);
					}
					if (toStep2)
					{
						commandEntry.step2index = this.stack.allText.Length;
						commandEntry.step2text = text;
						this.commandsForStep2.Enqueue(commandEntry);
						log.DebugFormat("Command sent to step2: '{0}'", commandEntry.ToString());
					}
					if (commandEntry.command.Final)
					{
						finalFound = true;
						break;
					}
				}
			}
			log.DebugFormat("All text after step1: '{0}' finalFound = '{1}'", EngineStack.TrimLargeString(this.stack.allText), finalFound);
		}

		/// <summary>
		/// Empty input is ignored. A space is added unless allText is empty, ends in a space, ¶, (,
		/// « or -, or the new text starts with punctuation. The piece goes through
		/// StringUtils.MakeCapital at the very start or after . ! or ?.
		/// </summary>
		private void AddText(string text)
		{
			text = text.Trim();
			if (text != string.Empty)
			{
				if (!this.isSpelling || this.isFirstSpellingResult)
				{
					if (this.stack.allText.Length > 0 && 
						!this.stack.allText.EndsWith(" ") && 
						!this.stack.allText.EndsWith("¶") && 
						!this.stack.allText.EndsWith("(") && 
						!this.stack.allText.EndsWith("«") && 
						!this.stack.allText.EndsWith("-") && 
						!this.rxNoSpaceBeforeToken.Match(text.Substring(0, 1)).Success)
					{
						this.stack.allText += " ";
					}
					if (this.stack.allText.Length == 0)
					{
						text = StringUtils.MakeCapital(text);
					}
					else if (this.ShouldMakeCapital(this.stack.allText))
					{
						text = StringUtils.MakeCapital(text);
					}
				}
				this.stack.allText += text;
				log.DebugFormat("Added '{0}'", EngineStack.TrimLargeString(text));
			}
		}

		/// <summary>
		/// Skips trailing spaces and ¶ and tests the last visible character. Text made only of
		/// those characters gives false.
		/// </summary>
		private bool ShouldMakeCapital(string allText)
		{
			for (int i = allText.Length - 1; i >= 0; i--)
			{
				string text = allText.Substring(i, 1);
				if (!text.Equals(" ") && !text.Equals("¶"))
				{
					return !this.rxNotEndSentence.Match(allText.Substring(i, 1)).Success;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true only for item types deferred to step 2. These report no status here.
		/// </summary>
		private bool ProcessCommandStep1(string text, ScriptItem item, CommandEntry ce)
		{
			switch (item.Type)
			{
			case CommandType.text:
				this.AddText(item.Code);
				this.CommandStatusChanged(ce.command.Name, CommandStatus.OK);
				break;
			case CommandType.func:
				this.RunFunc(text, item, ce);
				break;
			default:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only "Undo" is handled; any other function name reports FAIL.
		/// </summary>
		private void RunFunc(string text, ScriptItem item, CommandEntry ce)
		{
			string code = item.Code;
			if (code == "Undo")
			{
				this.Undo(text, item, ce);
				return;
			}
			log.WarnFormat("Unsupported method: '{0}'", code);
			this.CommandStatusChanged(ce.command.Name, CommandStatus.FAIL);
		}

		private void Undo(string text, ScriptItem item, CommandEntry ce)
		{
			// RemoveLastToken reports the status. The newest saved phrase is also dropped, if
			// there is one.
			this.stack.allText = this.RemoveLastToken(this.stack.allText, ce);
			if (this.stack.phrases.Count > 0)
			{
				string erased = this.stack.phrases.Pop();
				log.DebugFormat("Undo erased '{0}', allText='{1}'", EngineStack.TrimLargeString(erased), EngineStack.TrimLargeString(this.stack.allText));
			}
		}
	
		/// <summary>
		/// Restores allText to the phrase below the popped one, or to empty. With no phrases it
		/// reports FAIL and leaves the text as it is.
		/// </summary>
		private void UndoPhrase(CommandEntry ce)
		{
			if (this.stack.phrases.Count > 0)
			{
				string erased = this.stack.phrases.Pop();
				log.DebugFormat("UndoPhrase erased '{0}'", EngineStack.TrimLargeString(erased));
				this.stack.allText = ((this.stack.phrases.Count > 0) ? this.stack.phrases.Peek() : string.Empty);
				log.DebugFormat("UndoPhrase returned '{0}'", EngineStack.TrimLargeString(this.stack.allText));
				this.CommandStatusChanged(ce.command.Name, CommandStatus.OK);
				this.undoDone = true;
			}
			else
			{
				log.Debug("UndoPhrase returning failed");
				this.CommandStatusChanged(ce.command.Name, CommandStatus.FAIL);
			}
			this.dontPutIntoPhrases = true;
		}

		private void UndoCurrent(CommandEntry ce)
		{
			log.DebugFormat("UndoCurrent erased '{0}'", EngineStack.TrimLargeString(this.stack.allText));
			this.stack.allText = ((this.stack.phrases.Count > 0) ? this.stack.phrases.Peek() : "");
			log.DebugFormat("UndoCurrent returned '{0}'", EngineStack.TrimLargeString(this.stack.allText));
			this.CommandStatusChanged(ce.command.Name, CommandStatus.OK);
			this.undoDone = true;
			this.dontPutIntoPhrases = true;
		}

		/// <summary>
		/// For example "Hello world" becomes "Hello" and "Hello world." becomes "Hello world". When
		/// nothing matches, the text comes back unchanged and FAIL is reported.
		/// </summary>
		private string RemoveLastToken(string text, CommandEntry ce)
		{
			Match match = this.rxEndingToken.Match(text);
			if (match.Success)
			{
				int index = match.Index;
				text = text.Substring(0, index);
				this.CommandStatusChanged(ce.command.Name, CommandStatus.OK);
			}
			else
			{
				this.CommandStatusChanged(ce.command.Name, CommandStatus.FAIL);
			}
			return text;
		}

		private void Reset()
		{
			this.stack.Reset();
			this.commandsForStep2 = new Queue<CommandEntry>();
			log.Debug("Engine state RESET");
		}
		
		/// <summary>
		/// i is the length of the common prefix. The type writer erases oldText.Length - i
		/// characters and types newText from i. For example "Hello wor" to "Hello world" gives i =
		/// 9, erases nothing and types "ld". With the hook, i moves back to the first queued
		/// command's position if that lies earlier, and i is passed instead of -1.
		/// </summary>
		private void UpdateText(string oldText, string newText, bool useHook)
		{
			log.DebugFormat("UpdateText: oldText='{0}' newText='{1}' useHook='{2}'", EngineStack.TrimLargeString(oldText), EngineStack.TrimLargeString(newText), useHook);
			int i = 0;
			foreach (char c in newText)
			{
				if (i >= oldText.Length || oldText[i] != c)
				{
					break;
				}
				i++;
			}
			log.DebugFormat("UpdateText: index='{0}'", i);
			if (useHook && this.commandsForStep2.Count > 0)
			{
				int step2index = this.commandsForStep2.Peek().step2index;
				if (step2index < i)
				{
					i = step2index;
					log.DebugFormat("UpdateText: HOOK: index='{0}'", i);
				}
			}
			int count = oldText.Length - i;
			this.textTypeWriter.PushText(count, newText.Substring(i), useHook ? i : -1, this.currentWindowHandle, this.commandsForStep2);
		}

		/// <summary>
		/// The replace-command methods delegate directly to the parser.
		/// </summary>
		public List<ReplaceCommand> GetReplaceCommands()
		{
			return this.parser.GetReplaceCommands();
		}

		public bool AddReplaceCommands(ReplaceCommand cmd)
		{
			return this.parser.AddReplaceCommands(cmd);
		}

		public bool RemoveReplaceCommands(ReplaceCommand cmd2del)
		{
			return this.parser.RemoveReplaceCommands(cmd2del);
		}

		public bool ChangeReplaceCommand(ReplaceCommand oldCmd, ReplaceCommand newCmd)
		{
			return this.parser.ChangeReplaceCommand(oldCmd, newCmd);
		}

		public ReplaceCommand UpdateSystemCommandText(ReplaceCommand cmd2update, string newText)
		{
			return this.parser.UpdateSystemCommandText(cmd2update, newText);
		}

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(EngineImp));
	}
}
