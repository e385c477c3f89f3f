/*
 * Keeps the host executable running under mono with GuideToolAddin.dll for the tests of the
 * "Add-in" collection. It works on copies of the sample store and settings in a new temporary
 * directory, which MEDIACENTER_STORE and DVBLINK_SETTINGS point it to. The constructor checks that
 * nothing on localhost answers GetTuners yet, then starts the process and polls until it does
 * answer. Dispose kills the process and removes the directory. Parallel test runs are turned off
 * because tests set process-wide environment variables and share this one host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GuideToolAddin.Proxy;
using Microsoft.MediaCenter.Store;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GuideTool.Tests
{
    /// <summary>
    /// Runs the Media Center stand-in with the add-in, as the README starts it, on copies of the
    /// sample data, for as long as the tests of the collection run.
    /// </summary>
    public sealed class AddinHost : IDisposable
    {
        public readonly string StorePath;
        public readonly string SettingsPath;
        private readonly Process m_process;
        /// <summary>
        /// Filled from another thread by the output handler, so reads and appends both lock it.
        /// </summary>
        private readonly StringBuilder m_output = new StringBuilder();

        public AddinHost()
        {
            string dir = Path.Combine(Path.GetTempPath(), "GuideToolTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            StorePath = Path.Combine(dir, "TunerStore.xml");
            SettingsPath = Path.Combine(dir, "settings.xml");
            ResetData();
            TvSetupBase tvSetup = Instanciator.CreateInstance<TvSetupBase>("localhost");
            // If an older host still answered, the tests would use its data instead of these
            // copies.
            Assert.False(Serves(tvSetup), "another add-in already serves on port " + Instanciator.Port);
            m_process = Start(StorePath, SettingsPath, m_output);
            // Checks HasExited first, so a host that dies at start fails with its output instead
            // of waiting out the 30-second timeout.
            Ui.WaitUntil(() =>
            {
                Assert.False(m_process.HasExited, "the host ended: " + Output);
                return Serves(tvSetup);
            }, 30);
        }

        /// <summary>
        /// Any exception counts as not serving yet.
        /// </summary>
        private static bool Serves(TvSetupBase tvSetup)
        {
            try
            {
                List<TvSetupBase.Tuner> tuners;
                return tvSetup.GetTuners(out tuners);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string Output
        {
            get { lock (m_output) return m_output.ToString(); }
        }

        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        /// <summary>
        /// A tuner as the store file now holds it.
        /// </summary>
        public static StoredTuner Stored(string storePath, long tunerId)
        {
            // Open takes the store path from the process environment, so it is set first. Find
            // gives null for an unknown id.
            Environment.SetEnvironmentVariable("MEDIACENTER_STORE", storePath);
            return TunerStore.Open().Tuners.Find(t => t.Id == tunerId);
        }

        /// <summary>
        /// Puts the sample store and settings back, as both were before any test changed them.
        /// </summary>
        public void ResetData()
        {
            // Overwrites both copies, so every test class that calls this in its constructor
            // starts from the sample data even after an earlier test changed it.
            File.Copy(Data("TunerStore.sample.xml"), StorePath, true);
            File.Copy(Data("settings.xml"), SettingsPath, true);
        }

        public static Process Start(string storePath, string settingsPath, StringBuilder output)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Both paths are quoted, so paths with spaces stay one argument each.
            ProcessStartInfo info = new ProcessStartInfo("mono",
                "\"" + Path.Combine(bin, "Microsoft.MediaCenter.exe") + "\" \"" + Path.Combine(bin, "GuideToolAddin.dll") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["MEDIACENTER_STORE"] = storePath;
            info.EnvironmentVariables["DVBLINK_SETTINGS"] = settingsPath;
            Process process = Process.Start(info);
            // e.Data is null once the stream ends, and AppendLine then adds an empty line.
            process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            return process;
        }

        public void Dispose()
        {
            // WaitForExit after Kill lets the process end before the directory holding its files
            // is deleted.
            if (!m_process.HasExited)
                m_process.Kill();
            m_process.WaitForExit();
            Directory.Delete(Path.GetDirectoryName(StorePath), true);
        }
    }

    /// <summary>
    /// Test classes marked [Collection("Add-in")] share one AddinHost, created before their first
    /// test and disposed after their last.
    /// </summary>
    [CollectionDefinition("Add-in")]
    public class AddinCollection : ICollectionFixture<AddinHost>
    {
    }
}
