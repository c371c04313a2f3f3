using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DictationApp.Helpers;
using Xunit;

namespace Program.Tests
{
    // The tray app is WPF; what loads under Mono is its activation and update logic.
    public class DictationAppTests
    {
        [Fact]
        public void TheActivationServerRefusesTheKey()
        {
            var activator = new DictationApp.Activation.Activator();
            var outcome = new Outcome();
            activator.Completed += (s, e) => outcome.Set("completed");
            activator.Cancelled += (s, e) => outcome.Set("no connection");
            activator.Failed += (s, e) => outcome.Set("failed");
            activator.Activate("1A2B3C4D-1A2B-1A2B-1A2B-1A2B3C4D5E6F", "doctor@example.ru", "поликлиника");
            Assert.Equal("failed", outcome.Wait());
        }

        private sealed class Outcome
        {
            private readonly ManualResetEventSlim done = new ManualResetEventSlim();
            private string value;

            public void Set(string v)
            {
                value = v;
                done.Set();
            }

            public string Wait()
            {
                Assert.True(done.Wait(10000));
                return value;
            }
        }

        [Fact]
        public void TheUpdateCheckReadsTheNewestVersionAndFailsQuietly()
        {
            string url = "http://127.0.0.1:" + ServerTests.FreePort() + "/voco.versions";
            Assert.Null(new UpdateManager(url).CheckForNewVersion());

            var listener = new HttpListener();
            listener.Prefixes.Add(url.Replace("voco.versions", ""));
            listener.Start();
            try
            {
                listener.BeginGetContext(result =>
                {
                    HttpListenerContext context = listener.EndGetContext(result);
                    byte[] body = Encoding.UTF8.GetBytes("2.1.7 https://download.example/voco-2.1.7.exe\n");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);
                UpdateManager.NewVersion newVersion = new UpdateManager(url).CheckForNewVersion();
                Assert.Equal(new Version(2, 1, 7), newVersion.version);
                Assert.Equal("https://download.example/voco-2.1.7.exe", newVersion.url);
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
