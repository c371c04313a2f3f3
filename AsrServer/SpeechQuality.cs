namespace AsrServer
{
    using System;

    using STC.SpeechRecognition;

    /// <summary>
    /// Speech quality estimator
    /// </summary>
    public class SpeechQuality : ISpeechQuality
    {
        /// <summary>
        /// Helper function linear->dB
        /// </summary>
        private static float to_dB(float _x)
        {
            return (float)(20.0 * Math.Log10(_x / 32768.0));
        }

        /// <summary>
        /// Helper function dB->linear
        /// </summary>
        private static float from_dB(float _x)
        {
            return (float)(32768.0 * Math.Pow(10.0, _x / 20.0));
        }

        /// <summary>
        /// Process working variables
        /// </summary>
        private float m_Alfa = 0.01f;
        private float m_Beta = 0.00002f;
        private float m_Level = from_dB(-22);

        /// <summary>
        /// Process parameters
        /// </summary>
        private float m_QuietThreshold = from_dB(-20);
        private float m_LoudThreshold = from_dB(-5);


        private bool m_IsPause;

        /// <summary>
        /// ctor
        /// </summary>
        public SpeechQuality()
        {
        }

        /// <summary>
        /// Init the estimator
        /// </summary>
        public void Init()
        {
            m_Level = from_dB(-22); // when not pause/speech
            m_IsPause = false;
        }

        /// <summary>
        /// Calcs the quality level
        /// </summary>
        /// <param name="_samples">Audio samples block</param>
        /// <param name="_state">Speech state</param>
        /// <returns>STC.SpeechRecognition.InputQuality type</returns>
        public InputQuality Calc(short[] _samples, SpeechState _state)
        {
            for (int ii = 0; ii < _samples.Length; ii++)
            {
                var sample = Math.Abs((int)_samples[ii]);

                if (sample > this.m_Level)
                {
                    this.m_Level += this.m_Alfa * (sample - this.m_Level);
                }
                else
                {
                    this.m_Level -= this.m_Beta * (this.m_Level - sample);
                }
            }

            this.m_IsPause = _state == SpeechState.Silence || _state == SpeechState.Noise;

            if (this.m_IsPause)
            {
                return InputQuality.Null;
            }

            if (this.m_Level >= this.m_LoudThreshold)
            {
                return InputQuality.TooLoud;
            }

            if (this.m_Level <= this.m_QuietThreshold)
            {
                return InputQuality.TooQuiet;
            }

            return InputQuality.Null;
        }

        public float dbLevel
        {
            get
            {
                if (this.m_Level > 0)
                {
                    return to_dB(this.m_Level);
                }

                return -90.0f;
            }
        }

        public float dBQuietThreshold
        {
            get
            {
                if (this.m_QuietThreshold > 0)
                {
                    return to_dB(this.m_QuietThreshold);
                }

                return -90.0f;
            }

            set
            {
                this.m_QuietThreshold = from_dB(value);
            }
        }

        public float dBLoudThreshold
        {
            get
            {
                if (this.m_LoudThreshold > 0)
                {
                    return to_dB(this.m_LoudThreshold);
                }

                return -90.0f;
            }

            set
            {
                this.m_LoudThreshold = from_dB(value);
            }
        }

        public float InertiaToUp
        {
            get
            {
                return this.m_Alfa;
            }

            set
            {
                this.m_Alfa = value;
            }
        }

        public float InertiaToDown
        {
            get
            {
                return this.m_Beta;
            }

            set
            {
                this.m_Beta = value;
            }
        }
    }
}
