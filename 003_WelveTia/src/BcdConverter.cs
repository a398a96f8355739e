/// <summary>
/// Packs two decimal digits into one byte (tens in the high nibble, units in the low one) and back:
/// 42 is 0x42.
/// </summary>
internal static class BcdConverter
{
    public static byte GetBcd(int value)
    {
        return (byte) ((value / 10) << 4 | (value % 10));
    }

    public static int ToInt32(byte value)
    {
        return ((value & 0xF0) >> 4) * 10 + (value & 0x0F);
    }
}
