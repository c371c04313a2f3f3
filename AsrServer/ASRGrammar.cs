/*
 * Keeps one shared recognition grammar for all engines and counts how many engines hold it.
 * GetGrammar builds the grammar on first need, or uses the one built at startup, and adds a
 * holder. ReleaseGrammar checks the instance and removes a holder; when none are left and dynamic
 * allocation is set, it disposes the grammar so the next GetGrammar builds it again. Both run
 * under one lock, so creation, counting and disposal never interleave. Loading tries the user's
 * theme first and falls back to the system theme.
 */
using System;
using ASRSDK = STC.SpeechRecognition;
using DictationUtils;
using log4net;

namespace AsrServer
{
    sealed class Grammar
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(Grammar));
        readonly ServerSettings settings;
        ASRSDK.ASRGrammarWrap asrGrammarWrap = null;
        /// <summary>
        /// Number of GetGrammar calls not yet matched by ReleaseGrammar; a grammar loaded at
        /// startup sits here with zero holders until the first GetGrammar.
        /// </summary>
        int clientCount = 0;
        readonly object locker = new object();

        /// <summary>
        /// With LoadThemeOnStartup the grammar is loaded here, so a load failure surfaces at
        /// construction instead of on the first client.
        /// </summary>
        public Grammar(ServerSettings settings)
        {
            this.settings = settings;
            if (settings.LoadThemeOnStartup)
            {
                CreateGrammar();
                logger.Debug("Grammar was created during start");
            }
        }

        /// <summary>
        /// Returns the same instance to every caller while it lives. If CreateGrammar throws, the
        /// count is not raised and the exception reaches the caller; the next call tries to build
        /// again.
        /// </summary>
        public ASRSDK.ASRGrammarWrap GetGrammar()
        {
            lock (locker)
            {
                if (asrGrammarWrap == null)
                {
                    CreateGrammar();
                }
                clientCount++;
                logger.DebugFormat("GetGrammar: Grammar has '{0}' clients", clientCount);
                return asrGrammarWrap;
            }
        }

        public void ReleaseGrammar(ASRSDK.ASRGrammarWrap grammar2release)
        {
            lock (locker)
            {
                // Only the live instance can be released; a grammar that was disposed and then
                // rebuilt counts as a wrong instance.
                if (ReferenceEquals(asrGrammarWrap, grammar2release) == false)
                {
                    throw new ApplicationException("Wrong grammar instance");
                }

                // Rejects a release without a matching GetGrammar, which would otherwise drive the
                // count below zero.
                if (clientCount <= 0)
                {
                    throw new ApplicationException("No grammar's client found");
                }

                clientCount--;
                logger.DebugFormat("ReleaseGrammar: Grammar has '{0}' clients", clientCount);

                // Without ThemeDynamicAllocation the grammar stays loaded at zero holders and is
                // reused by the next GetGrammar.
                if (clientCount == 0 && settings.ThemeDynamicAllocation)
                {
                    DeleteGrammar();
                }
            }
        }

        /// <summary>
        /// Called from the constructor and from GetGrammar under the lock. The profile and theme
        /// paths may contain environment variables such as %NAME%, which are expanded before use.
        /// </summary>
        void CreateGrammar()
        {
            var factory = Utils.GetFactory();
            logger.InfoFormat("ASR SDK version '{0}'", factory.GetEngineVersion());
            asrGrammarWrap = factory.CreateASRGrammar(Environment.ExpandEnvironmentVariables(settings.Profile), 
                                                      HardcodedSettings.DEFAULT_SAMPLE_RATE);
            logger.DebugFormat("Grammar object created");
            try
            {
                // An empty UserTheme selects the system theme directly; any other value is tried
                // first, with the system theme as the fallback.
                if (settings.UserTheme.Equals(string.Empty))
                {
                    asrGrammarWrap.Load(Environment.ExpandEnvironmentVariables(settings.Theme));
                    logger.InfoFormat("Grammar loaded");
                }
                else
                {
                    try
                    {
                        logger.InfoFormat("Loading user's theme '{0}'...", settings.UserTheme);
                        asrGrammarWrap.Load(Environment.ExpandEnvironmentVariables(settings.UserTheme));
                        logger.InfoFormat("Users's theme loaded");
                    }
                    catch (Exception e)
                    {
                        // A user-theme failure is logged and reported but not thrown, so the
                        // client still gets a grammar built from the system theme; a failure of
                        // that fallback goes to the outer catch.
                        logger.Error("Cannot load user's theme", e);
                        BugReporter.Instance.JustReport(e);
                        logger.InfoFormat("Loading system's theme...");
                        asrGrammarWrap.Load(Environment.ExpandEnvironmentVariables(settings.Theme));
                        logger.InfoFormat("Grammar loaded");
                    }
                }
            }
            catch (Exception)
            {
                // незагруженная грамматика не остаётся для следующих клиентов: её создадут заново
                DeleteGrammar();
                throw;
            }
        }

        /// <summary>
        /// Expects a live instance; afterwards the null field makes the next GetGrammar create a
        /// new grammar.
        /// </summary>
        void DeleteGrammar()
        {
            asrGrammarWrap.Dispose();
            asrGrammarWrap = null;
            logger.Debug("Grammar deleted");
        }
    }
}
