using System;
using System.Xml.Serialization;

namespace UserCommands
{
    /// <summary>
    /// Reprezentuje název typu commandu.
    /// </summary>
    [XmlRoot("commandType")]
    public enum CommandType
    {
        /// <summary>
        /// Textový command
        /// </summary>
        text,
        /// <summary>
        /// Volání funkcí AoLogu
        /// </summary>
        func,
        /// <summary>
        /// Stiknutí klávesy/kláves
        /// </summary>
        key,
        /// <summary>
        ///  Spuštění externího exe souboru
        /// </summary>
        exe
    }

    /// <summary>
    /// Type and Code are written as XML attributes, with enum values under their lowercase names.
    /// </summary>
    [XmlRoot("scriptItem")]
    public class ScriptItem
    {
        /// <summary>
        /// Typ commandu.
        /// </summary>
        [XmlAttribute("type")]
        public CommandType Type;

        /// <summary>
        /// Kód commandu.
        /// </summary>
        [XmlAttribute("code")]
        public string Code;

        /// <summary>
        /// Vrací informace o scriptItemu.
        /// </summary>
        public override string ToString()
        {
            // For example, type text with code "hi" gives "text: hi".
            return String.Format("{0}: {1}", Type, Code);
        }

        /// <summary>
        /// Vrací duplikovaný scriptItem
        /// </summary>
        public ScriptItem DeepCopy()
        {
            // A shallow copy is enough here: Type is an enum and Code an immutable string, so
            // nothing mutable is shared.
            return (ScriptItem)MemberwiseClone();
        }

    }
}
