using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DictationUtils;
using Processor;
using UserCommands;
using WsCommands;
using Xunit;

namespace Program.Tests
{
    // One class: the typed text goes to one stand-in window, and the commands to one customized_commands.xml
    public class ProcessorTests : IDisposable
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int stub_read_text([Out] char[] buffer, int max);

        [DllImport("user32.dll")]
        internal static extern void stub_clear_text();

        [DllImport("user32.dll")]
        internal static extern void stub_block_input(int blocked);

        private static readonly string CommandsFile = HardcodedSettings.Instance.BaseAppFolder + "\\settings\\customized_commands.xml";

        private readonly Engine engine;
        private readonly List<string> commands = new List<string>();
        private int streamId;

        public ProcessorTests()
        {
            File.Delete(CommandsFile);
            stub_clear_text();
            engine = new ProcessorFactory(new ParserFactory().Create()).Create();
            engine.CommandStatusChanged += (name, status) => commands.Add(name + " " + status);
            engine.EngineStateChanged += (sender, isPartial) => { };
            engine.StreamStartedStoppedChanged += (isStart, id, isSpelling) => streamId = id;
            engine.Start();
            engine.TurnOn(IntPtr.Zero);
        }

        public void Dispose()
        {
            engine.Stop();
            File.Delete(CommandsFile);
        }

        private void Say(string text, bool isFinal, params AsrSdkWord[] words)
        {
            engine.ProcessText(new MessageText(text, streamId, isFinal, words.ToList()));
        }

        internal static string WindowText(string expected)
        {
            var buffer = new char[4096];
            string text = string.Empty;
            for (int i = 0; i < 100 && text != expected; i++)
            {
                Thread.Sleep(20);
                text = new string(buffer, 0, stub_read_text(buffer, buffer.Length));
            }
            return text;
        }

        [Fact]
        public void VoiceTextIsTypedIntoTheActiveWindow()
        {
            Say("привет как", false);
            Assert.Equal("Привет как", WindowText("Привет как"));

            // the final result corrects the partial one with backspaces; commands inside the sentence
            Say("привет каша точка новая строка пока", true);
            Assert.Equal("Привет каша.\nПока", WindowText("Привет каша.\nПока"));

            Say("раз два отмена", true);
            Assert.Equal("Привет каша.\nПока раз", WindowText("Привет каша.\nПока раз"));
            Assert.Equal(new[] { "точка OK", "новая строка OK", "отмена OK" }, commands);
        }

        [Fact]
        public void TextTheWindowRefusesIsDroppedAndTheNextIsTyped()
        {
            stub_block_input(1);
            try
            {
                Say("заблокировано", true);
                Thread.Sleep(300);
            }
            finally
            {
                stub_block_input(0);
            }
            Say("потом", true);
            Assert.Equal(" потом", WindowText(" потом"));
        }

        [Fact]
        public void PunctuatorPlacesTheStopsOfTheWords()
        {
            engine.UsePunctuator = true;
            Say("ignored", true,
                new AsrSdkWord { Text = "привет", EndSentence = AsrSdkWord.TypeOfStops.STOP_COMMA },
                new AsrSdkWord { Text = "мир", EndSentence = AsrSdkWord.TypeOfStops.STOP_QUESTION_MARK });
            Say("ignored", true, new AsrSdkWord { Text = "да" });
            Assert.Equal("Привет, мир? Да", WindowText("Привет, мир? Да"));
        }

        [Fact]
        public void TextOfAnotherStreamOrOfATurnedOffEngineIsIgnored()
        {
            engine.ProcessText(new MessageText("чужой", streamId + 1, true, new List<AsrSdkWord>()));
            engine.TurnOff();
            Say("выключен", true);
            Assert.Equal(string.Empty, WindowText("-"));
        }

        [Fact]
        public void ReplaceCommandsAreStoredAndTyped()
        {
            var factory = new ReplaceCommandFactory();
            var parser = new ParserFactory().Create();
            ReplaceCommand mail = factory.Create("моя почта", "me@example.ru", false);
            Assert.True(parser.AddReplaceCommands(mail));
            Assert.False(parser.AddReplaceCommands(factory.Create("моя почта", "другое", false)));
            Assert.False(parser.RemoveReplaceCommands(parser.GetReplaceCommands().First(c => c.Pattern == "точка")));
            ReplaceCommand signature = parser.GetReplaceCommands().First(c => c.Pattern == "подпись");
            Assert.Equal("Отправлено из Voco", signature.Text);
            Assert.Equal("С уважением", parser.UpdateSystemCommandText(signature, "С уважением").Text);
            Assert.True(parser.ChangeReplaceCommand(mail, factory.Create("мой адрес", "Москва", false)));

            var reloaded = new ProcessorFactory(new ParserFactory().Create()).Create();
            List<ReplaceCommand> list = reloaded.GetReplaceCommands();
            Assert.DoesNotContain(list, c => c.Pattern == "моя почта");
            Assert.Equal("С уважением", list.First(c => c.Pattern == "подпись").Text);
            ReplaceCommand address = list.First(c => c.Pattern == "мой адрес");
            Assert.Equal("Москва", address.Text);
            Assert.True(reloaded.RemoveReplaceCommands(address));
            Assert.DoesNotContain(new ParserFactory().Create().GetReplaceCommands(), c => c.Pattern == "мой адрес");

            Assert.True(engine.AddReplaceCommands(factory.Create("моя почта", "me@example.ru", false)));
            Say("пишите на моя почта", true);
            Assert.Equal("Пишите на me@example.ru", WindowText("Пишите на me@example.ru"));
        }

        [Fact]
        public void ACommandThatCannotBeAddedOrChangedLeavesTheCommandsAsTheyWere()
        {
            var factory = new ReplaceCommandFactory();
            var parser = new ParserFactory().Create();
            var broken = new UserCommand("почт[а", "x", true);
            Assert.Equal("почт[а", broken.Pattern);
            Assert.Equal("x", broken.Text);
            Assert.ThrowsAny<ArgumentException>(() => parser.AddReplaceCommands(broken));
            Assert.NotEmpty(parser.Process("моя почта"));

            ReplaceCommand mail = factory.Create("моя почта", "me@example.ru", false);
            Assert.True(parser.AddReplaceCommands(mail));
            Assert.False(parser.ChangeReplaceCommand(mail, factory.Create("точка", "x", false)));
            Assert.Equal("me@example.ru", parser.GetReplaceCommands().Single(c => c.Pattern == "моя почта").Text);
            ReplaceCommand stop = parser.GetReplaceCommands().First(c => c.Pattern == "точка");
            Assert.False(parser.ChangeReplaceCommand(stop, factory.Create("точечка", ".", false)));
            Assert.DoesNotContain(parser.GetReplaceCommands(), c => c.Pattern == "точечка");
        }

        [Fact]
        public void APatternThatAsrCannotProduceIsRefusedAsText()
        {
            Assert.Throws<ApplicationException>(() => new ReplaceCommandFactory().Create("почта+", "x", false));
            Assert.NotNull(new ReplaceCommandFactory().Create("почт[аы]", "x", true));
            Assert.Throws<ApplicationException>(() => new ReplaceCommandFactory().Create("почт[а", "x", true));
        }
    }
}
