namespace AlertLib.Util
{
    /// <summary>
    /// Bit fields in a byte array. Bits are numbered from bit 0 of byte 0 upward, so bit 13 is bit
    /// 5 of byte 1. The value's bit 0 is the field's first bit, or its last one when reversed.
    /// </summary>
    public static class BitInt
    {
        public static int Get(byte[] data, int bit, int count)
        {
            return Get(data, bit, count, false);
        }

        public static int Get(byte[] data, int bit, int count, bool reverse)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value |= (data[(bit + i) / 8] >> ((bit + i) % 8) & 1) << (reverse ? count - 1 - i : i);
            return value;
        }

        public static void Set(byte[] data, int bit, int count, int value)
        {
            Set(data, bit, count, false, value);
        }

        public static void Set(byte[] data, int bit, int count, bool reverse, int value)
        {
            for (int i = 0; i < count; i++)
            {
                int b = bit + i;
                int v = value >> (reverse ? count - 1 - i : i) & 1;
                data[b / 8] = (byte)(data[b / 8] & ~(1 << b % 8) | v << b % 8);
            }
        }
    }
}
