namespace DictationUtils
{
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using log4net;
    using Newtonsoft.Json;

    /// <summary>
    /// Кому адресован ответ сервера на отчёт об ошибке
    /// </summary>
    public enum ReportMsgType
    {
        LPU,
        Client
    }

    /// <summary>
    /// Находит отчёт об ошибке, записанный BugReporter, показывает его пользователю и отправляет на сервер
    /// </summary>
    public sealed class ReportSender
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReportSender));

        private readonly string errPath;
        private readonly string url;

        private sealed class ReportAnswer
        {
            public ReportMsgType type;
        }

        public ReportSender(string errPath, string url)
        {
            this.errPath = errPath;
            this.url = url;
        }

        public bool IsReportedFound
        {
            get { return !string.IsNullOrEmpty(errPath) && File.Exists(errPath); }
        }

        /// <summary>Сервер ответил на отчёт</summary>
        public bool MsgReceived { get; private set; }

        public ReportMsgType MsgType { get; private set; }

        /// <summary>
        /// Показывает отчёт и отправляет его; false - отправить не удалось, отчёт остаётся до следующего запуска.
        /// Отчёт, от отправки которого пользователь отказался (Закрыть), не ошибка и больше не предлагается.
        /// </summary>
        public bool Process(ref bool autoReportMode)
        {
            string report = File.ReadAllText(errPath, Encoding.UTF8);
            var settings = new JsonSerializerSettings { ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor };
            ErrorMessage message = JsonConvert.DeserializeObject<ErrorMessage>(report, settings);

            var window = new BugReporterWindow(message.text, autoReportMode, token => Send(report, token));
            bool failed = window.ShowDialog() == false && !window.IsCancelled;
            autoReportMode = window.AutoReportMode;
            if (!failed)
            {
                File.Delete(errPath);
            }
            return !failed;
        }

        private bool Send(string report, CancellationToken token)
        {
            try
            {
                using (var client = new HttpClient())
                using (var content = new StringContent(report, Encoding.UTF8, "application/json"))
                {
                    HttpResponseMessage response = client.PostAsync(url, content, token).Result;
                    string answer = response.Content.ReadAsStringAsync().Result;
                    log.InfoFormat("Bug report sent: {0} '{1}'", response.StatusCode, answer);
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    ReportAnswer reportAnswer = JsonConvert.DeserializeObject<ReportAnswer>(answer);
                    MsgReceived = reportAnswer != null;
                    if (MsgReceived)
                    {
                        MsgType = reportAnswer.type;
                    }
                    return true;
                }
            }
            catch (JsonException e)
            {
                log.Warn("Bug report answer", e);
                return true;
            }
            catch (System.Exception e)
            {
                log.Error("Cannot send bug report", e);
                return false;
            }
        }

        /// <summary>Логи приложения в папке и её подпапках</summary>
        public static string[] GetAppLogFiles(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.log*", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary>Логи установщика продукта</summary>
        public static string[] GetInstallerLogFiles(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*" + VocoProjectResources.Resources.InternalProductName + "*.log") : new string[0];
        }
    }
}
