namespace AsrThemeStudy
{
    /// <summary>
    /// Сервер IMAP почтового ящика.
    /// </summary>
    public sealed class ImapSettings
    {
        public ImapSettings()
        {
            Port = 993;
            UseSsl = true;
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public bool UseSsl { get; set; }

        /// <summary>
        /// Стандартный ли это порт IMAP для такого соединения (993 с SSL, 143 без него).
        /// </summary>
        public bool IsDefaultPort(int port, bool useSsl)
        {
            return port == (useSsl ? 993 : 143);
        }
    }
}
