namespace DoseViewer.Localization
{
    /// <summary>
    /// Maps the wearer enums to text from the Strings resources, so the result follows the UI
    /// culture those resources resolve against.
    /// </summary>
    public static class EnumLocalizer
    {
        public static string Localize( AlertLib.PAL.PositionOnBody position )
        {
            switch ( position )
            {
                case AlertLib.PAL.PositionOnBody.HAND:
                    return Strings.PositionOnBody_HandText;
                case AlertLib.PAL.PositionOnBody.HEAD:
                    return Strings.PositionOnBody_HeadText;
                case AlertLib.PAL.PositionOnBody.BELLY:
                    return Strings.PositionOnBody_BellyText;
                case AlertLib.PAL.PositionOnBody.LEG:
                    return Strings.PositionOnBody_LegText;
                case AlertLib.PAL.PositionOnBody.TORSO:
                    return Strings.PositionOnBody_TorsoText;
                case AlertLib.PAL.PositionOnBody.OTHER:
                    return Strings.PositionOnBody_OtherText;
                default:
                    // Values without a case, including integers cast to the enum, give an empty
                    // string instead of throwing, so callers can bind the result directly.
                    return string.Empty;
            }
        }

        public static string Localize( AlertLib.PAL.Function function )
        {
            switch ( function )
            {
                case AlertLib.PAL.Function.DOCTOR:
                    return Strings.WearerFunctionEnum_DoctorText;
                case AlertLib.PAL.Function.NURSE:
                    return Strings.WearerFunctionEnum_NurseText;
                case AlertLib.PAL.Function.TECHNICIAN:
                    return Strings.WearerFunctionEnum_TechnicianText;
                case AlertLib.PAL.Function.OTHER:
                    return Strings.WearerFunctionEnum_OtherText;
                default:
                    // Same rule as for body positions: an unmapped role shows as an empty cell.
                    return string.Empty;
            }
        }
    }
}
