using System;

namespace PlcAccess
{
    /// <summary>
    /// One machine identifier that HashCollector gathers: the hash bytes, their index and the
    /// platform they were read on. ToBytes lays them out as the core's Packet.Serialize does: the
    /// payload, then a 32-byte trailer with the platform and the index (big-endian) and filler.
    /// </summary>
    internal sealed class PlcPacket
    {
        private readonly byte[] payload;

        private readonly short index;

        private readonly HashCollector.Platform platform;

        public PlcPacket(byte[] payload, short index, HashCollector.Platform platform)
        {
            this.payload = payload;
            this.index = index;
            this.platform = platform;
        }

        public byte[] ToBytes()
        {
            byte[] trailer = new byte[32];
            trailer[0] = (byte)((uint)this.platform >> 8);
            trailer[1] = (byte)this.platform;
            trailer[2] = (byte)((uint)this.index >> 8);
            trailer[3] = (byte)this.index;
            for (int position = 4; position < trailer.Length; ++position)
            {
                trailer[position] = (byte)(this.payload[position % this.payload.Length] ^ 85U);
            }
            byte[] result = new byte[this.payload.Length + trailer.Length];
            Array.Copy(this.payload, result, this.payload.Length);
            Array.Copy(trailer, 0, result, this.payload.Length, trailer.Length);
            return result;
        }
    }
}
