using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace UserCommands
{
    [XmlRoot("command")]
    public class UserCommand : ReplaceCommand
    {
        /// <summary>
        /// Název commandu
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Příznak zda je command pouze informativní nebo zde zjišťuji další commandy
        /// </summary>
        [XmlAttribute("final")]
        public bool Final { get; set; }

        /// <summary>
        /// Defaultní text, zobrazuje se v textbox a lze ho editovat.
        /// </summary>
        [XmlAttribute("userText")]
        public string UserText { get; set; }
        
        /// <summary>
        /// Definuje zda je text readonly.
        /// </summary>
        [XmlAttribute("isTextReadonly")]
        public bool IsTextReadonly { get; set; }

        /// <summary>
        /// Definuje zda je regexp.
        /// </summary>
        [XmlAttribute("isRegex")]
        public bool IsRegex { get; set; }

        /// <summary>
        /// Výrazy spouštěče.
        /// </summary>
        [XmlArray("patterns")]
        [XmlArrayItem("pattern")]
        public List<string> Patterns { get; set; }
        
        /// <summary>
        /// Skript, který odpovídá na 1. výraz, pokud je zadaný.
        /// </summary>
        [XmlArrayItem("scriptItem")]
        [XmlArray("script")]
        public List<ScriptItem> Script { get; set; }

        /// <summary>
        /// Zda se jednená o systémový command.
        /// </summary>
        [XmlAttribute("isSystem")]
        public bool IsSystem { get; set; }
        
        /// <summary>
        /// Inicializuje commend pro čtení ze souboru.
        /// </summary>
        public UserCommand()
        {
            Final = false;
            IsSystem = true;
            IsTextReadonly = true;
            UserText = string.Empty;
            IsRegex = true;
        }

        /// <summary>
        /// Inicializuje command při definování uživatelem.
        /// </summary>
        public UserCommand(string pattern, string text, bool isPatternRegexp)
        {
            Final = false;
            IsTextReadonly = false;
            UserText = string.Empty;
            Name = string.Empty;
            IsRegex = isPatternRegexp;
            Patterns = new List<string> { pattern };
            Script = new List<ScriptItem> { new ScriptItem { Type = CommandType.text, Code = text } };
        }

        public string Pattern
        {
            get
            {
                return IsSystem ? Name : Patterns[0];
            }
        }

        public string Text
        {
            get
            {
                return IsSystem&& IsTextReadonly ? UserText : Script[0].Code;
            }
        }

        /// <summary>
        /// Duplikuje command, ale duplikuje i scripty.
        /// Pokud budete mít vnořený jiný seznam, bude mít referenci na aktuální, ke zjištění, zda je command rozšířen nebo pozměněn.
        /// </summary>
        public UserCommand NotSoDeepCopy()
        {
            var clone = (UserCommand)MemberwiseClone();
            clone.Script = new List<ScriptItem>();
            foreach (var scriptItem in Script)
            {
                clone.Script.Add(scriptItem.DeepCopy());
            }

            return clone;
        }

        /// <summary>
        /// Vrací identifikaci commandu pro debug.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("'{0}': Final='{1}' Pattern='{2}' Text='{3}' IsSystem='{4}' IsTextReadonly='{5}' IsRegex='{6}'", Name, Final, Pattern, Text, IsSystem, IsTextReadonly, IsRegex));
            foreach (var pattern in this.Patterns)
            {
                sb.AppendLine(pattern);
            }
            foreach (var item in Script)
            {
                sb.AppendLine(item.ToString());
            }
            return sb.ToString();
        }

    }
}
