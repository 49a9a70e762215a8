/*
 * Flash segment holding four four-element float tables and a short threshold, laid out for
 * ExternalFlashV1_03 as members 0 to 4.
 */
namespace AlertLib.RealPDM
{
	using System.ComponentModel;

	[MemSegment(typeof(ExternalFlashV1_03), 0x024A)]
	public class ConstantFactors : FlashSegment<ConstantFactors>
	{
		/// <summary>
		/// The arrays are fixed at four elements and exposed without setters, so callers change the
		/// factors in place through the returned array rather than replacing it.
		/// </summary>
		private float[] a = new float[4];
		private float[] hp10 = new float[4];
		private float[] hp007 = new float[4];
		private float[] hp3 = new float[4];
		private short threshold;

		public ConstantFactors()
		{
		}

        [Description("Constant factors A")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0, Serializer = typeof(Float16Serializer))]
		public float[] A
		{
			get { return a; }
		}

        [Description("Constant factors B (HP10)")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1, Serializer = typeof(Float16Serializer))]
		public float[] HP10
		{
			get { return hp10; }
		}

        [Description("Constant factors B (HP007)")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2, Serializer = typeof(Float16Serializer))]
		public float[] HP007
		{
			get { return hp007; }
		}

        [Description("Constant factors B (HP3)")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3, Serializer = typeof(Float16Serializer))]
		public float[] HP3
		{
			get { return hp3; }
		}

        /// <summary>
        /// Unlike the four tables, Threshold names no Serializer, so it is not passed through
        /// Float16Serializer.
        /// </summary>
        [Description("Threshold CF Algorithm")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 4)]
		public short Threshold
		{
			get { return threshold; }
			set { threshold = value; }
		}

	}
}
