using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using log4net;
using NAudio.Wave;

namespace MikeRecorder
{
    /// <summary>
    /// Устройства записи звука (waveIn) и их постоянные идентификаторы.
    /// </summary>
    public sealed class WaveInEnumerator
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WaveInEnumerator));

        public static readonly WaveInEnumerator Instance = new WaveInEnumerator();

        private WaveInEnumerator()
        {
        }

        /// <summary>
        /// Устройства по порядку номеров waveIn; без звуковой системы - ни одного.
        /// </summary>
        public List<WaveInCapabilities> GetDevices()
        {
            var devices = new List<WaveInCapabilities>();
            try
            {
                for (int i = 0; i < WaveIn.DeviceCount; i++)
                {
                    devices.Add(WaveIn.GetCapabilities(i));
                }
            }
            catch (Exception e)
            {
                logger.Warn("Cannot enumerate input devices", e);
            }
            return devices;
        }

        public List<string> GetDevicesNames()
        {
            return GetDevices().Select(device => device.ProductName).ToList();
        }

        public string GetNameByGuid(Guid id)
        {
            int number = GetNumberByGuid(id);
            return number < 0 ? null : GetDevicesNames()[number];
        }

        /// <summary>
        /// Номер устройства waveIn или -1.
        /// </summary>
        public int GetNumberByGuid(Guid id)
        {
            return GetDevices().FindIndex(device => GetId(device) == id);
        }

        /// <summary>
        /// Идентификатор устройства: его GUID, а если драйвер его не дал - GUID от имени.
        /// </summary>
        internal static Guid GetId(WaveInCapabilities device)
        {
            if (device.NameGuid != Guid.Empty)
            {
                return device.NameGuid;
            }
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(device.ProductName)));
            }
        }
    }

    /// <summary>
    /// Устройство записи для списков выбора.
    /// </summary>
    public sealed class WaveInDevice
    {
        public WaveInDevice(WaveInCapabilities device)
        {
            Id = WaveInEnumerator.GetId(device);
            Name = device.ProductName;
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
