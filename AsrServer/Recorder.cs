namespace AsrServer
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Text;
    using System.Threading;

    using log4net;

    using DictationUtils;

    using NAudio.Wave;

    using WinApiHelper;

    /// <summary>
    /// Audio and text passed through the engine are recorded by this class on the disk.
    /// </summary>
    internal sealed class Recorder
    {
        /// <summary>
        /// Logger
        /// </summary>
        private readonly ILog logger;

        /// <summary>
        /// REC thread
        /// </summary>
        private readonly Thread thread;

        /// <summary>
        /// Max time to wait while REC thread completes
        /// </summary>
        private static readonly int SHUTDOWN_TERMINATION_TIMEOUT_MS = 15000;

        /// <summary>
        /// Max queue of the items passed to Put(object) function
        /// </summary>
        private static readonly int INPUT_QUEUE_SIZE = 32000;

        /// <summary>
        /// Max queue of the items passed to Put(object) function
        /// </summary>
        private static readonly int INPUT_QUEUE_SIZE_LIMIT = (int) (INPUT_QUEUE_SIZE * 0.95);

        /// <summary>
        /// Minimum text length which will be recorded
        /// </summary>
        private readonly int MIN_TEXT_LENGTH;

        /// <summary>
        /// Max wave size to record
        /// </summary>
        private readonly int MAX_FILE_SIZE;

        /// <summary>
        /// Min free disk space
        /// </summary>
        private readonly ulong MIN_FREE_DISK_SPACE;

        /// <summary>
        /// Full path to folder in which we save files
        /// </summary>
        private readonly string dir;

        /// <summary>
        /// Audio writer (wav format)
        /// </summary>
        WaveFileWriter waveFileWriter;

        /// <summary>
        /// Text writer (utf8 text format)
        /// </summary>
        StreamWriter textWriter;
        
        /// <summary>
        /// True if recording began
        /// </summary>
        private bool isRecordingStarted;

        /// <summary>
        /// Recording is turned on\off
        /// </summary>
        private volatile bool turnedOn;

        readonly bool canBeTurnedOn;
    
        string waveFileWriterFilename;
        string textWriterFilename;

        /// <summary>
        /// [bytes] Used in order to limit max wave and text file sizes and min text file size
        /// </summary>
        int writtenSoundBytes, writtenTextBytes;

        readonly string userId;

        /// <summary>
        /// We don't want to block THE speech recognition stream if
        /// the recorder's thread is not quick enough
        /// </summary>
        readonly BlockingCollection<object> queue = new BlockingCollection<object>(INPUT_QUEUE_SIZE);

        /// <summary>
        /// Is disk full
        /// </summary>
        private bool isDiskFull;

        /// <summary>
        /// Client session used to send the recorded files.
        /// </summary>
        private readonly AsrSession session;

        /// <summary>
        /// Writers are used by REC thread and closed by SendingMode from a caller thread
        /// </summary>
        private readonly object writersLock = new object();
        
        /// <summary>
        /// Recorder collects audio and text data
        /// </summary>
        public Recorder(
            AsrSession session,
            string path,
            string userId,
            string logSuffix,
            bool canBeTurnedOn
            )
        {
            this.session = session;
            dir = path;
            this.userId = userId;
            this.canBeTurnedOn = canBeTurnedOn;
            turnedOn = canBeTurnedOn;

            MAX_FILE_SIZE = HardcodedSettings.Instance.MaxWaveSize;
            MIN_FREE_DISK_SPACE = ((ulong)MAX_FILE_SIZE) * 2;

            MIN_TEXT_LENGTH = HardcodedSettings.Instance.MinTextSize;

            this.logger = LogManager.GetLogger("REC_" + logSuffix);

            // This prevents thread creating. See GC object finalization problem
            if (this.canBeTurnedOn)
            {
                this.thread = new Thread(threadProc);
            }
        }

        /// <summary>
        /// Inverts recording
        /// </summary>
        public bool SendingMode
        {
            set
            {
                if (canBeTurnedOn)
                {
                    lock (writersLock)
                    {
                        if (turnedOn && !value && isRecordingStarted)
                        {
                            CloseWriters();
                            DeleteWriteFiles();
                            isRecordingStarted = false;
                        }
                        turnedOn = value;
                    }
                }
            }
        }

        /// <summary>
        /// Closes writers on terminate the engine
        /// </summary>
        private void CloseWriters()
        {
            if (waveFileWriter != null)
            {
                waveFileWriter.Close();
                waveFileWriter = null;
            }
            if (textWriter != null)
            {
                textWriter.Close();
                textWriter = null;
            }
        }

        private void DeleteWriteFiles()
        {
            if (File.Exists(Path.Combine(dir, waveFileWriterFilename)))
                File.Delete(Path.Combine(dir, waveFileWriterFilename));
            if (File.Exists(Path.Combine(dir, textWriterFilename)))
                File.Delete(Path.Combine(dir, textWriterFilename));
        }

        /// <summary>
        /// REC thread proc
        /// </summary>
        private void threadProc()
        {
            logger.Info("REC thread started");

            try
            {
                // preparing
                Directory.CreateDirectory(dir);

                // work
                while (true)
                {
                    object msg = queue.Take();
                    lock (writersLock)
                    {
                        if (msg != null)
                        {
                            if (msg is byte[])
                            {
                                var bytes = (byte[]) msg;
                                if (isRecordingStarted)
                                {
                                    if (!isDiskFull)
                                    {
                                        if (writtenSoundBytes < MAX_FILE_SIZE)
                                        {
                                            waveFileWriter.Write(bytes, 0, bytes.Length);
                                            writtenSoundBytes += bytes.Length;
                                        }
                                    }
                                }
                            }
                            else if (msg is string)
                            {
                                var newText = (string)msg;
                                if (isRecordingStarted)
                                {
                                    if (!isDiskFull)
                                    {
                                        textWriter.Write(newText);
                                        writtenTextBytes += newText.Length;
                                    }
                                }
                            }
                            else if (msg is bool)
                            {
                                var isStarted = (bool) msg;
                                ProcessStartStop(isStarted);
                            }
                            else
                            {
                                throw new ApplicationException("Wrong type " + msg.GetType());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e is ThreadInterruptedException || e is ThreadAbortException)
                {
                    logger.Debug("REC thread interrupted");
                }
                else
                {
                    logger.Error("REC thread error", e);
                    if (HardcodedSettings.Instance.IsTestingMode)
                    {
                        BugReporter.Instance.Terminate(e);
                    }
                }
            }
            finally
            {
                try
                {
                    // make sure files are closed correctly
                    lock (writersLock)
                    {
                        ProcessStartStop(false);
                    }
                }
                catch (Exception e)
                {
                    logger.Error("During stop", e);
                }
            }

            logger.Info("REC thread stopped");
        }

        private void ProcessStartStop(bool isStarted)
        {
            if (turnedOn)
            {
                if (isRecordingStarted == isStarted)
                    return;

                logger.DebugFormat("ProcessStartStop: isStarted = '{0}'", isStarted);

                if (isStarted)
                {
                    waveFileWriterFilename = GetFileName("wav");
                    logger.DebugFormat("Filename '{0}'", waveFileWriterFilename);
                    waveFileWriter = new WaveFileWriter(
                        waveFileWriterFilename,
                        WaveFormat.CreateCustomFormat(WaveFormatEncoding.Pcm, HardcodedSettings.DEFAULT_SAMPLE_RATE, 1, 32000, 2, 16)
                        );

                    textWriterFilename = Path.ChangeExtension(waveFileWriterFilename, "txt");
                    textWriter = new StreamWriter(File.Open(textWriterFilename, FileMode.Create), Encoding.UTF8);

                    waveFileWriterFilename = Path.GetFileName(waveFileWriterFilename);
                    textWriterFilename = Path.GetFileName(textWriterFilename);

                    writtenTextBytes = 0;
                    writtenSoundBytes = 0;

                    ulong freeSpace = GetTotalFreeSpace(dir);
                    if (freeSpace < MIN_FREE_DISK_SPACE)
                    {
                        isDiskFull = true;
                        logger.WarnFormat("Not enough free disk size to record sound data: '{0}' bytes", freeSpace);
                    }
                    else
                    {
                        isDiskFull = false;
                    }
                }
                else
                {
                    CloseWriters();

                    if (writtenTextBytes > MIN_TEXT_LENGTH)
                    {
                        // We don't need to do sendFiles if we are in no-network engine configuration (replay mode)
                        if (turnedOn)
                        {
                            SoundTextPairMsg msg = new SoundTextPairMsg();
                            msg.dir = dir;
                            msg.soundFile = waveFileWriterFilename;
                            msg.textFile = textWriterFilename;
                            msg.userId = userId;

                            session.SendFiles(msg);

                            logger.DebugFormat("ProcessStartStop: {0} is sent", msg);
                        }
                        else
                        {
                            DeleteWriteFiles();
                        }
                    }
                    else
                    {
                        DeleteWriteFiles();
                    }
                }

                isRecordingStarted = isStarted;
            }
        }

        /// <summary>
        /// Generates a file name with the given extension
        /// </summary>
        /// <returns></returns>
        private string GetFileName(string extension)
        {
            DateTime utcNow = DateTime.Now;

            return string.Format(
                "{0}\\{1}s{2}ms_{3}_{4}." + extension,
                this.dir,
                utcNow.ToUniversalTime().ToFileTimeUtc(),
                utcNow.Millisecond,
                userId,
                session.GetDesktopId()
                );
        }

        /// <summary>
        /// Place data to record
        /// </summary>
        /// <param name="data">Audio or Text (or Boolean - start/stop switcher) data</param>
        public void Put(object data)
        {
            if (turnedOn)
            {
                // We don't protect a performance
                if (queue.Count > INPUT_QUEUE_SIZE_LIMIT)
                {
                    logger.Info("Not enough CPU or disk resources. Sound data was not recorder.");
                    return;
                }

                queue.Add(data);
            }
        }

        /// <summary>
        /// Gets free disk space available to the user.
        /// <seealso cref="http://msdn.microsoft.com/en-us/library/windows/desktop/aa364937.aspx"/>
        /// </summary>
        /// <param name="driveName">Path to disk (remember, last char must be '\') like C:\</param>
        /// <returns>Free disk space in bytes, or 0 on failure</returns>
        private ulong GetTotalFreeSpace(string driveName)
        {
            ulong freeBytesForUser;
            ulong totalNumOfBytes;
            ulong totalNumOfFreeBytes;

            bool ret = Win32Api.GetDiskFreeSpaceEx(
                driveName,
                out freeBytesForUser,
                out totalNumOfBytes,
                out totalNumOfFreeBytes);

            return ret ? freeBytesForUser : 0;
        }

        /// <summary>
        /// Start the thread
        /// </summary>
        public void Start()
        {
            if (canBeTurnedOn)
            {
                this.thread.Start();
                this.logger.Info("REC started");
            }
        }

        /// <summary>
        /// Stop the thread
        /// </summary>
        public void Stop()
        {
            this.logger.Info("REC stopping...");

            if (canBeTurnedOn)
            {
                this.thread.Interrupt();

                if (!this.thread.Join(SHUTDOWN_TERMINATION_TIMEOUT_MS))
                {
                    this.thread.Abort();
                    this.logger.Warn("REC engine thread terminated");
                }
                else
                {
                    this.logger.Info("REC engine stopped");
                }
            }
            else
            {
                this.logger.Info("REC was not started");
            }
        }
    }
}
