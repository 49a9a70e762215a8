/*
 * Converts hue, saturation and value, each taken as a fraction below or up to 1, to an RGB Color.
 * Hue times six picks one of six sectors, and the fractional part of that product sets the ramping
 * channel.
 */
using System;
using System.Drawing;

namespace VelroRia
{
	public static class HSVColorSpace
	{
		public static Color GetColor(double h, double s, double v)
		{
			double tmpR, tmpG, tmpB;
			// Zero saturation gives a grey, with every channel equal to v.
			if (s == 0)
			{
				tmpR = v;
				tmpG = v;
				tmpB = v;
			}
			else
			{
				var tmpH = h * 6;
				var i = Math.Floor(tmpH);
				var f = v * (1 - (s));
				var p1 = v * (1 - (s * (tmpH - i)));
				var p2 = v * (1 - (s * (1 - (tmpH - i))));

				if (i == 0)
				{
					tmpR = v;
					tmpG = p2;
					tmpB = f;
				}
				else if (i == 1)
				{
					tmpR = p1;
					tmpG = v;
					tmpB = f;
				}
				else if (i == 2)
				{
					tmpR = f;
					tmpG = v;
					tmpB = p2;
				}
				else if (i == 3)
				{
					tmpR = f;
					tmpG = p1;
					tmpB = v;
				}
				else if (i == 4)
				{
					tmpR = p2;
					tmpG = f;
					tmpB = v;
				}
				else
				{
					tmpR = v;
					tmpG = f;
					tmpB = p1;
				}
			}

			// Channels are truncated, not rounded, so v=0.5 gives 127 rather than 128.
			return Color.FromArgb((int)(tmpR * 255), (int)(tmpG * 255), (int)(tmpB * 255));
		}
	}
}
