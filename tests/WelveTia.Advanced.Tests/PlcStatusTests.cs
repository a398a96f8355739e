using System.ComponentModel;
using WelveTia.Advanced;
using Xunit;

namespace WelveTia.Advanced.Tests
{
    public class PlcStatusTests
    {
        [Fact]
        public void ChangesDuringInitializationAreCommittedOnceAtEndInit()
        {
            var status = new PlcStatus();
            int changes = 0;
            status.Changed += (sender, e) => changes++;

            ((ISupportInitialize) status).BeginInit();
            status.SetCode(PlcStatusCode.Timeout);
            status.SetCode(PlcStatusCode.General);
            Assert.Equal(PlcStatusCode.NoError, status.Code);
            ((ISupportInitialize) status).EndInit();

            Assert.Equal(PlcStatusCode.General, status.Code);
            Assert.Equal(1, changes);
            Assert.Equal(PlcStatusCode.General, status.Exception.Code);
        }

        [Fact]
        public void FailingStatusThrowsUnlessTheHookHandlesIt()
        {
            var status = new PlcStatus();
            PlcNotifications.EvaluateStatusCore(status);
            status.SetCode(PlcStatusCode.Timeout);

            var thrown = Assert.Throws<PlcException>(() => PlcNotifications.EvaluateStatusCore(status));
            Assert.Same(status.Exception, thrown);

            PlcNotifications.EvaluateStatus = provider => provider.Status.Code == PlcStatusCode.Timeout;
            try
            {
                PlcNotifications.EvaluateStatusCore(status);
            }
            finally
            {
                PlcNotifications.EvaluateStatus = null;
            }
        }
    }
}
