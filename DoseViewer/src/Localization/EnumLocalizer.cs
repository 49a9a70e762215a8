/*
 * Turns values of two AlertLib.PAL enums, body position and wearer function, into display text
 * from the Strings resources, with an empty string for any value that has no case.
 */
namespace DoseViewer.Localization
{
    public static class EnumLocalizer
    {
        public static string Localize( AlertLib.PAL.PositionOnBody position )
        {
            switch ( position )
            {
                case AlertLib.PAL.PositionOnBody.Hand:
                    return Strings.PositionOnBody_HandText;
                case AlertLib.PAL.PositionOnBody.Head:
                    return Strings.PositionOnBody_HeadText;
                case AlertLib.PAL.PositionOnBody.Belly:
                    return Strings.PositionOnBody_BellyText;
                case AlertLib.PAL.PositionOnBody.Leg:
                    return Strings.PositionOnBody_LegText;
                case AlertLib.PAL.PositionOnBody.Torso:
                    return Strings.PositionOnBody_TorsoText;
                case AlertLib.PAL.PositionOnBody.Other:
                    return Strings.PositionOnBody_OtherText;
                // Values without a case, such as an integer cast to the enum that names no member,
                // return empty text rather than throwing, so a newly added member shows blank
                // until it gets its own case here.
                default:
                    return string.Empty;
            }
        }

        public static string Localize( AlertLib.PAL.Function function )
        {
            switch ( function )
            {
                case AlertLib.PAL.Function.Doctor:
                    return Strings.WearerFunctionEnum_DoctorText;
                case AlertLib.PAL.Function.Nurse:
                    return Strings.WearerFunctionEnum_NurseText;
                case AlertLib.PAL.Function.Technician:
                    return Strings.WearerFunctionEnum_TechnicianText;
                case AlertLib.PAL.Function.Other:
                    return Strings.WearerFunctionEnum_OtherText;
                // As above, unmapped Function values return empty text, so callers cannot tell
                // them apart from a missing label.
                default:
                    return string.Empty;
            }
        }
    }
}
