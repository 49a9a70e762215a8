using System;

namespace AlertLib
{
    /// <summary>
    /// Device time stamps. A PDS time counts seconds from 500000000 s after 1970-01-01
    /// (1985-11-05 00:53:20); a UTC stamp counts unix seconds, refined by the device's 32768 Hz
    /// clock.
    /// </summary>
    public static class PdsTime
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);
        private const long PdsOffset = 500000000L;

        public static DateTime datetime(uint pdstime)
        {
            return UnixEpoch.AddSeconds(pdstime + PdsOffset);
        }

        public static uint epochtime(DateTime time)
        {
            return (uint)((long)time.Subtract(UnixEpoch).TotalSeconds - PdsOffset);
        }

        /// <summary>
        /// The unix seconds plus the part of a second that the 32k clock has counted.
        /// </summary>
        public static DateTime DateTimeUTC32K(uint utc, uint t32k)
        {
            return UnixEpoch.AddSeconds(utc + (t32k % 32768) / 32768.0);
        }
    }
}
