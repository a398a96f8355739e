using System;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcStatusEvents))]
    [Guid("BCC9D106-7058-4C98-9FC7-4F9F3CD5A3C9")]
    [ProgId("IPS7Adv.PlcStatus")]
    public class PlcStatus : IPlcStatus
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ErrorStatus status;

        internal PlcStatus(ErrorStatus value)
        {
            Guard.NotNull(value, ResourceStrings2.GetString(-1955382573), false);

            status = value;

            // Subscribes at construction so that native changes raise Changed for COM clients.
            status.AddChangedHandler(OnStatusChanged);
        }

        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event ComEventHandler Changed;

        public PlcStatusCode Code => (PlcStatusCode)status.GetCode();

        public int SocketCode => status.GetSocketCode();

        public string Text => status.GetText();

        public DateTime TimeStamp => status.GetTimeStamp();

        internal ErrorStatus GetNative()
        {
            return status;
        }
        public override string ToString()
        {
            return status.ToString();
        }

        private void OnStatusChanged(object arg1, EventArgs args)
        {
            // The sender is replaced by this wrapper, so COM handlers receive the object they know
            // rather than the native status.
            arg1 = this;
            // The null check skips raising when no client is subscribed.
            Changed?.Invoke(ref arg1, ComEventArgs.Empty);
        }
    }
}
