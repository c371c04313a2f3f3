/*
 * Uploads pairs of recorded sound and text files to a remote URL on a dedicated background thread.
 * Put adds a message to an unbounded blocking queue from any thread. The thread, once Start is
 * called, empties the data folder, then takes messages one at a time and posts each pair as a
 * multipart form with the message as JSON. Both files are deleted after each attempt, whether or
 * not it succeeded. Stop interrupts the waiting thread and waits a bounded time for it to end.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using AsrServer;
using DictationUtils;
using log4net;
using Newtonsoft.Json;

namespace WsServer {
    class SoundTextSender {
        private readonly Thread thread;
        private readonly string dir;
        private readonly string url;
        private readonly ILog logger = LogManager.GetLogger(typeof (SoundTextSender));
        private readonly BlockingCollection<SoundTextPairMsg> queue = new BlockingCollection<SoundTextPairMsg>();
        /// <summary>
        /// How long Stop waits for the thread to finish before aborting it.
        /// </summary>
        private static readonly int SHUTDOWN_TERMINATION_TIMEOUT_MS = 15000;

        public SoundTextSender(string dir, string url) {
            this.dir = dir;
            this.url = url;
            thread = new Thread(ThreadProc);
        }

        public void Put(SoundTextPairMsg data) {
            queue.Add(data);
        }

        private void ThreadProc() {
            logger.Info("REC thread started");
            try {
                // With no data folder configured, the thread ends at once and queued messages are
                // not processed.
                if (!string.IsNullOrEmpty(dir)) {
                    Directory.CreateDirectory(dir);

                    var di = new DirectoryInfo(dir);
                    // Clears files left from an earlier run; only files directly in the folder are
                    // deleted, not subfolders.
                    foreach (var file in di.GetFiles())
                    {
                        file.Delete();
                    }
                    while (true) {
                        // Take blocks while the queue is empty. The loop ends only through an
                        // exception, normally the interrupt sent by Stop.
                        Process(queue.Take());
                    }
                }
            } catch (Exception e) {
                if (e is ThreadInterruptedException || e is ThreadAbortException) {
                    logger.Debug("SEND thread interrupted");
                } else {
                    logger.Error("SEND thread error", e);
                    if (HardcodedSettings.Instance.IsTestingMode) {
                        BugReporter.Instance.Terminate(e);
                    }
                }
            }
            logger.Info("SEND thread stopped");
        }

        public void Start() {
            thread.Start();
            logger.Info("SEND started");
        }

        public void Stop() {
            logger.Info("SEND stopping...");
            // The interrupt wakes the thread out of a blocked Take with
            // ThreadInterruptedException, which ThreadProc logs as a normal stop.
            thread.Interrupt();
            if (!thread.Join(SHUTDOWN_TERMINATION_TIMEOUT_MS)) {
                thread.Abort();
                logger.Warn("SEND engine thread terminated");
            } else {
                logger.Info("SEND engine stopped");
            }
        }

        private StreamContent CreateFileContent(Stream stream, string fileName, string contentType, string fieldName)
        {
            var fileContent = new StreamContent(stream);
            // Name and file name are wrapped in quotes; for example, the field soundFile gives
            // name="soundFile".
            fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "\"" + fieldName + "\"",
                FileName = "\"" + fileName + "\""
            };
            fileContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            return fileContent;
        }

        private void Process(SoundTextPairMsg soundTextPairMsg) {
            string jsonMsg = JsonConvert.SerializeObject(soundTextPairMsg);
            logger.DebugFormat("Sending {0} '{1}'", soundTextPairMsg, jsonMsg);
            try
            {
                using (var client = new HttpClient())
                {
                    using (var content = new MultipartFormDataContent())
                    {
                        content.Add(
                            CreateFileContent(new FileStream(Path.Combine(soundTextPairMsg.dir, soundTextPairMsg.soundFile), FileMode.Open),
                            Path.GetFileName(soundTextPairMsg.soundFile),
                            "application/octet-stream",
                            "soundFile"));
                        content.Add(
                            CreateFileContent(new FileStream(Path.Combine(soundTextPairMsg.dir, soundTextPairMsg.textFile), FileMode.Open),
                            Path.GetFileName(soundTextPairMsg.textFile),
                            "application/octet-stream",
                            "textFile"));
                        content.Add(new StringContent(jsonMsg), "message");
                        // Blocks the sender thread until the upload finishes, so messages are sent
                        // strictly one after another.
                        var response = client.PostAsync(new Uri(url), content).Result;
                        var responseMessage = response.Content;
                        // The body is read before the status check so that a failure can carry the
                        // server's error text in its exception.
                        var str = responseMessage.ReadAsStringAsync().Result; //responce with error description on server side
                        if (!response.IsSuccessStatusCode)
                        {
                            throw new ApplicationException(string.Format("Cannot send sound or text file: '{0}' '{1}'", response.StatusCode, str));
                        }
                        logger.Debug("Files were sent");
                    }
                }
            }
            catch (Exception e) when (!(e is ThreadInterruptedException)) // остановка потока не глотается
            {
                logger.Error("Cannot send sound or text files", e);
            }
            finally
            {
                // Files are deleted even after a failed upload, so a pair that failed is not sent
                // again.
                DeleteFileNoExceptions(Path.Combine(soundTextPairMsg.dir, soundTextPairMsg.soundFile));
                DeleteFileNoExceptions(Path.Combine(soundTextPairMsg.dir, soundTextPairMsg.textFile));
            }
        }

        /// <summary>
        /// A missing file is not an error. Other failures are logged and swallowed so that a bad
        /// path cannot end the sender thread.
        /// </summary>
        private void DeleteFileNoExceptions(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("DeleteFileNoExceptions: '{0}' '{1}'", filename, e);
            }
        }
    }
}
