using System;
using System.IO;
using WelveTia.Advanced;
using Xunit;

namespace WelveTia.Advanced.Tests
{
    public class PlcValueConversionTests
    {
        [Theory]
        [InlineData(1990, 1, 1, 0, 0, 0, 0)]
        [InlineData(2024, 2, 29, 13, 45, 6, 789)]
        [InlineData(2089, 12, 31, 23, 59, 59, 999)]
        public void DateTimeRoundTripsThroughItsBcdBytes(int year, int month, int day, int hour, int minute, int second, int millisecond)
        {
            var value = new DateTime(year, month, day, hour, minute, second, millisecond);

            byte[] bytes = PlcDateTime.GetBytes(value);

            Assert.Equal(8, bytes.Length);
            Assert.Equal((byte) ((year % 100) / 10 << 4 | year % 10), bytes[0]);
            Assert.Equal(value, PlcDateTime.GetDateTime(bytes));
        }

        [Fact]
        public void DateTimeReadsWeekdayInTheLowNibbleOfTheLastByte()
        {
            byte[] bytes = PlcDateTime.GetBytes(new DateTime(2024, 2, 29));

            Assert.Equal((byte) DayOfWeek.Thursday + 1, bytes[7] & 0x0F);
        }

        [Fact]
        public void NegativeTimeReadsBackWithItsSign()
        {
            byte[] bytes = PlcBytes.WriteTime(TimeSpan.FromMilliseconds(-1500), PlcTimePrecision.Time);

            Assert.Equal(TimeSpan.FromMilliseconds(-1500), PlcBytes.ReadTimeSpan(bytes, 0));
        }

        [Fact]
        public void SuccessiveBooleanReadsTakeSuccessiveBits()
        {
            var memory = new MemoryStream(new byte[] { 0x02, 0x01 }, 0, 2, false, true);

            bool[] bits = new PlcDataReader(memory).ReadBoolArray(10);

            Assert.Equal(new[] { false, true, false, false, false, false, false, false, true, false }, bits);
        }

        [Theory]
        [InlineData(10, true, false)]
        [InlineData(9991, false, true)]
        [InlineData(99900, false, true)]
        [InlineData(99901, false, false)]
        public void S5TimeRangesIncludeBothBounds(int milliseconds, bool inTenMilliseconds, bool inOneHundredMilliseconds)
        {
            var value = TimeSpan.FromMilliseconds(milliseconds);

            Assert.Equal(inTenMilliseconds, PlcS5TimeRanges.TenMilliseconds.Contains(value));
            Assert.Equal(inOneHundredMilliseconds, PlcS5TimeRanges.OneHundredMilliseconds.Contains(value));
        }

        [Fact]
        public void BitPastSevenIsWrittenIntoTheFollowingByteOfAPlainMemoryStream()
        {
            byte[] bytes = new byte[3];

            new PlcWriter(new MemoryStream(bytes)).WriteBitAt(0, 11, true);

            Assert.Equal(new byte[] { 0x00, 0x08, 0x00 }, bytes);
        }

        [Fact]
        public void BitWrittenAtThePositionOfAVisibleBufferLandsInThatByte()
        {
            byte[] bytes = new byte[2];
            var writer = new PlcWriter(new MemoryStream(bytes, 0, 2, true, true));
            writer.BaseStream.Position = 1;

            writer.Write(true);

            Assert.Equal(new byte[] { 0x00, 0x01 }, bytes);
        }
    }
}
