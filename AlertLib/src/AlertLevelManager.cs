using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlertLib
{
    /// <summary>
    /// AlertLevelManager handles all logic for current, average and timerelated alertlevels for devices.
    /// 
    /// <example>
    /// The sample shows how to initialize AlertLevelManager using PDMdevices enumerator.
    /// <code>
    /// LogFactory logFactory = new LogFactory();
    /// PDMdevices devices = new PDMdevices(logFactory);
    /// 
    /// AlertLevelManager.Initialize(devices);
    /// </code>
    /// </example>
    /// </summary>
    public static class AlertLevelManager
    {
        /// <summary>
        /// Set only by Initialize; every method that reads it assumes Initialize has already been
        /// called.
        /// </summary>
        private static PDMdevices devices;

        /// <summary>
        /// Method to initialize manager, mainly PDMdevices device enumerator class.
        /// </summary>
        /// <param name="deviceList">PDMdevices object to be linked.</param>
        public static void Initialize(PDMdevices deviceList)
        {
            devices = deviceList;

            // Follow changes in devices
            devices.DataChanged += new PDMdevices.DataChangedHandler(devices_DataChanged);

            // Timer to follow timeouts
            timer.Tick += new EventHandler(timer_Tick);
            // The timer ticks every 2.5 s and resets any device whose state has gone more than 2 s
            // without an update, so one missed tick of data already drops its level to 0.
            timer.Interval = 2500;
            timer.Start();
        }

        /// <summary>
        /// Holds one entry per known device. Entries are added on DeviceAdded or on the first
        /// GetAverage call, and removed on DeviceRemoved.
        /// </summary>
        private static Dictionary<uint, AlertLevelDeviceState> deviceStates = new Dictionary<uint, AlertLevelDeviceState>();
        private static Timer timer = new Timer();
        private static object lockObject = new object();

        #region Evaluations
        private static void timer_Tick(object sender, EventArgs e)
        {
            lock (lockObject)
            {
                // ResetDeviceLevel only changes fields of an existing entry and never adds or
                // removes keys, so enumerating the dictionary here stays valid.
                foreach (KeyValuePair<uint, AlertLevelDeviceState> i in deviceStates)
                {
                    if (DateTime.Now.Subtract(i.Value.LastUpdate).TotalSeconds > 2)
                    {
                        ResetDeviceLevel(i.Key);
                    }
                }
            }
        }
        #endregion

        #region AlertLevel functions
        /// <summary>
        /// Gets the current alert level for device.
        /// </summary>
        /// <param name="deviceId">Device ID to get alertlevel from.</param>
        /// <returns></returns>
        public static int GetDeviceLevel(uint deviceId)
        {
            // An unknown device id lands in the catch and reads as level 0.
            try
            {
                return deviceStates[deviceId].AlertLevel;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Resets AlertLevel of given device
        /// </summary>
        /// <param name="deviceId">Device to be reset</param>
        public static void ResetDeviceLevel(uint deviceId)
        {
            try
            {
                // SecondsOnLevel is set to 0 here, unlike the initial value of 1. The next
                // DataUpdate raises it back to 1 before any average is taken.
                deviceStates[deviceId].AlertLevel = deviceStates[deviceId].SecondsOnLevel = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Never adds an entry. An unknown id gets a fresh state object that is not stored.
        /// </summary>
        internal static AlertLevelDeviceState GetDeviceState(uint deviceId)
        {
            if (deviceStates.ContainsKey(deviceId))
            {
                return deviceStates[deviceId];
            }
            else return new AlertLevelDeviceState();
        }

        /// <summary>
        /// Entry point for each incoming frame. Each call counts as one second of history on the
        /// current level.
        /// </summary>
        public static void FramePushed(uint id)
        {
            AlertLevelManager.DataUpdate(id);
        }

        private static void devices_DataChanged(object sender, PDMdevices.DataChangedArgs e)
        {
            lock (lockObject)
            {
                switch (e.DeviceEvent)
                {
                    case PDMdevices.DeviceEvent.DeviceAdded:
                        if (deviceStates.ContainsKey(e.Id) == false)
                        {
                            deviceStates.Add(e.Id, new AlertLevelDeviceState());
                        }
                        break;
                    case PDMdevices.DeviceEvent.DeviceRemoved:
                        deviceStates.Remove(e.Id);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the average value in current time window from measured counts.
        /// </summary>
        /// <param name="id">Device ID to get data from.</param>
        /// <returns></returns>
        public static double GetAverage(uint id)
        {
            lock (lockObject)
            {
                try
                {
                    // Index 0 is taken as the newest sample, so the average covers the most recent
                    // SecondsOnLevel seconds.
                    double[] slist = devices.Find(id).Counts.CountRateHistory(DeviceChannels.Calculated);
                    double sum = 0;
                    if (!deviceStates.ContainsKey(id))
                    {
                        deviceStates.Add(id, new AlertLevelDeviceState());
                    }

                    // Make average from seconds since lower alert level, no more than averaging time from current alert level
                    for (int i = 0; i < deviceStates[id].SecondsOnLevel; i++) sum += slist[i];
                    // With SecondsOnLevel 0 the sum is 0/0, which is NaN and becomes 0 below. If
                    // the history is shorter than SecondsOnLevel, the index throws and the catch
                    // returns 0.
                    sum = sum / deviceStates[id].SecondsOnLevel;

                    if (double.IsNaN(sum)) sum = 0;

                    return sum;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public static double HysteresisFactor()
        {
            return AlertLevelScale.Hysteresis / 100.0;
        }

        /// <summary>
        /// Not locked itself; GetAverage takes the lock only for the averaging step. Devices
        /// without a state entry are ignored.
        /// </summary>
        private static void DataUpdate(uint id)
        {
            if (!deviceStates.ContainsKey(id)) return;

            AlertLevelDeviceState state = deviceStates[id];
            // The counter is capped at the averaging window of the current level. For example,
            // with a window of 10 it goes 1, 2, …, 10 and then stays at 10.
            state.SecondsOnLevel = Math.Min(state.SecondsOnLevel + 1, AlertLevelScale.GetAveraging(state.AlertLevel));

            // A one-level step is only allowed once a full averaging window has been spent on the
            // current level.
            bool levelMinimumDurationReached = state.SecondsOnLevel == AlertLevelScale.GetAveraging(state.AlertLevel);
            double currentCpm = devices.Find(id).Counts.Cr(DeviceChannels.Calculated);
            double average = GetAverage(id);

            int currentLevel = AlertLevelScale.AlertLevel(average);
            int levelDifferenceFromAverage = currentLevel - state.AlertLevel;
            int levelDifferenceFromCurrent = 0;
            // Hysteresis: the average must still map to a higher level after it is lowered by the
            // factor. For example, with Hysteresis 10, an average of 100 must still give a higher
            // level at 90.
            if (levelDifferenceFromAverage > 0 &&
                AlertLevelScale.AlertLevel(average * (1.0 - HysteresisFactor())) - state.AlertLevel > 0)
            {
                levelDifferenceFromCurrent = Math.Abs(levelDifferenceFromAverage);
            }
            // The same check for going down: the average raised by the factor must still map to a
            // lower level.
            if (levelDifferenceFromAverage < 0 &&
                AlertLevelScale.AlertLevel(average * (1.0 + HysteresisFactor())) - state.AlertLevel < 0)
            {
                levelDifferenceFromCurrent = Math.Abs(levelDifferenceFromAverage);
            }

            // A jump of two or more levels uses the instantaneous count rate, not the average, and
            // ignores the minimum duration.
            if (levelDifferenceFromCurrent > 1)
            {
                // change instantly to the current level if the change is
                // more than one level away
                state.AlertLevel = AlertLevelScale.AlertLevel(currentCpm);
            }
            else
                if (levelDifferenceFromCurrent == 1 &&
                    levelMinimumDurationReached == true)
                {
                    // SecondsOnLevel is not reset here, so the next call caps it at the new
                    // level's window.
                    state.AlertLevel = currentLevel;
                }
            state.LastUpdate = DateTime.Now;
        }

        internal class AlertLevelDeviceState
        {
            public int AlertLevel = 0;
            /// <summary>
            /// Starts at 1, so the first frame already averages over two seconds when the window
            /// allows it.
            /// </summary>
            public int SecondsOnLevel = 1;
            public DateTime LastUpdate = DateTime.Now;

            public AlertLevelDeviceState()
            {
            }
        }
        #endregion
    }
}
