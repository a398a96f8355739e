using Xunit;

namespace WelveTia.Advanced.Tests
{
    public class LicenseRecordTests
    {
        // With no key a LicenseContext stands on a DefaultPlcDataSource: it must never count as a
        // valid (linked) licence, and it carries no expiry stamp that could be read as a date.
        [Fact]
        public void TheRecordWithoutAKeyIsRestrictedAndNeverValid()
        {
            var record = new DefaultPlcDataSource();

            Assert.True((record.GetStatusFlags() & PlcAccessFlags.Restricted) == PlcAccessFlags.Restricted);
            Assert.False(record.HasLinkedState());
            Assert.False(record.HasDateStamp());
            Assert.False(record.HasTimestamp());
        }
    }
}
