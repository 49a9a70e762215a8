/*
 * Settings exposes an alarm settings group, and AlarmSettings exposes audio, dose-rate,
 * monthly-dose and trip-dose alarms. Every property here returns null.
 */
using VelroRia;
using AlertLib.PAL;

namespace AlertLib.RealPDM
{
    internal class Settings : ISettings
    {
        public IAlarmSettings Alarm { get { return null; } }
    }

    internal class AlarmSettings : IAlarmSettings
    {
        public IAudioAlarm AudioAlarm { get { return null; } }
        public IAlarm DoseRate { get { return null; } }
        public IAlarm MonthlyDose { get { return null; } }
        public IAlarm TripDose { get { return null; } }
    }
}
