using System;

namespace VelroRia
{
    /// <summary>
    /// Integer parsing for text written either as hex with a "0x" prefix (two's complement for the
    /// signed types) or as decimal.
    /// </summary>
    public static class Hex
    {
        private static bool Strip(ref string text)
        {
            text = text.Trim();
            bool hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            if (hex) text = text.Substring(2);
            return hex;
        }

        public static sbyte Int8(string text) { return Strip(ref text) ? Convert.ToSByte(text, 16) : sbyte.Parse(text); }
        public static short Int16(string text) { return Strip(ref text) ? Convert.ToInt16(text, 16) : short.Parse(text); }
        public static int Int32(string text) { return Strip(ref text) ? Convert.ToInt32(text, 16) : int.Parse(text); }
        public static long Int64(string text) { return Strip(ref text) ? Convert.ToInt64(text, 16) : long.Parse(text); }
        public static byte uInt8(string text) { return Strip(ref text) ? Convert.ToByte(text, 16) : byte.Parse(text); }
        public static ushort uInt16(string text) { return Strip(ref text) ? Convert.ToUInt16(text, 16) : ushort.Parse(text); }
        public static uint uInt32(string text) { return Strip(ref text) ? Convert.ToUInt32(text, 16) : uint.Parse(text); }
        public static ulong uInt64(string text) { return Strip(ref text) ? Convert.ToUInt64(text, 16) : ulong.Parse(text); }

        /// <summary>The bytes as hex pairs separated by spaces, for example "1A 00 FF".</summary>
        public static string ToString(byte[] data)
        {
            return BitConverter.ToString(data).Replace('-', ' ');
        }
    }

    /// <summary>The type column of a struct layout file, read by name.</summary>
    public enum StructItemType { UnKnown, IntValue, uIntValue, FloatValue, TextString, DateTime2000, DateTime1970, UcfValue }
}
