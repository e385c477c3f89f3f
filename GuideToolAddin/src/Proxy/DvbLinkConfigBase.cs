using System;
using System.Collections.Generic;

namespace GuideToolAddin.Proxy
{
    /// <summary>
    /// DVBLink's tuners, sources and channels, as the program reaches them through the add-in.
    /// Initialize must succeed before the other calls; each method returns false on failure and
    /// leaves the reason for GetLastError.
    /// </summary>
    public abstract class DvbLinkConfigBase : MarshalByRefObject
    {
        /// <summary>
        /// A DVBLink tuner and the source, on a satellite, that it is assigned to.
        /// </summary>
        [Serializable]
        public class DVBLinkDevice
        {
            public string DeviceName;
            public string SatelliteName;
            public string SourceName;
        }

        [Serializable]
        public class DVBLinkChannel
        {
            public string Name;
            public int Frequency;
            public int Number;
        }

        public abstract bool Initialize();

        public abstract bool GetDVBLinkDevices(out List<DVBLinkDevice> devices, bool onlyEnabled);

        public abstract bool GetDVBLinkChannels(DVBLinkDevice device, out List<DVBLinkChannel> channels);

        public abstract string GetLastError();
    }
}
