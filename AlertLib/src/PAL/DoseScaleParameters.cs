/*
 * Holds one multiplier for accumulated dose; ManagedDoseSample.DoseScaled uses it, and the default
 * factor of 1 returns the dose unchanged.
 */
namespace AlertLib.PAL
{
    public class DoseScaleParameters
    {
        double scaleFactor = 1;
        
        public DoseScaleParameters()
        {

        }

        public DoseScaleParameters(DoseScaleParameters source)
        {
            scaleFactor = source.scaleFactor;
        }
        public double ScaleValue(double dose)
        {
            return dose * scaleFactor;
        }
        public double ScaleFactor
        {
            get { return scaleFactor; }
            set { scaleFactor = value; }
        }
    }
}
