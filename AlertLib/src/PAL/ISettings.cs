/*
 * Settings root that exposes the alarm settings.
 */
namespace AlertLib.PAL
{
    public interface ISettings
    {
        IAlarmSettings Alarm { get; }
    }
}
