using System;
using Xunit;

namespace WelveTia.Advanced.Com.Tests
{
    using PlcRawType = Welrator.Advanced.PlcRawType;

    public class AddressRulesTests
    {
        [Fact]
        public void AddressesShareTheirAreaAndSortByAreaNumberByteAndBit()
        {
            BlockAddress db1 = BlockAddress.CreateDataBlock(1);
            Assert.Same(db1, BlockAddress.CreateDataBlock(1));
            Assert.Same(BlockAddress.GetFlag(), BlockAddress.Create(BlockKind.Flag));

            PlcAddress2 byte4 = new PlcAddress2(db1, PlcRawType.Byte, 4);
            Assert.True(byte4.CompareTo(new PlcAddress2(BlockAddress.CreateDataBlock(2), PlcRawType.Byte, 0)) < 0);
            Assert.True(new PlcAddress2(db1, PlcRawType.Bit, 4, 1).CompareTo(new PlcAddress2(db1, PlcRawType.Bit, 4, 5)) < 0);
            Assert.Equal(byte4, new PlcAddress2(BlockKind.DataBlock, 1, PlcRawType.Byte, 4));
            Assert.Equal(1, byte4.GetAreaNumber());
            Assert.Same(BlockAddress.GetCounter(), new PlcAddress2(BlockAddress.GetCounter(), PlcRawType.Word, 3).GetArea());
        }

        [Theory]
        [InlineData(0)] // a number is for data blocks only
        [InlineData(1)] // a data block needs its number
        [InlineData(2)] // a byte-level address cannot be Bit
        [InlineData(3)] // no bit address in the timer area
        public void InvalidAreaAndTypeCombinationsAreRefused(int rule)
        {
            Action[] build =
            {
                () => new PlcAddress2(BlockKind.Flag, 5, PlcRawType.Byte, 0),
                () => new PlcAddress2(BlockKind.DataBlock, PlcRawType.Byte, 0),
                () => new PlcAddress2(BlockAddress.GetInput(), PlcRawType.Bit, 0),
                () => new PlcAddress2(BlockAddress.GetTimer(), PlcRawType.Bit, 0, 1),
            };
            ArgumentException e = Assert.Throws<ArgumentException>(build[rule]);
            Assert.False(string.IsNullOrEmpty(e.Message));
        }

        [Fact]
        public void OffsetsOutOfRangeAreRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new PlcAddress2(BlockAddress.GetFlag(), PlcRawType.Byte, 65536));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PlcAddress2(BlockAddress.GetFlag(), PlcRawType.Bit, 0, 8));
            Assert.Throws<ArgumentOutOfRangeException>(() => BlockAddress.CreateDataBlock(65536));
        }

        [Fact]
        public void OffsetPastTheLastByteOfAnAreaOtherThanADataBlockIsRefused()
        {
            PlcAddress2 lastFlagByte = new PlcAddress2(BlockAddress.GetFlag(), PlcRawType.Byte, 65535);
            Assert.Throws<ArgumentOutOfRangeException>(() => lastFlagByte.Offset(0, 1));
        }
    }
}
