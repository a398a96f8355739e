using System;
using Xunit;

namespace WelveTia.Advanced.MatLab.Tests
{
    public class HelperTests
    {
        [Fact]
        public void DateNumbersAndDaysConvertBothWays()
        {
            Assert.Equal(DateTime.MinValue, Helper.ToDateTime(367d));
            Assert.Equal(new DateTime(2020, 1, 1, 12, 0, 0), Helper.ToDateTime(737791.5));
            Assert.Equal(737791d, Helper.ToDateNumber(new DateTime(2020, 1, 1)));
            Assert.Equal(TimeSpan.FromHours(36), Helper.ToTimeSpan(1.5));
            Assert.Equal(1.5, Helper.ToDays(TimeSpan.FromHours(36)));
            // Below a millisecond is dropped.
            Assert.Equal(0d, Helper.ToDays(TimeSpan.FromTicks(9999)));
        }

        [Fact]
        public void DateNumbersOutsideTheDateRangeAreRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Helper.ToDateTime(366d));
            Assert.Throws<OverflowException>(() => Helper.ToDateTime(1e20));
            Assert.Throws<OverflowException>(() => Helper.ToTimeSpan(1e20));
        }

        [Fact]
        public void ObjectsNotMadeByTheFactoryAreRefused()
        {
            var device = new object();
            Assert.Throws<ArgumentException>(() => Helper.ApplyChannelType(device, 1));
            Assert.Throws<ArgumentException>(() => Helper.ApplyDeviceType(device, 1));
            Assert.Throws<ArgumentException>(() => Helper.GetValue(device, device));
            Assert.Throws<ArgumentException>(() => Helper.SetValue(device, device, 1));
        }
    }
}
