using System;
using WelveTia;
using Xunit;

namespace WelveTia.Advanced.Tests
{
    public class MultiItemRequestTests
    {
        [Fact]
        public void ReadEntryHandsOutWhatTheSenderStoredOnceDone()
        {
            var entry = new IPS7RdMulti();
            var values = new int[2];
            Assert.Equal(-20, entry.DWord('D', 1, 4, 3, values));
            Assert.Equal(0, entry.DWord('D', 1, 4, 2, values));
            Assert.Equal('D', entry.DataArea);

            // What the sender stores for the entry: Cnt values of the PC type.
            byte[] read = new byte[8];
            Buffer.BlockCopy(new[] { 7, -9 }, 0, read, 0, 8);
            entry.request.DataBuf = read;
            Assert.Equal(-1, entry.GetData(values));
            Assert.Equal(new[] { 0, 0 }, values);

            entry.Result = 0;
            Assert.Equal(0, entry.GetData(values));
            Assert.Equal(new[] { 7, -9 }, values);
        }

        [Fact]
        public void ReadEntryRefusesAnArrayShorterThanTheRead()
        {
            var entry = new IPS7RdMulti();
            var values = new int[2];
            Assert.Equal(-20, entry.DWord('D', 1, 4, 3, values));
            entry.request.DataBuf = new byte[12];
            entry.Result = 0;

            Assert.Equal(-20, entry.GetData(values));
        }

        [Fact]
        public void SignedAndUnsigned64BitEntriesCarryTheirOwnTypeCodes()
        {
            var read = new IPS7RdMulti();
            Assert.Equal(0, read.Int64('D', 1, 0, 1, new long[1]));
            Assert.Equal(S7DataTypes.IPS7_LINT, read.DataType);
            Assert.Equal(0, read.UInt64('D', 1, 0, 1, new ulong[1]));
            Assert.Equal(S7DataTypes.IPS7_ULINT, read.DataType);

            var write = new IPS7WrMulti();
            Assert.Equal(0, write.Int64('D', 1, 0, 1, new long[1]));
            Assert.Equal(S7DataTypes.IPS7_LINT, write.request.DataType);
            Assert.Equal(0, write.UInt64('D', 1, 0, 1, new ulong[1]));
            Assert.Equal(S7DataTypes.IPS7_ULINT, write.request.DataType);
        }

        [Fact]
        public void WriteEntryKeepsTheValuesToSend()
        {
            var entry = new IPS7WrMulti();
            Assert.Equal(0, entry.Word('M', 0, 10, 2, new ushort[] { 1, 0xABCD }));
            Assert.Equal(new byte[] { 1, 0, 0xCD, 0xAB }, entry.data);
            Assert.Equal(10, entry.request.Start);
            Assert.Equal(-20, entry.Real('M', 0, 10, 3, new float[2]));
        }
    }
}
