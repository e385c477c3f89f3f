using System;
using System.Collections.Generic;

namespace GuideToolAddin.Proxy
{
    /// <summary>
    /// Media Center's tuners, as the program reaches them through the add-in. Each method returns
    /// false on failure and leaves the reason for GetLastError.
    /// </summary>
    public abstract class TvSetupBase : MarshalByRefObject
    {
        [Serializable]
        public class Tuner
        {
            public string Name;
            public long Id;
        }

        [Serializable]
        public class DvbLinkChannel
        {
            public string CallSign;
            public int Frequency;
            public int Number;
            public int SubNumber;
        }

        public abstract bool GetTuners(out List<Tuner> tuners);

        /// <summary>
        /// Afterwards the tuner's channels on the satellite are exactly the given ones.
        /// </summary>
        public abstract bool SynchronizeDvbLinkTuner(long tunerId, string satelliteName, List<DvbLinkChannel> channels);

        /// <summary>
        /// Without deleteChannels a satellite that still has channels is refused.
        /// </summary>
        public abstract bool DeleteSatellite(string satelliteName, long tunerId, bool deleteChannels);

        public abstract bool GetBackgroundScanningConfig(long tunerId, out bool enabled, out int scanIntervalSeconds);

        public abstract bool SetBackgroundScanningConfig(long tunerId, bool enabled, int scanIntervalSeconds);

        public abstract string GetLastError();
    }
}
