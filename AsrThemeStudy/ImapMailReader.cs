using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace AsrThemeStudy
{
    /// <summary>
    /// Читает почтовые ящики пользователя по IMAP и извлекает текст писем.
    /// </summary>
    public sealed class ImapMailReader
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ImapMailReader));
        private static readonly Regex tags = new Regex("<[^>]*>", RegexOptions.Compiled);

        public static ImapMailReader Instance { get; private set; }

        public static void Init()
        {
            Instance = new ImapMailReader();
        }

        private ImapMailReader()
        {
        }

        /// <summary>
        /// Имена папок ящика; SocketException, если сервер недоступен.
        /// </summary>
        public List<string> GetMailboxes(string login, string password, ImapSettings settings, CancellationToken token)
        {
            using (ImapClient client = Connect(login, password, settings, token))
            {
                var folders = new List<string>();
                foreach (FolderNamespace space in client.PersonalNamespaces)
                {
                    folders.AddRange(client.GetFolders(space, false, token)
                        .Where(folder => (folder.Attributes & FolderAttributes.NoSelect) == 0)
                        .Select(folder => folder.FullName));
                }
                client.Disconnect(true, token);
                return folders;
            }
        }

        /// <summary>
        /// Текст писем указанных папок. Ошибка папки или письма передаётся onError: вернул true - чтение идёт дальше;
        /// обратный вызов, вернувший false, останавливает чтение (результат - false).
        /// </summary>
        public bool ExtractTextFromMail(string login, string password, ImapSettings settings, IEnumerable<string> mailboxes,
            Func<string, int, bool> mailboxStarted, Func<int, string, string, bool> messageExtracted, Func<Exception, bool> onError)
        {
            ImapClient client;
            try
            {
                client = Connect(login, password, settings, CancellationToken.None);
            }
            catch (Exception e)
            {
                logger.Warn("Cannot read mail", e);
                return onError(e);
            }
            using (client)
            {
                foreach (string mailbox in mailboxes)
                {
                    IMailFolder folder;
                    try
                    {
                        folder = client.GetFolder(mailbox);
                        folder.Open(FolderAccess.ReadOnly);
                    }
                    catch (Exception e)
                    {
                        logger.Warn("Cannot open " + mailbox, e);
                        if (!onError(e))
                        {
                            return false;
                        }
                        continue;
                    }
                    if (!mailboxStarted(mailbox, folder.Count))
                    {
                        return false;
                    }
                    for (int i = 0; i < folder.Count; i++)
                    {
                        MimeMessage message;
                        try
                        {
                            message = folder.GetMessage(i);
                        }
                        catch (Exception e)
                        {
                            logger.Warn("Cannot read a message of " + mailbox, e);
                            if (!onError(e))
                            {
                                return false;
                            }
                            continue;
                        }
                        string text = message.TextBody ?? tags.Replace(message.HtmlBody ?? string.Empty, " ");
                        if (!messageExtracted(i, text, mailbox))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private static ImapClient Connect(string login, string password, ImapSettings settings, CancellationToken token)
        {
            var client = new ImapClient();
            try
            {
                client.Connect(settings.Host, settings.Port, settings.UseSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable, token);
                client.Authenticate(login, password, token);
                return client;
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }
    }
}
