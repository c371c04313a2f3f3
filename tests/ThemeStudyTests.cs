using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AsrThemeStudy;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Program.Tests
{
    // The learning app's back end; its windows are WPF.
    public class ThemeStudyTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "study-" + Guid.NewGuid());

        public ThemeStudyTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "docs", "inner"));
            LocalDocumentReader.Init();
            ImapMailReader.Init();
        }

        [Fact]
        public void AFolderScanFindsTheSupportedFilesBelowIt()
        {
            File.WriteAllText(Path.Combine(dir, "docs", "a.txt"), "x");
            File.WriteAllText(Path.Combine(dir, "docs", "b.pdf"), "x");
            File.WriteAllText(Path.Combine(dir, "docs", "inner", "c.DOCX"), "x");
            var found = new List<string>();
            var dirs = new List<string>();
            string[] exts = LocalDocumentReader.Instance.SupportedExtensions.ToArray();
            Assert.True(new FilteredFileSearcher().SearchFiles(Path.Combine(dir, "docs"), exts, d => { dirs.Add(d); return true; }, f => { found.AddRange(f); return true; }, e => true));
            Assert.Equal(new[] { "a.txt", "c.DOCX" }, found.Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(2, dirs.Count);
            Assert.False(new FilteredFileSearcher().SearchFiles(Path.Combine(dir, "docs"), exts, d => true, f => false, e => true));
        }

        [Fact]
        public void TextIsExtractedFromPlainTextAndWordDocuments()
        {
            string txt = Path.Combine(dir, "a.txt");
            File.WriteAllText(txt, "Жалобы на боль");
            string docx = Path.Combine(dir, "b.docx");
            using (WordprocessingDocument document = WordprocessingDocument.Create(docx, WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(new Run(new Text("Диагноз"))), new Paragraph(new Run(new Text("гастрит")))));
            }
            string broken = Path.Combine(dir, "c.docx");
            File.WriteAllText(broken, "not a zip");

            var texts = new Dictionary<string, string>();
            var errors = new List<Exception>();
            Assert.True(LocalDocumentReader.Instance.ExtractTextFromFiles(new[] { txt, docx, broken }, f => true,
                (f, text) => { texts[Path.GetFileName(f)] = text; return true; }, e => { errors.Add(e); return true; }));
            Assert.Equal("Жалобы на боль", texts["a.txt"]);
            Assert.Equal("Диагноз" + Environment.NewLine + "гастрит", texts["b.docx"]);
            Assert.Single(errors);
            Assert.False(LocalDocumentReader.Instance.ExtractTextFromFiles(new[] { txt, docx }, f => true, (f, text) => false, e => true));
        }

        [Fact]
        public void AnUnreachableMailServerIsReportedAsSuch()
        {
            var settings = new ImapSettings { Host = "127.0.0.1", Port = ServerTests.FreePort(), UseSsl = false };
            Assert.ThrowsAny<SocketException>(() => ImapMailReader.Instance.GetMailboxes("user", "secret", settings, CancellationToken.None));
            var errors = new List<Exception>();
            Assert.True(ImapMailReader.Instance.ExtractTextFromMail("user", "secret", settings, new[] { "INBOX" }, (m, n) => true, (n, t, m) => true, e => { errors.Add(e); return true; }));
            Assert.IsAssignableFrom<SocketException>(errors.Single());
            Assert.False(ImapMailReader.Instance.ExtractTextFromMail("user", "secret", settings, new[] { "INBOX" }, (m, n) => true, (n, t, m) => true, e => false));
            Assert.True(settings.IsDefaultPort(143, false));
            Assert.False(settings.IsDefaultPort(143, true));
        }

        // An IMAP server on 127.0.0.1 with INBOX of two messages, the first of which cannot be fetched; no folder "Lost".
        private static int MailServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                for (int connection = 0; connection < 2; connection++)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream()))
                    using (var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
                    {
                        writer.WriteLine("* OK ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] words = line.Split(' ');
                            string tag = words[0], command = words[1].ToUpperInvariant(), last = words[words.Length - 1].Trim('"');
                            if (command == "LIST" && last == "")
                                writer.WriteLine("* LIST (\\Noselect) \"/\" \"\"");
                            else if (command == "LIST" && last == "INBOX")
                                writer.WriteLine("* LIST () \"/\" INBOX");
                            else if (command == "EXAMINE")
                                writer.WriteLine("* 2 EXISTS\r\n* OK [UIDVALIDITY 1] ok");
                            else if (command == "FETCH" && words[2] == "1")
                            {
                                writer.WriteLine(tag + " NO cannot fetch");
                                continue;
                            }
                            else if (command == "FETCH")
                            {
                                string message = "Subject: x\r\nContent-Type: text/plain; charset=utf-8\r\n\r\nболь в спине";
                                writer.WriteLine("* 2 FETCH (BODY[] {" + System.Text.Encoding.UTF8.GetByteCount(message) + "}\r\n" + message + ")");
                            }
                            writer.WriteLine(tag + (command == "EXAMINE" ? " OK [READ-ONLY] done" : " OK done"));
                        }
                    }
                }
                listener.Stop();
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        // An error of one folder or message is skipped while onError says go on, and stops the reading when it says no.
        [Fact]
        public void MailIsReadPastTheFoldersAndMessagesThatFail()
        {
            var settings = new ImapSettings { Host = "127.0.0.1", Port = MailServer(), UseSsl = false };
            var texts = new List<string>();
            var errors = new List<Exception>();
            Assert.True(ImapMailReader.Instance.ExtractTextFromMail("user", "secret", settings, new[] { "Lost", "INBOX" }, (m, n) => true,
                (n, text, m) => { texts.Add(m + ": " + text.Trim()); return true; }, e => { errors.Add(e); return true; }));
            Assert.Equal(new[] { "INBOX: боль в спине" }, texts);
            Assert.Equal(2, errors.Count);
            Assert.False(ImapMailReader.Instance.ExtractTextFromMail("user", "secret", settings, new[] { "Lost", "INBOX" }, (m, n) => true,
                (n, text, m) => true, e => false));
        }

        private string BaseTheme()
        {
            string baseTheme = Path.Combine(dir, "base");
            Directory.CreateDirectory(baseTheme);
            File.WriteAllText(Path.Combine(baseTheme, "theme.bin"), "base");
            return baseTheme;
        }

        private string TextFile(string content)
        {
            string text = Path.Combine(dir, "text.txt");
            File.WriteAllText(text, content);
            return text;
        }

        [Fact]
        public void TheThemeHoldsTheBaseThemeAndTheUsersWords()
        {
            string baseTheme = BaseTheme();
            string text = TextFile("Боль в животе.\r\nБоль в спине, 3 дня.");
            string output = Path.Combine(dir, "theme");
            var stages = new List<int>();
            using (var builder = new ThemeBuilder("general", (stage, percent) => { stages.Add(percent); return true; }, Path.Combine(dir, "tmp")))
            {
                builder.BuildTheme(baseTheme, text, new List<string> { "гастроскопия", "боль" }, output);
                Assert.False(builder.IsBroken);
            }
            Assert.Equal("base", File.ReadAllText(Path.Combine(output, "theme.bin")));
            string[] lexicon = File.ReadAllLines(Path.Combine(output, ThemeBuilder.LexiconFileName));
            Assert.Equal("боль\t3", lexicon[0]);
            Assert.Contains("гастроскопия\t1", lexicon);
            Assert.DoesNotContain(lexicon, line => line.StartsWith("3"));
            Assert.Equal(100, stages.Last());
            Assert.False(Directory.Exists(Path.Combine(dir, "tmp")));
        }

        [Fact]
        public void ACancelledBuildLeavesNoTheme()
        {
            string baseTheme = BaseTheme();
            string text = TextFile("раз\r\nдва\r\nтри");
            string output = Path.Combine(dir, "theme");
            ThemeBuilder builder;
            using (builder = new ThemeBuilder("general", (stage, percent) => false, Path.Combine(dir, "tmp")))
            {
                builder.BuildTheme(baseTheme, text, new List<string>(), output);
            }
            Assert.True(builder.IsBroken);
            Assert.True(builder.IsDisposed);
            Assert.Empty(Directory.GetFiles(output));
        }
    }
}
