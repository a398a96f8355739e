using System.Collections.Generic;
using Xunit;

namespace WelveTia.Advanced.Com.Tests
{
    public class TrimmedNameTests
    {
        [Fact]
        public void NamesThatDifferOnlyInCaseAreOneKey()
        {
            var names = new HashSet<TrimmedName> { TrimmedName.Parse("Plc1") };
            Assert.Contains(TrimmedName.Parse("PLC1"), names);
        }

        [Fact]
        public void TryParseRefusesWhitespaceAsParseDoes()
        {
            Assert.False(TrimmedName.TryParse("   ", out TrimmedName name));
            Assert.Null(name);
        }
    }
}
