/*
 * Maps the remote TvSetupBase calls onto the Media Center tuner store. Each public method hands a
 * lambda to OnStore, which opens the store, runs the lambda and turns any exception into false
 * plus a message for GetLastError. Tuners are looked up by id through FindTuner and satellites by
 * name in the tuner's list. The writing methods call store.Save as their last step, so a throw
 * before it skips the save.
 */
using System;
using System.Collections.Generic;
using Microsoft.MediaCenter.Store;
using GuideToolAddin.Proxy;

namespace GuideToolAddin
{
    /// <summary>
    /// Works on Media Center's tuners in its store, opened afresh for every call; every change is
    /// saved before the call returns.
    /// </summary>
    public class TvSetup : TvSetupBase
    {
        private string m_lastError = null;

        public override bool GetTuners(out List<Tuner> tuners)
        {
            // This list is filled through the lambda, so if opening or reading the store fails,
            // the out list holds only the tuners copied before the failure.
            List<Tuner> found = new List<Tuner>();
            bool success = OnStore(store =>
            {
                foreach (StoredTuner storedTuner in store.Tuners)
                {
                    Tuner tuner = new Tuner();
                    tuner.Name = storedTuner.Name;
                    tuner.Id = storedTuner.Id;
                    found.Add(tuner);
                }
            });
            tuners = found;
            return success;
        }

        public override bool SynchronizeDvbLinkTuner(long tunerId, string satelliteName, List<DvbLinkChannel> channels)
        {
            return OnStore(store =>
            {
                StoredTuner tuner = FindTuner(store, tunerId);
                // A missing satellite is created and added, so the first sync for a name needs no
                // separate setup; an empty channel list leaves it with no channels.
                StoredSatellite satellite = tuner.Satellites.Find(s => s.Name == satelliteName);
                if (satellite == null)
                {
                    satellite = new StoredSatellite();
                    satellite.Name = satelliteName;
                    tuner.Satellites.Add(satellite);
                }

                // Replacing the satellite's list removes the channels no longer given and updates or
                // adds the rest; the tuner's other satellites stay as they are.
                satellite.Channels.Clear();
                foreach (DvbLinkChannel channel in channels)
                {
                    StoredChannel storedChannel = new StoredChannel();
                    storedChannel.CallSign = channel.CallSign;
                    storedChannel.Frequency = channel.Frequency;
                    storedChannel.Number = channel.Number;
                    storedChannel.SubNumber = channel.SubNumber;
                    satellite.Channels.Add(storedChannel);
                }
                store.Save();
            });
        }

        public override bool DeleteSatellite(string satelliteName, long tunerId, bool deleteChannels)
        {
            return OnStore(store =>
            {
                StoredTuner tuner = FindTuner(store, tunerId);
                StoredSatellite satellite = tuner.Satellites.Find(s => s.Name == satelliteName);
                if (satellite == null)
                    throw new ArgumentException("Tuner '" + tuner.Name + "' has no satellite '" + satelliteName + "'.");
                // With deleteChannels false, a satellite holding 3 channels throws before Remove,
                // so nothing changes; with true, or with no channels, it is removed from the
                // tuner.
                if (!deleteChannels && satellite.Channels.Count > 0)
                    throw new InvalidOperationException("Satellite '" + satelliteName + "' still has " + satellite.Channels.Count + " channels.");
                tuner.Satellites.Remove(satellite);
                store.Save();
            });
        }

        public override bool GetBackgroundScanningConfig(long tunerId, out bool enabled, out int scanIntervalSeconds)
        {
            StoredTuner tuner = null;
            bool success = OnStore(store => tuner = FindTuner(store, tunerId));
            // The && and ?: guard tuner, which stays null when OnStore fails, so the out values
            // then read false and 0.
            enabled = success && tuner.BackgroundScanningEnabled;
            scanIntervalSeconds = success ? tuner.BackgroundScanningIntervalSeconds : 0;
            return success;
        }

        public override bool SetBackgroundScanningConfig(long tunerId, bool enabled, int scanIntervalSeconds)
        {
            return OnStore(store =>
            {
                StoredTuner tuner = FindTuner(store, tunerId);
                tuner.BackgroundScanningEnabled = enabled;
                tuner.BackgroundScanningIntervalSeconds = scanIntervalSeconds;
                store.Save();
            });
        }

        public override string GetLastError()
        {
            return m_lastError;
        }

        /// <summary>
        /// Runs the work on the store; any failure gives false and leaves its message for
        /// GetLastError.
        /// </summary>
        private bool OnStore(Action<TunerStore> work)
        {
            // Opening inside the try means a store that cannot be opened also returns false
            // instead of throwing to the remote caller.
            try
            {
                work(TunerStore.Open());
                return true;
            }
            catch (Exception ex)
            {
                // Only the latest failure's message is kept, and a later success leaves it in
                // place.
                m_lastError = ex.Message;
                return false;
            }
        }

        private static StoredTuner FindTuner(TunerStore store, long tunerId)
        {
            StoredTuner tuner = store.Tuners.Find(t => t.Id == tunerId);
            // An unknown id throws ArgumentException, which OnStore turns into false with this
            // message.
            if (tuner == null)
                throw new ArgumentException("There is no tuner with id " + tunerId + ".");
            return tuner;
        }
    }
}
