namespace AsrServer
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Simplest ASR's engine provider
    /// </summary>
    internal sealed class FixedEnginePoolImpl : AsrEnginePoolTemplate
    {
        /// <summary>
        /// FIFO
        /// </summary>
        private readonly Queue<WrapPair> wrapList = new Queue<WrapPair>();

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="settings"></param>
        public FixedEnginePoolImpl(ServerSettings settings, bool sendingMode, Grammar grammar)
            : base(settings, sendingMode, grammar)
        {
            // engines creation
            for (int ii = 0; ii < MaxEngines; ii++)
            {
                // Engines are all created up front. If any one fails, the process is killed, so
                // the server never starts with fewer than MaxEngines engines.
                if (!this.AddEngine(ii))
                {
                    this.logger.FatalFormat("Cannot create more than {0} of {1} engines.", ii, MaxEngines);
                    // Kill ends the process at once, so no later startup code and no dispose logic
                    // runs for engines already queued.
                    Process.GetCurrentProcess().Kill();
                }
            }

            // This is reached only when every engine from 0 to MaxEngines - 1 was created and
            // queued.
            this.logger.InfoFormat("Done: created '{0}' ASR engines", MaxEngines);
        }

        /// <summary>
        /// Creates a new engine with checking for free licenses and then put to engine queue ready for work
        /// </summary>
        private bool AddEngine(int i)
        {
            // A null result means the engine could not be created, and nothing is queued.
            WrapPair wp = this.CreateEngine(i);
            if (wp == null)
            {
                return false;
            }

            this.wrapList.Enqueue(wp);
            return true;
        }

        /// <summary>
        /// <see cref="AsrEnginePoolTemplate.GetNewEngine(int)"/>
        /// </summary>
        protected override WrapPair GetNewEngine(int engineNumber)
        {
            // An empty queue gives null, so callers must handle having no free engine at that
            // moment.
            if (this.wrapList.Count > 0)
            {
                return this.wrapList.Dequeue();
            }

            return null;
        }

        /// <summary>
        /// <see cref="AsrEnginePoolTemplate.ReleaseEngineHook"/>
        /// </summary>
        protected override bool ReleaseEngineHook(AsrEngineImpl engine)
        {
            // let's check is engine applicable or not
            if (engine.IsLicenseProblem)
            {
                // trying to create a new engine
                this.logger.WarnFormat("Engine '{0}' has problems with HASP. It will be disposed.", engine);
                engine.getWrap().Dispose();
                this.logger.InfoFormat("Engine '{0}' was disposed. Trying to create a new one instead...", engine);
                // The replacement's index lies outside the 0..MaxEngines-1 range used at startup.
                // If creation fails, the pool stays one engine smaller from then on.
                if (!this.AddEngine(MaxEngines + 1))
                {
                    this.logger.WarnFormat("Cannot create a new engine instead of '{0}'. Now the server has less engines for using.", engine);
                }
                else
                {
                    this.logger.Info("A new engine was created and added to the pool.");
                }

                // has problem - drop
                return false;
            }

            // need to enqueue engine
            this.wrapList.Enqueue(engine.getWrap());
            return false;
        }

        /// <summary>
        /// <see cref="AsrEnginePoolTemplate.DisposeEngines"/>
        /// </summary>
        protected override void DisposeEngines()
        {
            // Only engines that are queued right now are disposed. Engines handed out by
            // GetNewEngine are not in the queue.
            foreach (var wp in wrapList)
            {
                wp.Dispose();
            }
        }
    }
}
