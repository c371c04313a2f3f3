/*
 * Holds the engine's text state. allText is the text being built, prevText is what was last sent
 * out, fixedText is the last final result, and phrases is a stack of saved texts. Reset empties
 * all four.
 */
namespace Processor
{
	internal sealed class EngineStack
	{
		public string allText;
		public string prevText;
		public string fixedText;
		public System.Collections.Generic.Stack<string> phrases;
		
		private static readonly int MAX_LENGTH = 150;
	
		public EngineStack()
		{
			this.Reset();
		}
	
		public void Reset()
		{
			this.allText = string.Empty;
			this.prevText = string.Empty;
			this.fixedText = string.Empty;
			this.phrases = new System.Collections.Generic.Stack<string>();
		}

		public override string ToString()
		{
			return string.Format("allText='{0}' prevText='{1}' fixedText='{2}'", EngineStack.TrimLargeString(this.allText), EngineStack.TrimLargeString(this.prevText), EngineStack.TrimLargeString(this.fixedText));
		}
	
		/// <summary>
		/// Strings up to 150 characters are returned unchanged. Longer ones become their length
		/// plus their last 150 characters, so a 200-character string logs as "Len=200 tail="
		/// followed by its final 150 characters.
		/// </summary>
		public static string TrimLargeString(string t)
		{
			int length = t.Length;
			if (length <= EngineStack.MAX_LENGTH)
			{
				return t;
			}
			return string.Format("Len={0} tail={1}", length, t.Substring(length - EngineStack.MAX_LENGTH, EngineStack.MAX_LENGTH));

		}
	}
}
