using System;
using Lorvirix.Link.IsoOnTcp;
using PlcAccess;
using Xunit;

namespace WelveTia.Advanced.MatLab.Tests
{
    public class TransportTests
    {
        [Fact]
        public void FrameHeaderWritesAndReadsTheRfc1006Length()
        {
            var buffer = new byte[4];
            Assert.Equal(4, FrameHeader.WriteHeader(buffer, 27));
            Assert.Equal(new byte[] { 3, 0, 0, 31 }, buffer);
            Assert.Equal(4, FrameHeader.ReadHeader(buffer, out int length));
            Assert.Equal(27, length);
            Assert.Throws<ArgumentOutOfRangeException>(() => FrameHeader.WriteHeader(buffer, 65532));
        }

        [Theory]
        [InlineData(new byte[] { 4, 0, 0, 31 })]
        [InlineData(new byte[] { 3, 0, 0, 3 })]
        [InlineData(new byte[] { 3, 0, 0 })]
        public void FrameHeaderRejectsABadHeader(byte[] header)
        {
            var ex = Assert.Throws<Rfc1006Exception>(() => FrameHeader.ReadHeader(header, out _));
            Assert.Equal(Rfc1006Error.ProtocolViolation, ex.Error);
        }

        [Fact]
        public void IsoTpduHeaderReadsTheDataUnitAndItsUserData()
        {
            var header = new IsoTpduHeader(new byte[] { 2, 0xF0, 0x80, 0x32, 1 });
            Assert.True(header.IsData());
            Assert.True(header.IsLastDataUnit());
            Assert.False(header.IsConnectionConfirm());
            Assert.Equal(new byte[] { 0x32, 1 }, header.GetUserData().ToArray());
        }
    }
}
