/*
 * Base for engine pools: it maps each client session to its own recognition engine under one lock
 * and caps the number of engines at the configured count. A new session with the same desktop id
 * as a live one takes over that session's recognizer and grammar, and the old session is closed.
 * Subclasses decide how recognizer pairs are obtained, what happens on release and how remaining
 * ones are disposed; CreateEngine builds a pair holding one reference to the shared grammar.
 * Shutdown refuses new sessions, waits until every running engine is released, then disposes
 * engines.
 */
using System;
using ASRSDK = STC.SpeechRecognition;
using System.Collections.Generic;
using System.Linq;
using DictationUtils;
using VocoProjectResources;
using log4net;

namespace AsrServer
{
    abstract class AsrEnginePoolTemplate : AsrEnginePool
    {
        readonly ASRSDK.ASRConfig.PunctuationDetectorTypes punctuationDetectorType;
        readonly ServerSettings settings;
        bool sendingMode;
        /// <summary>
        /// Non-null once Shutdown has started; it counts released engines down to zero.
        /// </summary>
        System.Threading.CountdownEvent disposeEvent = null;
        /// <summary>
        /// Engines currently counted against MaxEngines; a takeover keeps the count, since the old
        /// engine's slot passes to the new session.
        /// </summary>
        int currentEnginesCount = 0;
        readonly Grammar grammar;

        protected readonly ILog logger;

        private readonly int maxEngines;

        protected int MaxEngines { get { return maxEngines; } }
        /// <summary>
        /// Returns null when no license is available for another engine.
        /// </summary>
        protected abstract WrapPair GetNewEngine(int engineNumber);
        /// <summary>
        /// Returning true makes ReleaseEngine drop the engine's reference to the shared grammar.
        /// </summary>
        protected abstract bool ReleaseEngineHook(AsrEngineImpl engine);
        protected abstract void DisposeEngines();

        /// <summary>
        /// One engine per session; also searched by desktop id for takeovers.
        /// </summary>
        private readonly Dictionary<AsrSession, AsrEngineImpl> map = new Dictionary<AsrSession, AsrEngineImpl>();
        private readonly object locker = new object();

        readonly ASRSDK.ASRSDKFactoryWrap factory;

        protected AsrEnginePoolTemplate(ServerSettings settings, bool sendingMode, Grammar grammar)
        {
            this.logger = LogManager.GetLogger(GetType());
            this.settings = settings;
            this.sendingMode = sendingMode;
            this.maxEngines = settings.EngineCount;
            this.grammar = grammar;
            this.factory = Utils.GetFactory();
            punctuationDetectorType = ASRSDK.ASRConfig.PunctuationDetectorTypes.AddSoftConfidence;
        }

        /// <summary>
        /// Returns null with a user message when the server is stopping, no slot is free or no
        /// license is found. A session already in the map is a caller error.
        /// </summary>
        public MyAsrEngine GetFreeEngine(AsrSession session, out string userMessage)
        {
            userMessage = String.Empty;
            lock (locker)
            {
                if (disposeEvent != null)
                {
                    userMessage = Resources.ServerIsStopping;
                    logger.WarnFormat("{0}: {1} {2}", userMessage, MaxEngines, session);
                    return null;
                }
                if (map.ContainsKey(session))
                {
                    throw new ArgumentException("Session " + session + " is already registered.");
                }
                return GetFreeEngineImpl(session, out userMessage);
            }
        }

        private MyAsrEngine GetFreeEngineImpl(AsrSession session, out string userMessage)
        {
            userMessage = String.Empty;

            // FirstOrDefault on the dictionary yields a pair with null key and value when nothing
            // matches, which the comparison below treats as not found.
            var existing = map.FirstOrDefault(entry => entry.Key.GetDesktopId().Equals(session.GetDesktopId()));
            if (!existing.Equals(new KeyValuePair<AsrSession, AsrEngineImpl>()))
            {
                logger.InfoFormat("Found session {0} to be replaced.", existing.Key);
                map.Remove(existing.Key);
                // The old engine is stopped before its wrap is handed over, so its worker no
                // longer feeds the recognizer. Its later ReleaseEngine call finds it stopped and
                // does nothing.
                existing.Value.Stop();
                existing.Key.SendAndClose(Resources.AnotherAppTookLicense);
                logger.InfoFormat("Stopped '{0}' engine of '{1}' for {2}", currentEnginesCount, MaxEngines, existing.Key);
                // The new engine reuses the old wrap pair, so no new recognizer or grammar
                // reference is made and currentEnginesCount is unchanged; the current count serves
                // as engine number.
                var engine = new AsrEngineImpl(session, currentEnginesCount, existing.Value.getWrap(), settings);
                engine.SendingMode = sendingMode;
                engine.Start();
                map[session] = engine;
                logger.InfoFormat("Recreated {0} engine of {1} for {2}", currentEnginesCount, MaxEngines, session);
                return engine;
            }

            // The limit is reached on equality, e.g. EngineCount 4 with four engines running; the
            // takeover path above never reaches this check.
            if (currentEnginesCount == MaxEngines)
            {
                userMessage = Resources.ServerNoFreeLicense;
                logger.WarnFormat("{0}: {1} {2}", userMessage, MaxEngines, session);
                return null;
            }

            // Engine numbers start at 1 for the first engine.
            var engines = GetNewEngine(currentEnginesCount + 1);
            if (engines == null)
            {
                userMessage = Resources.ServerWrongLicenseNumber;
                return null;
            }

            AsrEngineImpl engineImpl = new AsrEngineImpl(session, currentEnginesCount + 1, engines, settings);
            engineImpl.SendingMode = sendingMode;
            engineImpl.Start();
            map[session] = engineImpl;
            currentEnginesCount++;
            if (disposeEvent != null)
            {
                disposeEvent.AddCount();
            }
            logger.InfoFormat("Created {0} engine of {1} for {2}", currentEnginesCount, MaxEngines, session);
            return engineImpl;
        }

        /// <summary>
        /// Looks the engine up by session, not by the passed instance, which is used only for its
        /// IsStopped flag. An engine stopped by a takeover is skipped, since its map entry was
        /// already removed and its wrap lives on in the new engine.
        /// </summary>
        public void ReleaseEngine(AsrSession session, MyAsrEngine providedEngine)
        {
            AsrEngineImpl engine = null;
            AsrEngineImpl castedEngine = (AsrEngineImpl)providedEngine;
            lock (locker)
            {
                if (!castedEngine.IsStopped)
                {
                    try
                    {
                        engine = map[session];
                        map.Remove(session);
                        engine.Stop();
                        logger.InfoFormat("Released {0} engine of {1} for {2}", currentEnginesCount, MaxEngines, session);
                        currentEnginesCount--;

                        if (disposeEvent != null)
                        {
                            disposeEvent.Signal();
                        }

                        // The grammar reference is released only when the hook returns true; a
                        // hook returning false leaves the reference with the recognizer.
                        if (ReleaseEngineHook(engine))
                        {
                            grammar.ReleaseGrammar(engine.getWrap().main.grammar);
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                        // A session that is not in the map leaves everything unchanged, because
                        // the lookup throws before the removal.
                        throw new ApplicationException("Cannot find session " + session);
                    }
                }
                else
                {
                    logger.DebugFormat("Session {0} was deleted during session recreation", session);
                }
            }
        }

        /// <summary>
        /// The value applies to engines created later and is pushed to every running engine.
        /// </summary>
        public bool SendingMode
        {
            set
            {
                this.sendingMode = value;
                lock (locker)
                {
                    foreach (KeyValuePair<AsrSession, AsrEngineImpl> entry in map)
                    {
                        entry.Value.SendingMode = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once; the wait runs on a new thread. Once the countdown exists, GetFreeEngine
        /// refuses new sessions, and each ReleaseEngine signals it. After the last running engine
        /// is released, DisposeEngines runs under the lock. With no engines running, the countdown
        /// starts at zero and the wait returns immediately.
        /// </summary>
        public void Shutdown()
        {
            var thread = new System.Threading.Thread(
                () =>
                    {
                        lock (locker)
                        {
                            disposeEvent = new System.Threading.CountdownEvent(currentEnginesCount);
                        }
                        disposeEvent.Wait();
                        lock (locker)
                        {
                            DisposeEngines();
                        }
                    });
            
            thread.Start();
        }

        /// <summary>
        /// Each running engine queues the message, and its worker sends it to its client.
        /// </summary>
        public void NotifyShutdown(string userMsg)
        {
            logger.Debug("NotifyShutdown...");
            lock (locker)
            {
                foreach (KeyValuePair<AsrSession, AsrEngineImpl> entry in map)
                {
                    logger.Debug("NotifyShutdown for client...");
                    entry.Value.NotifyShutdown(userMsg);
                }
            }
            logger.Debug("NotifyShutdown done.");
        }

        /// <summary>
        /// Builds one recognizer with the configured profile and punctuation mode, initializes its
        /// decoder at the default sample rate and adds the shared grammar, whose holder count rises
        /// through GetGrammar. A protection error returns null, which the caller reports as a wrong
        /// license number; other errors propagate.
        /// </summary>
        protected WrapPair CreateEngine(int engineNumber)
        {
            try
            {
                var engines = new WrapPair();

                var wrap = new Wrap();
                wrap.asrEngine = factory.CreateASREngine(Environment.ExpandEnvironmentVariables(settings.Profile), ASRSDK.ASR_Mode.ASR_MODE_STANDARD);
                wrap.asrEngine.GetConfig().PunctuationDetectorType = punctuationDetectorType;
                logger.DebugFormat("Engine {0} created", engineNumber);

                wrap.asrEngine.InitDecoder(HardcodedSettings.DEFAULT_SAMPLE_RATE);
                logger.DebugFormat("Engine {0}'s decoder initialized", engineNumber);
                wrap.grammar = grammar.GetGrammar();
                logger.DebugFormat("Engine {0}'s grammar set", engineNumber);
                wrap.grammarIndex = wrap.asrEngine.AddGrammar(wrap.grammar);
                logger.InfoFormat("Engine {0}'s grammar added", engineNumber);

                engines.main = wrap;

                var grammarInfo = wrap.grammar.GetGrammarInfo(false);
                logger.InfoFormat("Engine {0} created: '{1}'\n'{2}'", engineNumber, wrap.asrEngine.GetProfileInfo(), grammarInfo.ToString(false));
                return engines;
            }
            catch (ASRSDK.ASRProtectionException e)
            {
                logger.Debug("No license", e);
                return null;
            }
        }
        
    }
}
