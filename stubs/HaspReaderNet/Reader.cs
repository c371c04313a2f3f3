// Stand-in for the HASP licence key reader HaspReaderNet: there is no key here, so it always refuses -
// no session, no connection, no features.
using System;

namespace HaspReaderNet
{
    [Flags]
    public enum Mode
    {
        ED_MODE_ALLOWALL = 1,
        ED_MODE_HASPREQUIRED = 2
    }

    public class FeatureDataNet
    {
        [Flags]
        public enum TYPES
        {
            ED_LOGIN = 1,
            ED_TIME = 2,
            ED_PERPETUAL = 4,
            ED_DAYS = 8
        }

        public uint m_feature;
        public TYPES m_type;
        public int m_days;
        public int m_count;
    }

    public interface IReader
    {
        bool CreateSession();
        bool CheckConnection();
        FeatureDataNet[] GetFeatureData();
    }

    public static class ReaderFactory
    {
        public static IReader Create(uint featureId, int appId, Mode mode, int types)
        {
            return new NoKeyReader();
        }

        private sealed class NoKeyReader : IReader
        {
            public bool CreateSession()
            {
                return false;
            }

            public bool CheckConnection()
            {
                return false;
            }

            public FeatureDataNet[] GetFeatureData()
            {
                return new FeatureDataNet[0];
            }
        }
    }
}
