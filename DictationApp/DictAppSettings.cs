/*
 * Mutable holder for the dictation settings: connected and selected device ids, sending and
 * auto-report flags, gain, hotkey and mic-change tracking. DeepCopy makes independent snapshots of
 * these settings.
 */
namespace DictationApp
{
    using System;
    using System.Collections.Generic;

    using WsClient;

    internal sealed class DictAppSettings
    {
        private bool sendingMode;
        private bool autoReportMode;
        private List<Guid> _connectedDevices;

        /// <summary>
        /// Starts as Guid.Empty until a device is assigned.
        /// </summary>
        private Guid selectedDevice = Guid.Empty;

        public DictAppSettings()
        {
            // The constructor sets a non-null empty list, although the setter accepts null.
            ConnectedDevices = new List<Guid>();
        }

        public List<Guid> ConnectedDevices
        {
            get => _connectedDevices;
            set => _connectedDevices = value;
        }

        public Guid SelectedDevice
        {
            get
            {
                return this.selectedDevice;
            }

            set
            {
                this.selectedDevice = value;
            }
        }

        public bool SendingMode
        {
            get
            {
                return this.sendingMode;
            }

            set
            {
                this.sendingMode = value;
            }
        }

        public bool AutoReportMode
        {
            get
            {
                return this.autoReportMode;
            }

            set
            {
                this.autoReportMode = value;
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, so the copy would share the same list object. The
        /// list is therefore replaced with a new one, so adding or removing devices in one instance
        /// leaves the other unchanged; a null list stays null.
        /// </summary>
        public DictAppSettings DeepCopy()
        {
            var copy = (DictAppSettings)this.MemberwiseClone();
            copy.ConnectedDevices = this.ConnectedDevices == null ? null : new List<Guid>(this.ConnectedDevices);
            return copy;
        }

        public int Gain { get; set; }

        public Hotkey Hotkey { get; set; }

        public bool IsTrackMikeChanges { get; set; }
    }
}
