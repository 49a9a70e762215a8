using System;

namespace AlertLib
{
    /// <summary>
    /// Defines units used with DoseValue class.
    /// </summary>
    public enum RadiationUnit : byte
    {
        Sievert = 1,
        Gray = 0
    };

    /// <summary>
    /// Calculates and outputs results.
    /// </summary>
    public struct DoseValue : IComparable
    {
        private RadiationUnit unit;
        /// <summary>
        /// Stored internally as a µSv number whatever the unit; Unit only changes the label.
        /// </summary>
        private double µSvValue;
        private bool myIsRateFlag;

        public int CompareTo(object obj)
        {
            // Compares by stored value only; unit and rate flag are ignored. Any object that is
            // not a DoseValue compares as equal (0).
            if (obj is DoseValue)
                return this.µSvValue.CompareTo(((DoseValue)obj).µSvValue);
            return 0;
        }

        public double Value
        {
            get { return ConvertFromSievert(µSvValue, unit); }
            set { µSvValue = ConvertToSievert(value, unit); }
        }

        public double µSievertValue
        {
            get 
            {
                return µSvValue;
            }
            set
            {
                µSvValue = value;
            }
        }

        public RadiationUnit Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// Creates a dose (not a rate) in sievert; the value is taken as µSv.
        /// </summary>
        public DoseValue(double value)
        {
            µSvValue = value;
            unit = RadiationUnit.Sievert;
            myIsRateFlag = false;
        }

        public DoseValue(double value, bool anIsRateFlag)
        {
            µSvValue = value;
            unit = RadiationUnit.Sievert;
            myIsRateFlag = anIsRateFlag;
        }
        
        public DoseValue(RadiationUnit unit)
        {
            µSvValue = 0;
            this.unit = unit;
            myIsRateFlag = false;
        }

        public DoseValue(double value, RadiationUnit unit)
        {
            µSvValue = value;
            this.unit = unit;
            myIsRateFlag = false;
        }

        /// <summary>
        /// Returns a string representation of the object while preserving units and rounding etc.
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return ToString("a");
        }

        /// <summary>
        /// Converts the numeric value of the current Value object to its equivalent string representation using the specified format.
        /// </summary>
        /// <param name="format">Format
        ///  U - return numerics only
        ///  u - return scale and unit only
        ///  r - use rate unit
        ///  other - return numeric, scale and unit
        /// </param>
        /// <returns>String</returns>
        public string ToString(String format)
        {
            string[] metricList = new string[] { "µ", "m" };
            string stringUnit = unit == RadiationUnit.Gray ?
                (format == "r" || myIsRateFlag ? "Gy/h" : "Gy") :
                (format == "r" || myIsRateFlag ? "Sv/h" : "Sv");    
            int scaleCounter = 0;
            int decimals = 0;
            bool isTooHigh = false;

            double value = µSvValue;

            // Scales by 1000 at most once, since the only prefixes are µ and m. For example, 2500
            // becomes 2.5 with the prefix m, while 5,000,000 becomes 5000 with m.
            while ((value > 0 ? (value >= 1000) : (value < -1000)) && scaleCounter < metricList.Length - 1)
            {
                value /= 1000.0;
                scaleCounter++;
            }

            // Decimals are chosen from the unscaled µSv value. For example, 2500 µSv shows as 2.50
            // mSv and 25000 shows as 25.0 mSv.
            if (µSvValue < 1)
            {
                decimals = 0;

                // Values below 0.5 µSv are shown as 0. With no decimals, values from 0.5 up to 1
                // round to 1.
                if (µSvValue < 0.5) value = 0;
            }
            else
                if (µSvValue < 1000)
                {
                    decimals = 0;
                }
                else
                    if (µSvValue < 10000)
                    {
                        decimals = 2;
                    }
                    else
                        if (µSvValue < 100000)
                        {
                            // From 100000 up to 10000000 no branch is taken, so decimals stays 0
                            // and isTooHigh stays false. For example, 150000 shows as 150 mSv.
                            decimals = 1;
                        }
                        else
                            if (µSvValue > 10000000)
                            {
                                isTooHigh = true;
                            }

            

            if (format == "U") // return numeric only
            {
                if (isTooHigh)
                {
                    // Out of measuring range, don't output Sv
                    return "----";
                }
                else
                {
                    // The N format adds group separators and depends on the current culture.
                    return string.Format("{0:N" + decimals.ToString() + "}", value);
                }
            }
            else
                if (format == "u") // return scale and unit only
                {
                    // Formats without a number, but the prefix still follows the scaling of the
                    // current value.
                    return string.Format("{0}{1}", metricList[scaleCounter], stringUnit);
                }
                else
                {
                    if (isTooHigh)
                    {
                        // Out of measuring range, don't output Sv
                        return string.Format("{0} {1}{2}", "----", metricList[scaleCounter], stringUnit);
                    }
                    else
                    {
                        return string.Format("{0:N" + decimals.ToString() + "} {1}{2}", value, metricList[scaleCounter], stringUnit);
                    }
                }
        }

        /// <summary>
        ///  Converts value from µSv to given RadiationUnit
        /// </summary>
        /// <param name="µSvValue">µSv value</param>
        /// <param name="unit">RadiationUnit</param>
        /// <returns></returns>
        private static double ConvertFromSievert(double µSvValue, RadiationUnit unit)
        {
            // Both sievert and gray have 1-0 correspondence in µ-modifier.
            double v = 1.0;
            // The factor is 1, so Value and µSievertValue hold the same number for both units.
            return µSvValue * v;
        }

        /// <summary>
        /// Converts value from given RadiationUnit to µSv
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="unit">RadiationUnit</param>
        /// <returns>µSv</returns>
        private static double ConvertToSievert(double value, RadiationUnit unit)
        {
            // Both sievert and gray have 1-0 correspondence in µ-modifier.
            double v = 1.0;
            return value * v;
        }
    }
}
