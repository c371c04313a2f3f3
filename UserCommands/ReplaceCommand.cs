namespace UserCommands
{
    /// <summary>
    /// Rozhraní definuje naše třídy z oblasti FindReplace
    /// </summary>
    public interface ReplaceCommand
    {
        /// <summary>
        /// Zda se jedná o systémový command
        /// </summary>
        bool IsSystem { get; }

        /// <summary>
        /// Zda je readonly
        /// </summary>
        bool IsTextReadonly { get; }

        /// <summary>
        /// Zda je regex
        /// </summary>
        bool IsRegex { get; }

        /// <summary>
        /// Výraz spouštěče
        /// </summary>
        string Pattern { get; }

        /// <summary>
        /// Reakce spuštěče
        /// </summary>
        string Text { get; }
    }
}
