using System;
using Xunit;

namespace WelveTia.Advanced.Tests
{
    // Licenser itself builds its LicenseContext from hidden texts (LicenseInfo.CreateDefault, the
    // LicenseContext constructor's guard), so these tests stand on the record beneath it: the
    // LicenseEntry that carries the evaluation data when no key is set.
    public class LicenceTests
    {
        private const string Modulus = "1Bm3Y8of900X4BERj18Y/QhUziEuS8oZ25zh37BiO6o=";

        private static LicenseEntry Evaluation(Action<global::LicenseInfo> limits)
        {
            var info = new global::LicenseInfo();
            limits(info);
            return new LicenseEntry(Guid.Parse("F1FC03CD-6135-47B4-804E-05A595487275"), Modulus, null, new LicenseFeature(info, DateTime.UtcNow, "1"));
        }

        // The run time of the evaluation is counted in whole minutes from the process start; the
        // limit is reached when the minutes come up to it, and then the licence is restricted.
        [Theory]
        [InlineData((short)30, false)]
        [InlineData((short)0, true)]
        public void TheRuntimeLimitRestrictsTheEvaluation(short maxRuntime, bool restricted)
        {
            var entry = Evaluation(info => info.SetMaxRuntime(maxRuntime));

            Assert.True(entry.IsSteady());
            Assert.Equal(restricted, (entry.GetStatusFlags() & PlcAccessFlags.RuntimeExceeded) != 0);
            Assert.Equal(restricted, entry.IsRestricted());
            Assert.Equal(!restricted, entry.HasLinkedState());
        }

        [Theory]
        [InlineData(-1, true)]
        [InlineData(1, false)]
        public void AnExpiryDateInThePastExpiresTheLicence(int days, bool expired)
        {
            var date = DateTime.UtcNow.AddDays(days);
            var entry = Evaluation(info => info.SetExpiresOn(date));

            Assert.True(entry.HasTimestamp());
            Assert.Equal(date, entry.GetStartTime());
            Assert.Equal(expired, (entry.GetStatusFlags() & PlcAccessFlags.Expired) != 0);
            Assert.Equal(expired, entry.IsRestricted());
        }

        [Fact]
        public void AMalformedKeyIsRefusedAndLeavesTheEvaluationInPlace()
        {
            var entry = Evaluation(info => info.SetMaxRuntime(30));

            Assert.NotEqual(0, (int)(entry.ValidateKey("not a key") & PlcAccessFlags.Missing));
            Assert.True(entry.HasLinkedState());
        }
    }
}
