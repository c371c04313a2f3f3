/*
 * Maps key names such as "Enter" or "CtrlC" to single char codes. Virtual keys are stored as their
 * raw value, and control shortcuts set bit 512 on the letter. Callers look names up through
 * getCode, which turns an unknown name into an ApplicationException.
 */
using WinApiHelper;

namespace Processor
{
	internal sealed class ControlCodes
	{
		private readonly System.Collections.Generic.Dictionary<string, char> map = new System.Collections.Generic.Dictionary<string, char>();

		public ControlCodes()
		{
			this.addVk("Enter", Win32Api.Vk.VK_RETURN);
			this.addVk("Escape", Win32Api.Vk.VK_ESCAPE);
			this.addVk("Delete", Win32Api.Vk.VK_DELETE);
			this.addControl("CtrlA", 'A');
			this.addControl("CtrlC", 'C');
			this.addControl("CtrlP", 'P');
			this.addControl("CtrlV", 'V');
			this.addControl("CtrlX", 'X');
			this.addControl("CtrlI", 'I');
			this.addControl("CtrlB", 'B');
			this.addControl("CtrlU", 'U');
		}
	
		public char getCode(string key)
		{
			try
			{
				return this.map[key];
			}
			catch (System.Collections.Generic.KeyNotFoundException)
			{
				throw new System.ApplicationException("Cannot find code for " + key);
			}
		}
	
		private void addVk(string key, Win32Api.Vk code)
		{
			this.map.Add(key, (char)code);
		}
	
		private void addSymbol(string key, char code)
		{
			this.map.Add(key, code);
		}
		private void addShift(string key, char c2)
		{
			// Bit 256 marks a shift combination; for example 'A' (65) becomes 321.
			this.map.Add(key, (char)(256 | c2));
		}
	
		private void addControl(string c1, char c2)
		{
			// Bit 512 keeps control codes apart from plain char values below 512; for example 'C'
			// (67) becomes 579.
			this.map.Add(c1, (char)(512 | c2));

		}
	}
}
