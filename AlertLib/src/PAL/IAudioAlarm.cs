/*
 * Audio alarm float values for dose rate, monthly and trip dose plus a mode, with change
 * notifications.
 */
using System.ComponentModel;

namespace AlertLib.PAL
{
    public interface IAudioAlarm : INotifyPropertyChanged
    {
        float DoseRate { get; set; }

        float MonthlyDose { get; set; }

        float TripDose { get; set; }

        AudioMode AudioMode { get; set; }
    }
}
