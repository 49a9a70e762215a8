/*
 * Alarm with an enable switch and low and high float limits that raises property-change
 * notifications.
 */
using System.ComponentModel;

namespace AlertLib.PAL
{
    public interface IAlarm : INotifyPropertyChanged
    {
        bool Enabled { get; set; }

        float LowLimit { get; set; }

        float HighLimit { get; set; }
    }
}
