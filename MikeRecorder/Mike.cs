using System;
using log4net;
using NAudio.Mixer;
using NAudio.Wave;

namespace MikeRecorder
{
    public enum MikeErrorType
    {
        NoError,
        NoDevice,
        Disconnected
    }

    /// <summary>
    /// Микрофон: запись 16 кГц, 16 бит, моно, уровень сигнала и усиление (громкость линии микшера).
    /// </summary>
    public sealed class Mike : IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Mike));
        private readonly WaveInEvent waveIn;
        private EventHandler<WaveInEventArgs> dataAvailable;

        public event EventHandler<StoppedEventArgs> RecordingStopped;
        public event EventHandler<int> MicrophoneLevelChanged;

        internal Mike(WaveInEvent waveIn)
        {
            this.waveIn = waveIn;
            waveIn.DataAvailable += (sender, e) =>
            {
                var handler = dataAvailable;
                if (handler != null)
                {
                    handler(this, e);
                }
            };
            waveIn.RecordingStopped += (sender, e) =>
            {
                var handler = RecordingStopped;
                if (handler != null)
                {
                    handler(this, e);
                }
            };
        }

        /// <summary>
        /// Звук с микрофона. Когда отписывается последний слушатель, запись останавливается.
        /// </summary>
        public event EventHandler<WaveInEventArgs> DataAvailable
        {
            add { dataAvailable += value; }
            remove
            {
                dataAvailable -= value;
                if (dataAvailable == null)
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Усиление, 0..100.
        /// </summary>
        public int Gain
        {
            get
            {
                UnsignedMixerControl volume = Volume();
                return volume == null ? 0 : (int)Math.Round(volume.Percent);
            }
            set
            {
                UnsignedMixerControl volume = Volume();
                if (volume != null)
                {
                    volume.Percent = value;
                }
            }
        }

        private UnsignedMixerControl Volume()
        {
            try
            {
                foreach (MixerControl control in waveIn.GetMixerLine().Controls)
                {
                    if (control.ControlType == MixerControlType.Volume)
                    {
                        return (UnsignedMixerControl)control;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Debug("No volume control", e);
            }
            return null;
        }

        public void Dispose()
        {
            waveIn.StopRecording();
            waveIn.Dispose();
        }
    }

    public sealed class MikeFactory
    {
        /// <summary>
        /// Микрофон с номером waveIn, уже записывающий.
        /// </summary>
        public Mike CreateWaveInEvent(int deviceNo)
        {
            var waveIn = new WaveInEvent { DeviceNumber = deviceNo, WaveFormat = new WaveFormat(16000, 16, 1), BufferMilliseconds = 100 };
            var mike = new Mike(waveIn);
            waveIn.StartRecording();
            return mike;
        }
    }
}
