/*
 * Runs speech recognition for one client session on its own worker thread. Sound chunks, text
 * commands and shutdown notices from the session's threads go into one bounded queue. The worker
 * takes them in order, feeds 16-bit samples to the recognizer, starts and stops streams on
 * command, and sends partial and final recognized text back through the session. Partial text is
 * polled at most every 150 ms and sent only when it changed, while a final result is taken
 * whenever the recognizer reports one ready. State queries and early stop requests are handled on
 * the caller's thread, so they bypass the queue backlog.
 */
using System;
using System.Collections.Generic;
using ASRSDK = STC.SpeechRecognition;
using System.Threading;
using System.Text;
using WsCommands;
using System.Diagnostics;
using System.Collections.Concurrent;
using AsrServer.Protection;
using DictationUtils;
using log4net;

namespace AsrServer
{
    sealed class AsrEngineImpl : MyAsrEngine
    {
        /// <summary>
        /// Capacity of the input queue in items; once it is full, the blocking Add in PushText and
        /// NotifyShutdown waits until the worker takes an item.
        /// </summary>
        static readonly int INPUT_QUEUE_SIZE = 625;
        /// <summary>
        /// Sound is dropped above this fill level: (int)(625 * 0.95) = 593, so a chunk is added
        /// only while at most 593 items are queued, and the remaining slots stay open for commands
        /// and shutdown notices.
        /// </summary>
        static readonly int INPUT_QUEUE_SIZE_LIMIT = (int)(INPUT_QUEUE_SIZE * 0.95);
        /// <summary>
        /// Minimum gap between two partial-result polls in the worker loop.
        /// </summary>
        static readonly long GET_RESULT_TIMEOUT_MS = 150;
        /// <summary>
        /// Interval between pings the worker sends to the client; the check runs on every pass of
        /// the worker loop.
        /// </summary>
        static readonly long PING_TIMEOUT_MS = 25000;
        /// <summary>
        /// Minimum gap between two notices about missing CPU resources, so a long overload sends
        /// one message per minute instead of one per dropped chunk.
        /// </summary>
        static readonly long NO_CPU_RESOURCES_TIMEOUT_MS = 60000;

        ILog logger = LogManager.GetLogger(typeof(AsrEngineImpl));
        readonly Thread thread;
        readonly AsrSession session;
        readonly WrapPair wrapPair;
        Wrap currentWrap = null;
        /// <summary>
        /// Holds byte[] sound, string commands and ShutdownMessage items; the worker throws on any
        /// other type.
        /// </summary>
        readonly BlockingCollection<object> queue = new BlockingCollection<object>(INPUT_QUEUE_SIZE);
        readonly object flagsLock = new Object();
        bool isSpelling;
        bool isStopped;
        bool isLicenseProblem;
        /// <summary>
        /// Stream id of the last start command; final and partial texts are tagged with it.
        /// </summary>
        int currentStreamId = 0;
        bool upper;
		/// <summary>
		/// Last partial text sent, so an unchanged partial is not sent twice; it is cleared after
		/// each final result and on stream stop.
		/// </summary>
		string prevGetText = "";
        readonly Recorder recorder;
        /// <summary>
        /// Set by Stop and checked at the top of each loop pass, which ends the worker at its next
        /// pass even if the interrupt is not raised inside a wait.
        /// </summary>
        volatile bool stopThread;
        readonly string enginePrefix;
        readonly ProtectionData protectionData;
        /// <summary>
        /// Written by PushText on the caller's thread and read by the worker; sound is processed
        /// only while the token is below currentStreamId. The initial Int32.MinValue is below any
        /// other stream id, so nothing is skipped until an early stop arrives.
        /// </summary>
        volatile int stopToken = Int32.MinValue;
        readonly ISpeechQuality speechQuality = new SpeechQuality();
        ASRSDK.InputQuality inputQuality = ASRSDK.InputQuality.Null;
        /// <summary>
        /// Started at construction, so the first overload notice can be sent only after a minute
        /// has passed since the engine was created.
        /// </summary>
        readonly Stopwatch noCpuResourcesTimer = new Stopwatch();

        public AsrEngineImpl(AsrSession session, int engineNumber, WrapPair wrapPair, ServerSettings serverSettings)
        {
            speechQuality.dBLoudThreshold = serverSettings.DBLoudThreshold;
            speechQuality.dBQuietThreshold = serverSettings.DBQuietThreshold;
            speechQuality.InertiaToDown = serverSettings.InertiaToDown;
            speechQuality.InertiaToUp = serverSettings.InertiaToUp;

            this.session = session;
            this.wrapPair = wrapPair;
            currentWrap = wrapPair.main;
            // Remote endpoint id plus engine number, e.g. endpoint id X and engine 3 give X_3. It
            // names the logger, is passed to the recorder and is what ToString returns.
            enginePrefix = session.GetRemoteEndpointId() + "_" + engineNumber.ToString();
            logger = LogManager.GetLogger("ASR_ENG_"+enginePrefix);

            protectionData = AsrServer.Protection.Protect.Instance.ActivateProtectionDataSnapshot;
            logger.Info(protectionData);
            
            thread = new Thread(ThreadProc);
            // Recording is enabled only when a data path is configured.
            recorder = new Recorder(session, serverSettings.DataPath, AppUserData.instance.UserId, enginePrefix, !string.IsNullOrEmpty(serverSettings.DataPath));
            noCpuResourcesTimer.Start();
            logger.Info("Created ASR engine");
        }

        public override string ToString()
        {
            return enginePrefix;
        }

        Wrap CurrentEnginesWrap
        {
            get
            {
                return this.currentWrap;
            }
        }

        public bool SendingMode
        {
            set
            {
                recorder.SendingMode = value;
            }
        }

        public WrapPair getWrap()
        {
            return this.wrapPair;
        }
        
        public void Start()
        {
            recorder.Start();
            thread.Start();
            logger.Info("ASR engine started");
        }

        /// <summary>
        /// The interrupt wakes the worker from its 250 ms wait on the queue, and the flag stops it
        /// on its next pass. Join waits for the worker, so the recorder is stopped only after the
        /// worker's last Put. IsStopped turns true last; the pool uses it to skip releasing an
        /// engine that was already stopped.
        /// </summary>
        public void Stop()
        {
            logger.Info("ASR engine stopping...");
            thread.Interrupt();
            stopThread = true;
            thread.Join();
            logger.Info("ASR engine stopped");
            recorder.Stop();
            IsStopped = true;
        }

        public bool IsStopped
        {
            get
            {
                lock (flagsLock)
                {
                    return isStopped;
                }
            }
            private set
            {
                lock (flagsLock)
                {
                    isStopped = value;
                }
            }
        }

        public bool IsLicenseProblem
        {
            get
            {
                lock (flagsLock)
                {
                    return isLicenseProblem;
                }
            }
            private set
            {
                lock (flagsLock)
                {
                    isLicenseProblem = value;
                }
            }
        }

        /// <summary>
        /// Runs on the session's thread. When more than 593 items are waiting, the chunk is dropped
        /// instead of blocking the caller, and the user is told at most once per minute.
        /// </summary>
        public void PushData(byte[] data)
        {
            if( queue.Count > INPUT_QUEUE_SIZE_LIMIT )
            {
                if(noCpuResourcesTimer.ElapsedMilliseconds >= NO_CPU_RESOURCES_TIMEOUT_MS)
                {
                    logger.Warn("Not enough CPU resources. Sound data ignored.");
                    noCpuResourcesTimer.Restart();
                    session.SendText(MessageWrapper.serialize(new MessageForUser(VocoProjectResources.Resources.NoCpuResources)));
                }
            }
            else
            {
                queue.Add(data);
            }
        }
        /// <summary>
        /// STATE queries are answered at once with the queue fill percentage instead of being
        /// queued, e.g. 300 waiting items give (int)(100.0 * 300 / 625) = 48. Every other message
        /// goes to the worker in order.
        /// </summary>
        public void PushText(string text)
        {
            MessageWrapper.MessageType tp = MessageWrapper.getMessageType(text);
            if(tp == MessageWrapper.MessageType.STATE)
            {
                MessageState msgSrc = MessageWrapper.deserialize<MessageState>(text);
                int percent = (int)(100.0 * queue.Count / INPUT_QUEUE_SIZE);
                MessageState msgDst = new MessageState(msgSrc.seq, percent);
                logger.DebugFormat("State: {0}", msgDst);
                session.SendText(MessageWrapper.serialize(msgDst));
                logger.DebugFormat("State send: {0}", msgDst);
            } 
            else
            {
                queue.Add(text);

                if (tp == MessageWrapper.MessageType.START_STOP_STREAM)
                {
                    MessageStream msg = MessageWrapper.deserialize<MessageStream>(text);
                    // A stop that need not wait for processing sets the token at once, before the
                    // queued command reaches the worker. Sound for that stream still in the queue
                    // is then skipped, because its id is no longer above the token. Example: while
                    // stream 7 runs the token becomes 7, and 7 < 7 fails, so the backlog is
                    // discarded until a start with id 8 sets currentStreamId to 8.
                    if (!msg.waitUntilProcess && !msg.isStart)
                    {
                        logger.DebugFormat("Stop token '{0}' was set", msg.streamId);
                        stopToken = msg.streamId;
                    }
                }
            }
        }

        /// <summary>
        /// The notice goes through the queue, so it reaches the client after anything already
        /// queued.
        /// </summary>
        public void NotifyShutdown(string userMsg)
        {
            queue.Add(new ShutdownMessage(userMsg));
        }

        /// <summary>
        /// Worker loop: it sends the ready message, then takes one item at a time with a 250 ms
        /// timeout. An interrupt or timeout ends the loop after stopping the running stream. A
        /// license error closes the session, and any other error is handed to the bug reporter.
        /// </summary>
        void ThreadProc()
        {
            logger.Info("ASR engine's thread started");
            try
            {
                sendReady();

                Stopwatch resultTimer = new Stopwatch(); resultTimer.Start();
                Stopwatch pingTimer = new Stopwatch(); pingTimer.Start();
                while (true)
                {
                    if (stopThread)
                    {
                        throw new ThreadInterruptedException("by Stop");
                    }

                    object item;
                    // A timeout returns false; the loop then only checks the ping timer, so pings
                    // continue while no data arrives.
                    bool success = queue.TryTake(out item, 250);
                    if (success)
                    {
                        if (item != null)
                        {
                            if (item is byte[])
                            {
                                // Sound that arrives while no stream is started, or after an early
                                // stop of the current stream, is dropped without reaching the
                                // recognizer or the recorder.
                                if (CurrentEnginesWrap.Started && stopToken < currentStreamId)
                                {
                                    byte[] b = (byte[])item;
                                    ProcessSound(b);

                                    // A partial result is read only when 150 ms have passed since
                                    // the last read and no final result is pending; a pending
                                    // final result is taken just below.
                                    if (resultTimer.ElapsedMilliseconds >= GET_RESULT_TIMEOUT_MS &&
                                             CurrentEnginesWrap.asrEngine.IsResultReadyToBeTaken(CurrentEnginesWrap.grammarIndex) == false)
                                    {
                                        resultTimer.Restart();
                                        string resultText;
                                        List<AsrSdkWord> currentWords = GetCurrentText(false, out resultText);
                                        // Empty or unchanged partials are not sent.
                                        if ( resultText.Length > 0 && resultText.Equals(prevGetText) == false )
                                        {
                                            SendText(resultText, currentStreamId, false, currentWords);
                                            prevGetText = resultText;
                                        }
                                    }
                                }
                            }
                            else if (item is string)
                            {
                                string str = (string)item;
                                logger.DebugFormat("Incoming cmd: {0}", str);
                                OnTextMessage(str);
                            }
                            else if (item is ShutdownMessage)
                            {
                                ShutdownMessage msg = (ShutdownMessage)item;
                                logger.InfoFormat("Shutdown message: '{0}'", msg.msg);
                                session.SendText(MessageWrapper.serialize(new MessageForUser(msg.msg)));
                            }
                            else
                            {
                                throw new ArgumentException("Wrong object type: " + item.GetType());
                            }
                        }

                        // Checked after every item taken, so a final result goes out as soon as
                        // the recognizer reports it, tagged with the current stream id.
                        if (CurrentEnginesWrap.Started)
                        {
                            if (CurrentEnginesWrap.asrEngine.IsResultReadyToBeTaken(CurrentEnginesWrap.grammarIndex))
                            {
                                string resultText;
                                List<AsrSdkWord> currentWords = GetCurrentText(true, out resultText);
                                SendText(resultText, currentStreamId, true, currentWords);
                                prevGetText = "";
                            }
                        }
                    }

                    if (pingTimer.ElapsedMilliseconds >= PING_TIMEOUT_MS)
                    {
                        logger.Debug("Ping is sending");
                        session.SendText(MessageWrapper.serialize(new MessagePing("AsrEngineImpl", true)));
                        pingTimer.Restart();
                    }
                }
            }
            catch (Exception e)
            {
                // Stop ends the loop through ThreadInterruptedException. The running stream is
                // stopped, so the wrap is left stopped for a replacement engine that may reuse it.
                if (e is ThreadInterruptedException || e is TimeoutException)
                {
                    if (e is ThreadInterruptedException)
                    {
                        logger.Debug("ASR engine's thread interrupted");
                    }
                    else
                    {
                        logger.Debug("ASR engine's thread interrupted by ", e);
                    }
                    try
                    {
                        if (CurrentEnginesWrap.SetStarted(false))
                        {
                            logger.DebugFormat("ASR engine stopped");
                        }
                        else
                        {
                            logger.DebugFormat("ASR engine was not started");
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else if (e is ASRSDK.ASRProtectionException)
                {
                    // Sets IsLicenseProblem before closing the session, and puts the recognizer's
                    // error text into the user message.
                    ASRSDK.ASRProtectionException ae = (ASRSDK.ASRProtectionException)e;
                    logger.ErrorFormat("HASP error: ASRError='{0}' ASRErrorCode='{1}'", ae.ASRError, ae.ASRErrorCode);
                    IsLicenseProblem = true;
                    session.SendAndClose(string.Format(VocoProjectResources.Resources.LicenseNotFound, ae.ASRError));
                }
                else
                {
                    logger.Error("ASR engine's thread error: ", e);
                    // Unexpected errors, including a wrong item type or an odd-sized sound chunk,
                    // end here.
                    BugReporter.Instance.Terminate(e);
                }
            }
            logger.Info("ASR engine's thread stopped");
        }

        /// <summary>
        /// Every text goes to the client tagged with the given stream id; only final texts are also
        /// written to the recorder, one per line.
        /// </summary>
        void SendText(string text, int streamId, bool isFinal, List<AsrSdkWord> list)
        {
            MessageText msg = new MessageText(text, streamId, isFinal, list);
            session.SendText(MessageWrapper.serialize(msg));
            if (isFinal)
            {
                recorder.Put(text + "\n");
            }
        }

        /// <summary>
        /// Partial reads call GetResult and final reads call TakeResult. Words are joined with
        /// single spaces, e.g. words 'a' and 'b' give 'a b', and each word is also copied into the
        /// returned list. An empty hypothesis gives an empty string and an empty list.
        /// </summary>
        List<AsrSdkWord> GetCurrentText(bool takeResult, out string resultTextString)
        {
            List<AsrSdkWord> currentWords = new List<AsrSdkWord>();
            ASRSDK.ASRResult result = !takeResult ? CurrentEnginesWrap.asrEngine.GetResult(CurrentEnginesWrap.grammarIndex,false) :
                                                    CurrentEnginesWrap.asrEngine.TakeResult(CurrentEnginesWrap.grammarIndex);
            StringBuilder resultText = new StringBuilder();
            ASRSDK.ASR_Hypothesis resultH = result.GetWordsResult();
            if (resultH != null && resultH.Words != null)
            {
                for (int i = 0; i < resultH.Words.Length; i++)
                {
                    ASRSDK.ASR_ResultWord resultWord = resultH.Words[i];
                    currentWords.Add(CreateAsrSdkWord(resultWord));
                    if (resultText.Length > 0)
                    {
                        resultText.Append(" ");
                    }
                    // When upper is set, only the first word gets an upper-case first letter, and
                    // the flag is cleared. The word is changed after it was copied into the list,
                    // so the list keeps the original case while the text gets the capital.
                    if (upper)
                    {
                        StringBuilder sb = new StringBuilder(resultWord.Text);
                        sb[0] = Char.ToUpper(sb[0]);
                        resultWord.Text = sb.ToString();
                        upper = false;
                    }
                    resultText.Append(resultWord.Text);
                }
            }
            resultTextString = resultText.ToString();
            if (takeResult)
            {
                logger.DebugFormat("Text '{0}' takeResult='{1}'", resultTextString, takeResult);
            } 
            else
            {
                if (resultTextString.Length > 0)
                {
                    logger.DebugFormat("Text '{0}' takeResult='{1}'", resultTextString, takeResult);
                }
            }
            return currentWords;
        }

        /// <summary>
        /// Field-by-field copy into the protocol's word type. EndSentence is converted by enum
        /// cast, so both enums must keep matching numeric values.
        /// </summary>
        AsrSdkWord CreateAsrSdkWord(ASRSDK.ASR_ResultWord source)
        {
            AsrSdkWord target = new AsrSdkWord();
            target.Begin = source.Begin;
            target.DictorNum = source.DictorNum;
            target.EndSentence = (AsrSdkWord.TypeOfStops)source.EndSentence;
            target.Index = source.Index;
            target.Length = source.Length;
            target.ProbabilityNorm = source.ProbabilityNorm;
            target.Text = source.Text;
            return target;
        }

        /// <summary>
        /// Checks protection state, converts the raw bytes to 16-bit samples, feeds them to the
        /// recognizer, reports loudness changes and records the raw bytes.
        /// </summary>
        void ProcessSound(byte[] byteArray)
        {
            Single score = 0;
            AsrServer.Protection.Protect.Instance.CheckConnection();

            var protectionData = AsrServer.Protection.Protect.Instance.ActivateProtectionDataSnapshot;
            var random = new Random();
            // The process exits when the protection snapshot has no update time or is older than a
            // limit drawn on each call between two and four minutes (random.Next(3) gives 0 to 2).
            if (!protectionData.m_LastUpdateTimestamp.HasValue || protectionData.m_LastUpdateTimestamp < DateTime.Now.AddMinutes(-1 * (2 + random.Next(3))))
            {
                logger.Debug("Protection error - 2.");
                Environment.Exit(-1000);
            }
            // Each sample is two bytes, so an odd length cannot be split into samples; the
            // exception ends the worker through the generic error path.
            if ((byteArray.Length & 1) != 0)
            {
                throw new ArgumentException("Sound message size must be even for ASR Engine");
            }
            // For example, 3200 bytes give 1600 samples. An empty chunk returns here without
            // feeding the recognizer or the recorder.
            int samples = byteArray.Length / 2;
            if (samples == 0 || byteArray.Length == 0)
            {
                logger.WarnFormat("ProcessSound samples = '{0}' length = '{1}'", samples, byteArray.Length);
                return;
            }
            short[] doubleByteArray = new short[samples];
            // Raw byte copy, so the samples take the machine's byte order.
            Buffer.BlockCopy(byteArray, 0, doubleByteArray, 0, byteArray.Length);
            CurrentEnginesWrap.asrEngine.Process(doubleByteArray, ref score);
            // Оценка громкости речи уходит клиенту, когда меняется; в паузе оценки нет
            ASRSDK.SpeechState speechState = CurrentEnginesWrap.asrEngine.GetSpeechState();
            ASRSDK.InputQuality quality = speechQuality.Calc(doubleByteArray, speechState);
            if (speechState == ASRSDK.SpeechState.Speech && quality != inputQuality)
            {
                inputQuality = quality;
                sendMikeLevel(quality);
            }

            recorder.Put(byteArray);
        }

        /// <summary>
        /// Only stream start/stop and ping commands have an effect here; other types are ignored.
        /// </summary>
        void OnTextMessage(string text)
        {
            MessageWrapper.MessageType type = MessageWrapper.getMessageType(text);
            switch (type)
            {
                case MessageWrapper.MessageType.START_STOP_STREAM:
                    {
                        MessageStream msg = MessageWrapper.deserialize<MessageStream>(text);
                        ProcessMessageStream(msg);
                    }
                        break;
                case MessageWrapper.MessageType.PING:
                    {
                        MessagePing ping = MessageWrapper.deserialize<MessagePing>(text);
                        // Client pings are echoed back unchanged; transport-level pings are not
                        // answered.
                        if(ping.isTransportPing == false)
                        {
                            session.SendText(MessageWrapper.serialize(ping));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A start always leaves the recognizer started for the new id, whatever the previous
        /// state. A stop finishes the stream only if it was running, and only then acknowledges it
        /// to the client.
        /// </summary>
        void ProcessMessageStream(MessageStream msg)
        {
            if (msg.isStart)
            {
                if (currentStreamId == msg.streamId)
                {
                    logger.DebugFormat("ProcessMessageStream: start: streamIDs are equal to '{0}', isSpelling='{1}'", currentStreamId, isSpelling);
                }
                // Stopping first and then starting restarts recognition even when the previous
                // stream was never stopped; each unexpected return is only logged.
                if (CurrentEnginesWrap.SetStarted(false))
                {
                    logger.WarnFormat("ProcessMessageStream (1): was not stopped '{0}'", currentStreamId);
                }
                if (CurrentEnginesWrap.SetStarted(true) == false)
                {
                    logger.WarnFormat("ProcessMessageStream (2): was not stopped '{0}'", currentStreamId);
                }
                // From here on, queued sound passes the stop-token check again as long as this id
                // is above the token.
                currentStreamId = msg.streamId;
                speechQuality.Init();
                sendMessageStream(true, msg.streamId);
            }
            else
            {
                // A mismatched id is only logged; the running stream is stopped anyway, and the
                // acknowledgment carries the id from the message.
                if (currentStreamId != msg.streamId)
                {
                    logger.WarnFormat("ProcessMessageStream: stop: streamIDs are NOT equal: currentStreamId='{0}' != msg='{1}'", currentStreamId, msg.streamId);
                }
                if (CurrentEnginesWrap.SetStarted(false) == false)
                {
                    logger.WarnFormat("ProcessMessageStream (3): stream is not started '{0}'", currentStreamId);
                }
                else
                {
                    logger.Debug("ProcessMessageStream: stopped");
                    if (CurrentEnginesWrap.asrEngine.IsResultReadyToBeTaken(CurrentEnginesWrap.grammarIndex))
                    {
                        string resultText;
                        List<AsrSdkWord> currentWords = GetCurrentText(true, out resultText);
                        // Unlike in the worker loop, an empty final result is not sent on stop.
                        if (resultText.Length > 0)
                        {
                            SendText(resultText, currentStreamId, true, currentWords);
                        }
                    }
                    prevGetText = "";
                    sendMessageStream(false, msg.streamId);
                }
            }
        }

        void sendMessageStream(bool isStarted, int streamId)
        {
            MessageStream msg = new MessageStream(isStarted, streamId, isSpelling, false);
            session.SendText(MessageWrapper.serialize(msg));
            // Also marks the start or stop in the recording.
            recorder.Put(isStarted);
        }

        /// <summary>
        /// Sent once when the worker starts; it carries the protection snapshot taken when the
        /// engine was built.
        /// </summary>
        void sendReady()
        {
            MessageReady msg = new MessageReady(protectionData);
            session.SendText(MessageWrapper.serialize(msg));
        }

        /// <summary>
        /// TooLoud maps to LoudSpeech, TooQuiet to QuietSpeech, and any other quality to
        /// NormalSpeech.
        /// </summary>
        void sendMikeLevel(ASRSDK.InputQuality inputQuality)
        {
            WsCommands.MessageMikeLevel.MikeLevel mikeLvl = inputQuality == ASRSDK.InputQuality.TooLoud ? MessageMikeLevel.MikeLevel.LoudSpeech
                : inputQuality == ASRSDK.InputQuality.TooQuiet ? MessageMikeLevel.MikeLevel.QuietSpeech : MessageMikeLevel.MikeLevel.NormalSpeech;
            MessageMikeLevel msg = new MessageMikeLevel(mikeLvl);
            session.SendText(MessageWrapper.serialize(msg));
        }
    }
}
