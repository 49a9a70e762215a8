using System;
using System.Drawing;

namespace VelroRia.Controls
{
	/// <summary>
	/// A colour as hue (degrees 0..360), saturation and luminance (0..1).
	/// </summary>
	public class HSL
	{
		public HSL(float hue, float saturation, float luminance)
		{
			Hue = hue;
			Saturation = saturation;
			Luminance = luminance;
		}

		public float Hue { get; private set; }
		public float Saturation { get; private set; }
		public float Luminance { get; private set; }

		/// <summary>System.Drawing reads hue, saturation and brightness the HSL way.</summary>
		public static HSL FromRGB(Color color)
		{
			return new HSL(color.GetHue(), color.GetSaturation(), color.GetBrightness());
		}

		public Color RGB
		{
			get
			{
				// With luminance 0.5, saturation 1 and hue 0, q is 1 and p is 0. Red reads 255,
				// green reads 0, and blue (t -1/3, wrapped to 2/3) reads 0.
				float q = Luminance < 0.5f ? Luminance * (1 + Saturation) : Luminance + Saturation - Luminance * Saturation;
				float p = 2 * Luminance - q;
				float h = Hue / 360f;
				return Color.FromArgb(Channel(p, q, h + 1 / 3f), Channel(p, q, h), Channel(p, q, h - 1 / 3f));
			}
		}

		private static int Channel(float p, float q, float t)
		{
			// This wraps t into 0..1, so h ± 1/3 may leave that range.
			t -= (float)Math.Floor(t);
			float value = t < 1 / 6f ? p + (q - p) * 6 * t : t < 0.5f ? q : t < 2 / 3f ? p + (q - p) * (2 / 3f - t) * 6 : p;
			return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
		}
	}
}
