/*
 * Holds the license and protection counters carried by MessageLicense and MessageReady, and keeps
 * a local copy current. Update copies every value from another instance and stamps the local time.
 * Clone reuses Update and then restores the source's timestamp.
 */
using System;

namespace WsCommands
{
    public sealed class ProtectionData
    {
        public enum ProtectionLicenseType : int
        {
            PLT_UNDEFINED,
            PLT_TRIAL,
            PLT_PERPETUAL,
            PLT_EXECUTIONS,
            PLT_EXPIRATION
        }

        public enum ProtectionType : int
        {
            PT_UNDEFINED,
            PT_NONE,
            PT_HASP
        }

        /// <summary>
        /// A fresh instance has no timestamp, its ints are zero, and both enums sit at their first,
        /// undefined member.
        /// </summary>
        public ProtectionData()
        {
            m_LastUpdateTimestamp = null;
            m_LicenseType = ProtectionLicenseType.PLT_UNDEFINED;
        }

        public DateTime? m_LastUpdateTimestamp
        {
            get;
            private set;
        }

        public int m_CountOfCapturedLicenses
        {
            get;
            set;
        }

        public int m_CountOfLicenses
        {
            get;
            set;
        }

        public int m_DaysLeft
        {
            get;
            set;
        }

        public int m_LaunchCount
        {
            get;
            set;
        }

        public ProtectionLicenseType m_LicenseType
        {
            get;
            set;
        }

        public ProtectionType m_ProtectionType
        {
            get;
            set;
        }

        public void Update( ProtectionData pd )
        {
            // A null source changes nothing, not even the timestamp.
            if (pd == null)
            {
                return;
            }
            m_CountOfCapturedLicenses = pd.m_CountOfCapturedLicenses;
            m_CountOfLicenses = pd.m_CountOfLicenses;
            m_DaysLeft = pd.m_DaysLeft;
            m_LaunchCount = pd.m_LaunchCount;
            m_LicenseType = pd.m_LicenseType;
            m_ProtectionType = pd.m_ProtectionType;
            // The timestamp records when Update ran, in local time, not any time carried by pd.
            m_LastUpdateTimestamp = DateTime.Now;
        }

        public ProtectionData Clone()
        {
            ProtectionData pd = new ProtectionData();
            pd.Update(this);
            // Update stamped the current time; this line restores the source's value, so the clone
            // matches it exactly.
            pd.m_LastUpdateTimestamp = m_LastUpdateTimestamp;
            return pd;
        }

        public override string ToString()
        {
            // Prints the total before the captured count, matching the 'total/busy' label.
            return string.Format("Licences total/busy: '{0}/{1}' days left: '{2}' launchCount: {3} licenseType: {4} type: {5}", m_CountOfLicenses, m_CountOfCapturedLicenses, m_DaysLeft, m_LaunchCount, m_LicenseType, m_ProtectionType);
        }
    }
}
