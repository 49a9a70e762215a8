/*
 * Maps the sensor calibration record at offset 568 of the ExternalFlashV1_03 layout. It holds four
 * normalization factors and four offsets, each read and written through Float16Serializer,
 * followed by a signed 16-bit thermo constant.
 */
using System.ComponentModel;
using VelroRia;
using AlertLib.RealPDM;
using TypeConverter = System.ComponentModel.TypeConverterAttribute;

namespace AlertLib.DebugPDM
{
    [MemSegment( typeof(ExternalFlashV1_03), 568 )]
    public class SensorCalibration : FlashSegment<SensorCalibration>
    {
        /// <summary>
        /// Both arrays have a fixed length of four and no setters, so edits change their elements
        /// in place.
        /// </summary>
        float[] normalizaionFactors = new float[4];
        float[] offsets = new float[4];
        short thermoConstantFactor;

        [Description("Sensor normalization factors")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0, Serializer = typeof(Float16Serializer))]
        public float[] NormalizationFactors
        {
            get { return normalizaionFactors; }
        }

        [Description("Sensor offsets")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1, Serializer = typeof(Float16Serializer))]
        public float[] Offsets
        {
            get { return offsets; }
        }

        [Description("Thermo constant factor for thermo compensation")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public short ThermoConstantFactor
        {
            get { return thermoConstantFactor; }
            set { thermoConstantFactor = value; }
        }
    }
}
