using System.Linq;

namespace AlertLib.PAL
{
    /// <summary>
    /// DE> Identifikasjonsnummer identifiserer dosereadings i flash minnet.
    /// </summary>
    public enum LogType : ushort
    {
        /// <summary>
        /// DE> Ubestemt slot i flash.
        /// </summary>
        Unused = 0,

        /// <summary>
        /// DE> 1 sekunds logg av H'(10) pulser, målt i delta counts. 20MAX
        /// </summary>
        Hp10DeltaSecond = 1,

        /// <summary>
        /// DE> 1 timers logg av H'(10) pulser, målt i delta counts. 20 MAX 
        /// </summary>
        Hp10DeltaHour = 2,

        /// <summary>
        /// DE> Dagens logg av H'(0.07) dose readings, target 10 readings. eller 1 minutter composite
        /// </summary>
        Hp007Day = 3,

        /// <summary>
        /// DE> Treårs log av daglige H'(0.07) dose readings, target 24 readings.
        /// </summary>
        Hp3Day = 4,

        /// <summary>
        /// DE> Unexpected restart of the dosimeter due to some error condition, or by remote command,
        /// or by low battery condition or by overheat condition.
        /// </summary>
        Event = 5,

        /// <summary>
        /// DE> Blocks of logged plot samples from the dosimeter.
        /// </summary>
        PlotSample = 1000,

        /// <summary>
        /// DE> Used to create a hidden backup log with H'(10) readings stored for more than 70.8 hours (1000 entries).
        /// </summary>
        HiddenHp10DeltaHour = 2000,

        /// <summary>
        /// Value sits next to HiddenHp10DeltaHour at 2100, in the same thousands band as the hidden
        /// hourly log. The values are stored as ushort, so every entry must stay below 65536. Codes
        /// 1 to 5 match the slot identifiers in the device flash, per the enum summary. The entries
        /// at 1000 and above lie in separate bands well clear of those low slot codes. Keep the
        /// numbers unchanged, because stored logs and device data refer to them by value.
        /// </summary>
        DuplicateHp10DeltaHour = 2100,

        /// <summary>
        /// DE> Current measured data for H'(10) or H'(3) in Counts.
        /// </summary>
        CurrentSample = 3000,
    }
}
