// Stand-in for Windows Media Center's tuner store: its tuners, each with its background scanning
// settings and its satellites and their channels, kept in the plain XML file that the environment
// variable MEDIACENTER_STORE names (TunerStore.sample.xml beside this file is a sample).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Microsoft.MediaCenter.Store
{
    public class StoredChannel
    {
        [XmlAttribute] public string CallSign;
        [XmlAttribute] public int Frequency;
        [XmlAttribute] public int Number;
        [XmlAttribute] public int SubNumber;
    }

    public class StoredSatellite
    {
        [XmlAttribute] public string Name;
        [XmlElement("Channel")] public List<StoredChannel> Channels = new List<StoredChannel>();
    }

    public class StoredTuner
    {
        [XmlAttribute] public long Id;
        [XmlAttribute] public string Name;
        [XmlAttribute] public bool BackgroundScanningEnabled;
        [XmlAttribute] public int BackgroundScanningIntervalSeconds;
        [XmlElement("Satellite")] public List<StoredSatellite> Satellites = new List<StoredSatellite>();
    }

    [XmlRoot("TunerStore")]
    public class TunerStore
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(TunerStore));

        [XmlElement("Tuner")] public List<StoredTuner> Tuners = new List<StoredTuner>();
        private string m_filePath;

        public static TunerStore Open()
        {
            string filePath = Environment.GetEnvironmentVariable("MEDIACENTER_STORE");
            if (string.IsNullOrEmpty(filePath))
                throw new InvalidOperationException("The environment variable MEDIACENTER_STORE is not set.");
            using (FileStream stream = File.OpenRead(filePath))
            {
                TunerStore store = (TunerStore) Serializer.Deserialize(stream);
                store.m_filePath = filePath;
                return store;
            }
        }

        public void Save()
        {
            using (FileStream stream = File.Create(m_filePath))
                Serializer.Serialize(stream, this);
        }
    }
}
