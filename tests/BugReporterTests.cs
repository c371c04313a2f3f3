using System;
using System.IO;
using DictationUtils;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Xunit;

namespace Program.Tests
{
    public class BugReporterTests
    {
        [Fact]
        public void AReportedExceptionIsFoundByTheReportSender()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bugreport-" + Guid.NewGuid());
            var appender = new RollingFileAppender { File = Path.Combine(dir, "app.log"), Layout = new SimpleLayout() };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);

            BugReporter.CreateInstance(true, "DictationAppTest");
            Assert.False(new ReportSender(BugReporter.Instance.path, "http://127.0.0.1:1/").IsReportedFound);
            BugReporter.Instance.JustReport(new InvalidOperationException("сбой распознавания"));

            Assert.Equal(Path.Combine(dir, "DictationAppTest.err"), BugReporter.Instance.path);
            Assert.True(new ReportSender(BugReporter.Instance.path, "http://127.0.0.1:1/").IsReportedFound);
            Assert.Contains("сбой распознавания", File.ReadAllText(BugReporter.Instance.path));
            Assert.Contains(Path.Combine(dir, "app.log"), ReportSender.GetAppLogFiles(dir));
        }
    }
}
