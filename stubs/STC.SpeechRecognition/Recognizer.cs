// Plain stand-in for the vendor's speech recognizer (STC.SpeechRecognition), which cannot be had:
// the members the ASR server calls. Its engine takes the sound, tells the speech state of the block it
// processed last (Silence below -45 dB RMS, well under the server's quiet-speech threshold, else Speech)
// and never has a result ready; a grammar loads a theme folder that exists and refuses one that does not.
using System;
using System.IO;

namespace STC.SpeechRecognition
{
    public enum ASR_Mode
    {
        ASR_MODE_STANDARD
    }

    public enum InputQuality
    {
        Null,
        TooLoud,
        TooQuiet
    }

    public enum SpeechState
    {
        Silence,
        Noise,
        Speech
    }

    public class ASRProtectionException : Exception
    {
        public ASRProtectionException(string asrError, int asrErrorCode) : base(asrError)
        {
            ASRError = asrError;
            ASRErrorCode = asrErrorCode;
        }

        public string ASRError { get; private set; }
        public int ASRErrorCode { get; private set; }
    }

    public class ProductFileSystemConfig
    {
        public ProductFileSystemConfig(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; private set; }
        public string LogDir { get; set; }
        public string IniDir { get; set; }
        public string TempDir { get; set; }
    }

    public class ASRConfig
    {
        public enum PunctuationDetectorTypes
        {
            None,
            AddSoftConfidence
        }

        public PunctuationDetectorTypes PunctuationDetectorType { get; set; }
    }

    public class ASR_ResultWord
    {
        public enum TypeOfStops
        {
            STOP_NONE,
            STOP_DOT,
            STOP_COMMA,
            STOP_COLON,
            STOP_SEMICOLON,
            STOP_EXCLAMATION_POINT,
            STOP_QUESTION_MARK,
            STOP_DASH,
            STOP_SPEAKER_CHANGE
        }

        public uint Begin;
        public sbyte DictorNum;
        public TypeOfStops EndSentence;
        public int Index;
        public uint Length;
        public double ProbabilityNorm;
        public string Text;
    }

    public class ASR_Hypothesis
    {
        public ASR_ResultWord[] Words = new ASR_ResultWord[0];
    }

    public class ASRResult
    {
        public ASR_Hypothesis GetWordsResult()
        {
            return new ASR_Hypothesis();
        }
    }

    public class GrammarInfo
    {
        private readonly string theme;

        internal GrammarInfo(string theme)
        {
            this.theme = theme;
        }

        public string ToString(bool detailed)
        {
            return "theme '" + theme + "'";
        }
    }

    public class ASRGrammarWrap : IDisposable
    {
        public ASRGrammarWrap(string profile, int sampleRate)
        {
            Profile = profile;
            SampleRate = sampleRate;
        }

        public string Profile { get; private set; }
        public int SampleRate { get; private set; }

        /// <summary>The theme folder loaded last</summary>
        public string Theme { get; private set; }

        public void Load(string themeDir)
        {
            if (!Directory.Exists(themeDir))
            {
                throw new DirectoryNotFoundException("Theme not found: " + themeDir);
            }
            Theme = themeDir;
        }

        public GrammarInfo GetGrammarInfo(bool detailed)
        {
            return new GrammarInfo(Theme);
        }

        public void Dispose()
        {
            Theme = null;
        }
    }

    public class ASREngine : IDisposable
    {
        private readonly ASRConfig config = new ASRConfig();
        private readonly string profile;
        private int sampleRate;
        private int grammars;
        private bool streamStarted;
        private SpeechState speechState = SpeechState.Silence;

        internal ASREngine(string profile)
        {
            this.profile = profile;
        }

        public ASRConfig GetConfig()
        {
            return config;
        }

        public void InitDecoder(int sampleRate)
        {
            this.sampleRate = sampleRate;
        }

        public int AddGrammar(ASRGrammarWrap grammar)
        {
            return grammars++;
        }

        public string GetProfileInfo()
        {
            return string.Format("profile '{0}' {1} Hz", profile, sampleRate);
        }

        public void BeginStream(bool reset)
        {
            streamStarted = true;
        }

        public void EndStream()
        {
            streamStarted = false;
        }

        public void Process(short[] samples, ref float score)
        {
            if (!streamStarted)
            {
                throw new InvalidOperationException("Stream is not started");
            }
            double energy = 0;
            foreach (short sample in samples)
            {
                energy += (double)sample * sample;
            }
            double rms = Math.Sqrt(energy / samples.Length);
            speechState = 20 * Math.Log10(rms / 32768) < -45 ? SpeechState.Silence : SpeechState.Speech;
        }

        public SpeechState GetSpeechState()
        {
            return speechState;
        }

        public bool IsResultReadyToBeTaken(int grammarIndex)
        {
            return false;
        }

        public ASRResult GetResult(int grammarIndex, bool final)
        {
            return new ASRResult();
        }

        public ASRResult TakeResult(int grammarIndex)
        {
            return new ASRResult();
        }

        public void Dispose()
        {
            streamStarted = false;
        }
    }

    public class ASRSDKFactoryWrap
    {
        public ASRSDKFactoryWrap(ProductFileSystemConfig config) : this(config.ProductName)
        {
        }

        public ASRSDKFactoryWrap(string productName)
        {
        }

        public string GetEngineVersion()
        {
            return "stand-in";
        }

        public ASREngine CreateASREngine(string profile, ASR_Mode mode)
        {
            return new ASREngine(profile);
        }

        public ASRGrammarWrap CreateASRGrammar(string profile, int sampleRate)
        {
            return new ASRGrammarWrap(profile, sampleRate);
        }
    }
}
