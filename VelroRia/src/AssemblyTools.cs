/*
 * Derives a date for an assembly from its file: the linker timestamp in the PE header, the file's
 * last write time, or the build and revision parts of an automatically generated version number.
 * The version-based date falls back to the write time when the version does not fit that scheme or
 * gives an out-of-range date.
 */
using System;
using System.Reflection;
using System.IO;

namespace VelroRia
{
        public static class AssemblyTools
        {
            /// <summary>
            /// Retrieves the linker timestamp.
            /// </summary>
            /// <param name="a">The assembly.</param>
            /// <returns></returns>
            public static DateTime LinkerTimestamp(Assembly a)
            {
                string filePath = a.Location;
                // Offset 60 of the DOS header holds the file position of the PE signature; the
                // timestamp sits 8 bytes after it, past the 4-byte signature and the machine and
                // section-count fields.
                const int peHeaderOffset = 60;
                const int linkerTimestampOffset = 8;
                byte[] b = new byte[2048];
                Stream s = null;
                try
                {
                    s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    // Only the first 2048 bytes are read, so the PE header must lie within them.
                    s.Read(b, 0, 2048);
                }
                finally
                {
                    if (s != null)
                    {
                        s.Close();
                    }
                }
                int i = BitConverter.ToInt32(b, peHeaderOffset);
                int secondsSince1970 = BitConverter.ToInt32(b, i + linkerTimestampOffset);
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
                dt = dt.AddSeconds(secondsSince1970);
                // Moves from UTC toward local time using only the whole-hour part of the offset
                // for that date.
                dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
                return dt;
            }
            public static DateTime AssemblyLastWriteTime(Assembly a)
            {
                try
                {
                    return File.GetLastWriteTime(a.Location);
                }
                catch
                {
                    // Any failure reading the file yields DateTime.MaxValue instead of an
                    // exception.
                    return DateTime.MaxValue;
                }
            }
            private static DateTime AssemblyBuildDate(Assembly a)
            {
                Version v = a.GetName().Version;
                DateTime dt;
                // Build values below 730 or a zero revision are not treated as generated, so the
                // file time is used.
                if (v.Build < 730 || v.Revision == 0)
                {
                    dt = AssemblyLastWriteTime(a);
                }
                else
                {
                    // Build counts days and revision counts two-second units from the base date,
                    // e.g. build 100 and revision 1800 give 100 days and one hour.
                    dt = new DateTime(2000, 1, 1, 0, 0, 0).AddDays((double)v.Build).AddSeconds((double)(v.Revision * 2));
                    if (TimeZone.IsDaylightSavingTime(dt, TimeZone.CurrentTimeZone.GetDaylightChanges(dt.Year)))
                    {
                        dt = dt.AddHours(1);
                    }
                    // A result in the future or before the base date is discarded for the file
                    // time.
                    if (dt > DateTime.Now || dt < new DateTime(2000, 1, 1, 0, 0, 0))
                    {
                        dt = AssemblyLastWriteTime(a);
                    }
                }
                return dt;
            }
        }
}
