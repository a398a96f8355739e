/*
 * Pairs a byte payload with a version and a WmiQuery.Platform and converts between that and one
 * array whose last 32 bytes form a trailer. Encode and Parse agree on the layout: platform in
 * trailer bytes 0 and 1 and version in bytes 2 and 3, high byte first. Parse reads only those four
 * bytes of the trailer.
 */
using System;

/// <summary>
/// Payload with a trailer holding the platform and version.
/// </summary>
internal sealed class PlatformPayload
{
    private readonly byte[] payload;

    private readonly short version;

    private readonly WmiQuery.Platform platform;

    public PlatformPayload(byte[] payload, short version, WmiQuery.Platform platform)
    {
        this.payload = payload;
        this.version = version;
        this.platform = platform;
    }

    public byte[] Payload()
    {
        return this.payload;
    }

    public short Version()
    {
        return this.version;
    }

    public WmiQuery.Platform TargetPlatform()
    {
        return this.platform;
    }

    /// <summary>
    /// Splits data into payload and its 32 byte trailer.
    /// </summary>
    /// <param name="data">Encoded data.</param>
    /// <returns>Parsed payload.</returns>
    public static PlatformPayload Parse(byte[] data)
    {
        // Everything except the last 32 bytes is payload; input shorter than 32 bytes gives a
        // negative length, and the array allocation throws.
        int length = data.Length - 32;
        byte[] payload = new byte[length];
        byte[] trailer = new byte[32];
        Array.Copy(data, payload, length);
        Array.Copy(data, length, trailer, 0, 32);

        // A big-endian read, so bytes 0x00 0x03 give 3, which is Windows.
        short platform = (short)(trailer[0] << 8 | trailer[1]);
        short version = (short)(trailer[2] << 8 | trailer[3]);
        // Only declared Platform values (1 to 5) pass; a trailer with 0x00 0x06 is refused before
        // any object is built.
        if (!Enum.IsDefined(typeof(WmiQuery.Platform), platform))
        {
            throw new NotSupportedException(string.Format("", platform));
        }

        return new PlatformPayload(payload, version, (WmiQuery.Platform)platform);
    }

    /// <summary>
    /// Appends the 32 byte trailer to the payload.
    /// </summary>
    /// <returns>Encoded data.</returns>
    public byte[] Encode()
    {
        byte[] payload = this.Payload();
        short version = this.Version();
        short platform = (short)this.TargetPlatform();

        byte[] trailer = new byte[32];
        trailer[0] = (byte)(platform >> 8);
        trailer[1] = (byte)platform;
        trailer[2] = (byte)(version >> 8);
        trailer[3] = (byte)version;
        for (int i = 4; i < trailer.Length; i++)
        {
            // Bytes 4 to 31 repeat the payload cyclically, XORed with 85; for a 3-byte payload,
            // byte 4 uses payload[1], byte 5 payload[2] and byte 6 payload[0]. An empty payload
            // makes the modulo divide by zero and throws.
            trailer[i] = (byte)(payload[i % payload.Length] ^ 85);
        }

        byte[] result = new byte[payload.Length + trailer.Length];
        Array.Copy(payload, result, payload.Length);
        Array.Copy(trailer, 0, result, payload.Length, trailer.Length);
        return result;
    }
}
