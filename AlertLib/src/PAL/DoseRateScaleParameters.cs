/*
 * Holds a multiplier and a flag that decide which dose-rate reading is scaled;
 * ManagedDoseSample.DoseRateScaled passes its dose rate and peak dose rate to ScaleValue.
 */
namespace AlertLib.PAL
{
    public class DoseRateScaleParameters
    {
        bool peak = false;
        double scaleFactor = 1;
        public DoseRateScaleParameters()
        {

        }        
        public DoseRateScaleParameters(DoseRateScaleParameters source)
        {
            scaleFactor = source.scaleFactor;
            peak = source.peak;
        }
        /// <summary>
        /// With Peak false the plain rate is scaled, otherwise the peak rate; e.g. factor 2 with
        /// rates 3 and 5 gives 6 or 10.
        /// </summary>
        public double ScaleValue(double doseRate, double peakDoseRate)
        {
            if (!peak)
            {
                return doseRate * scaleFactor;
            }
            else
            {
                return peakDoseRate * scaleFactor;
            }
        }
        public double ScaleFactor
        {
            get { return scaleFactor; }
            set { scaleFactor = value; }
        }
        public bool Peak
        {
            get { return peak; }
            set { peak = value; }
        }
    }
}
