/*
 * Tests TvSetup in this process against a per-test copy of the sample store. The constructor
 * copies the store to a temporary file and names it in MEDIACENTER_STORE, and Dispose removes
 * both. Each check goes through the file itself: Stored reopens it with TunerStore, so a change
 * counts only once TvSetup has saved it. The tests cover synchronizing a satellite's channels,
 * deleting satellites, reading and writing background scanning, and failures with their messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GuideToolAddin;
using GuideToolAddin.Proxy;
using Microsoft.MediaCenter.Store;
using Xunit;

namespace GuideTool.Tests
{
    public class TvSetupTests : IDisposable
    {
        private readonly string m_storePath = Path.GetTempFileName();
        private readonly TvSetup m_tvSetup = new TvSetup();

        public TvSetupTests()
        {
            File.Copy(AddinHost.Data("TunerStore.sample.xml"), m_storePath, true);
            Environment.SetEnvironmentVariable("MEDIACENTER_STORE", m_storePath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MEDIACENTER_STORE", null);
            File.Delete(m_storePath);
        }

        private static TvSetupBase.DvbLinkChannel Channel(string callSign, int number)
        {
            TvSetupBase.DvbLinkChannel channel = new TvSetupBase.DvbLinkChannel();
            channel.CallSign = callSign;
            // The frequency is 11000000 plus the number, so number 2 gives 11000002 and each
            // channel's frequency can be told apart.
            channel.Frequency = 11000000 + number;
            channel.Number = number;
            return channel;
        }

        private StoredTuner Stored(long tunerId)
        {
            return AddinHost.Stored(m_storePath, tunerId);
        }

        [Fact]
        public void SynchronizeMakesTheSatellitesChannelsExactlyTheGivenOnes()
        {
            // Channels are passed out of number order, and the stored list must keep the given
            // order.
            Assert.True(m_tvSetup.SynchronizeDvbLinkTuner(1001, "Astra 19.2E",
                new List<TvSetupBase.DvbLinkChannel> { Channel("ZDF HD", 2), Channel("Das Erste HD", 1) }));
            Assert.True(m_tvSetup.SynchronizeDvbLinkTuner(1002, "Hotbird 13E",
                new List<TvSetupBase.DvbLinkChannel> { Channel("Rai 1", 101) }));

            StoredTuner tuner = Stored(1001);
            // The first satellite of tuner 1001 now holds exactly the two given channels, while
            // its second satellite keeps its own channel.
            Assert.Equal(new[] { "ZDF HD", "Das Erste HD" }, tuner.Satellites[0].Channels.ConvertAll(c => c.CallSign));
            Assert.Equal(11000002, tuner.Satellites[0].Channels[0].Frequency);
            Assert.Equal(new[] { "Other Satellite Channel" }, tuner.Satellites[1].Channels.ConvertAll(c => c.CallSign));
            // Tuner 1002 has no satellite in the sample, so synchronizing adds "Hotbird 13E" as
            // its first one.
            Assert.Equal("Hotbird 13E", Stored(1002).Satellites[0].Name);
            Assert.Equal(101, Stored(1002).Satellites[0].Channels[0].Number);
        }

        [Fact]
        public void DeleteSatelliteTakesItsChannelsOnlyWhenAsked()
        {
            // Without the flag, a satellite that still has channels is kept and the call fails.
            // The message gives the channel count, 1 here.
            Assert.False(m_tvSetup.DeleteSatellite("Astra 19.2E", 1001, false));
            Assert.Equal("Satellite 'Astra 19.2E' still has 1 channels.", m_tvSetup.GetLastError());
            Assert.Equal(2, Stored(1001).Satellites.Count);

            Assert.True(m_tvSetup.DeleteSatellite("Astra 19.2E", 1001, true));
            Assert.Equal(new[] { "Eutelsat 5W" }, Stored(1001).Satellites.ConvertAll(s => s.Name));

            // Synchronizing an empty list leaves the satellite with no channels, so it can then be
            // deleted without the flag.
            Assert.True(m_tvSetup.SynchronizeDvbLinkTuner(1002, "Hotbird 13E", new List<TvSetupBase.DvbLinkChannel>()));
            Assert.True(m_tvSetup.DeleteSatellite("Hotbird 13E", 1002, false));
            Assert.Empty(Stored(1002).Satellites);

            // Deleting a satellite that is already gone fails, and the message names the tuner by
            // its name, not its id.
            Assert.False(m_tvSetup.DeleteSatellite("Hotbird 13E", 1002, true));
            Assert.Equal("Tuner 'DVBLink Tuner 2' has no satellite 'Hotbird 13E'.", m_tvSetup.GetLastError());
        }

        [Fact]
        public void BackgroundScanningIsReadAndSavedPerTuner()
        {
            bool enabled;
            int seconds;
            // Tuner 1002's sample values are disabled and 7200 seconds.
            Assert.True(m_tvSetup.GetBackgroundScanningConfig(1002, out enabled, out seconds));
            Assert.False(enabled);
            Assert.Equal(7200, seconds);

            Assert.True(m_tvSetup.SetBackgroundScanningConfig(1002, true, 60));
            // A fresh TvSetup instance reads back the values just set.
            Assert.True(new TvSetup().GetBackgroundScanningConfig(1002, out enabled, out seconds));
            Assert.True(enabled);
            Assert.Equal(60, seconds);
            // Setting tuner 1002 leaves tuner 1001 enabled, as in the sample.
            Assert.True(Stored(1001).BackgroundScanningEnabled);
        }

        [Fact]
        public void UnknownTunerOrMissingStoreFailsWithAMessage()
        {
            Assert.False(m_tvSetup.SetBackgroundScanningConfig(7, true, 60));
            Assert.Equal("There is no tuner with id 7.", m_tvSetup.GetLastError());

            // With the store file gone, GetTuners fails and the message includes the path.
            File.Delete(m_storePath);
            List<TvSetupBase.Tuner> tuners;
            Assert.False(m_tvSetup.GetTuners(out tuners));
            Assert.Contains(m_storePath, m_tvSetup.GetLastError());
        }
    }
}
