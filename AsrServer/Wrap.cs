/*
 * Wraps an ASR engine with start/stop and dispose flags so repeated calls do nothing; WrapPair
 * owns one main Wrap and disposes it once.
 */
using System;
using STC.SpeechRecognition;

namespace AsrServer
{
    internal sealed class Wrap : IDisposable
    {
        public bool Started{ get{ return isStarted;}}
        /// <summary>
        /// BeginStream or EndStream is called only on a real state change, returning true; it
        /// returns false when already in the requested state.
        /// </summary>
        public bool SetStarted(bool value){ if (value != isStarted){ if (value){ asrEngine.BeginStream(true);} else{ asrEngine.EndStream();} isStarted = value; return true;} return false;}
        public void Dispose(){ if (!isDisposed){ asrEngine.Dispose(); isDisposed = true;}}
        private bool isStarted;
        private bool isDisposed;
        public int grammarIndex = 0;
        public ASRGrammarWrap grammar;
        public ASREngine asrEngine;
    }
    internal sealed class WrapPair : IDisposable
    {
        public void Dispose(){ if (!isDisposed){ main.Dispose(); isDisposed = true;}}
        private bool isDisposed;
        public Wrap main = null;
    }
}
