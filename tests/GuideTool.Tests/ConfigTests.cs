/*
 * Tests how Config writes and reads back a temporary file, and how it fails. The file is created
 * per test and deleted in Dispose. Read and Write report failure by returning false and leaving a
 * message in GetLastError.
 */
using System;
using System.IO;
using Xunit;

namespace GuideTool.Tests
{
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, so each test starts with an existing path.
        /// </summary>
        private readonly string m_path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(m_path);
        }

        private static Config.DeviceConfig Device(string name, Config.ListingMode mode)
        {
            Config.DeviceConfig device = new Config.DeviceConfig();
            device.Name = name;
            device.ListingMode = mode;
            return device;
        }

        [Fact]
        public void WriteThenReadKeepsHostAndListingModes()
        {
            Config config = new Config(m_path);
            config.AddinHostName = "media-center";
            // The device name holds XML special characters, which must survive the write and the
            // read as a dictionary key.
            config.DeviceConfigs["Tuner <1> & 2"] = Device("Tuner <1> & 2", Config.ListingMode.MergeChannels);
            config.DeviceConfigs["Tuner 3"] = Device("Tuner 3", Config.ListingMode.KeepChannelsInGuide);
            Assert.True(config.Write());

            Config read = new Config(m_path);
            Assert.True(read.Read());
            Assert.Equal("media-center", read.AddinHostName);
            Assert.Equal(Config.ListingMode.MergeChannels, read.DeviceConfigs["Tuner <1> & 2"].ListingMode);
            Assert.Equal(Config.ListingMode.KeepChannelsInGuide, read.DeviceConfigs["Tuner 3"].ListingMode);
        }

        [Fact]
        public void ReadFailsOnAMissingFileOrAnIncompleteDevice()
        {
            Config config = new Config(Path.Combine(Path.GetTempPath(), "no-such-guidetool.xml"));
            Assert.False(config.Read());
            Assert.Contains("no-such-guidetool.xml", config.GetLastError());
            // A failed read leaves AddinHostName empty, not null.
            Assert.Equal(string.Empty, config.AddinHostName);

            // A Device element with only a Name is incomplete. Read must fail, and GetLastError
            // must name NullReferenceException.
            File.WriteAllText(m_path, "<Config><General><AddinHostName>tv</AddinHostName></General><Device><Name>a</Name></Device></Config>");
            config = new Config(m_path);
            Assert.False(config.Read());
            Assert.Contains("NullReferenceException", config.GetLastError());
        }

        [Fact]
        public void WriteFailsWhereTheFileCannotBeWritten()
        {
            // m_path is a file, so no file can be created below it and Write must fail.
            Config config = new Config(Path.Combine(m_path, "GuideTool.xml"));
            Assert.False(config.Write());
            Assert.NotNull(config.GetLastError());
        }
    }
}
