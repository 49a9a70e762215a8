/*
 * Groups the audio alarm with the dose-rate, monthly and trip dose alarms.
 */
namespace AlertLib.PAL
{
    public interface IAlarmSettings
    {
        IAudioAlarm AudioAlarm { get; }

        IAlarm DoseRate { get; }

        IAlarm MonthlyDose { get; }

        IAlarm TripDose { get; }
    }
}
