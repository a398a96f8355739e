using Xunit;

namespace WelveTia.Advanced.MatLab.Tests
{
    public class FactoryTests
    {
        [Fact]
        public void ValueArrayHoldsWrappersForMethodArguments()
        {
            // MatLabObject.Invoke turns a MatLabObject[] argument into an array of the wrapped type.
            object[] values = Factory.CreateValueArray(2);
            Assert.IsType<MatLabObject[]>(values);
            Assert.Equal(new object[2], values);
        }
    }
}
