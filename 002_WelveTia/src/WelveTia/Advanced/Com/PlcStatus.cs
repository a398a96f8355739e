/*
 * Wraps an OperationStatus so COM clients can read its code, socket code, text and timestamp, and
 * can receive a Changed event. The constructor rejects a null status and subscribes to its change
 * notification. HandleChanged then forwards each notification as the COM event. GetNativeStatus
 * hands the wrapped status back to other wrappers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents the status of an operation of a connection or a PLC value. It cannot be created with <c>New</c>.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcStatus")]
    [Guid("BCC9D106-7058-4C98-9FC7-4F9F3CD5A3C9")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcStatusEvents))]
    [Description("Represents the status of an operation of a connection or a PLC value. It cannot be created with New.")]
    public class PlcStatus : IPlcStatus
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OperationStatus wrapped;

        internal PlcStatus(OperationStatus Status)
        {
            // Null is refused before anything is stored or subscribed, with a message taken from
            // the string table.
            ArgumentGuard.ValidateNotNull(Status, StringTable.GetString(1156720439), false);

            wrapped = Status;

            // The subscription is made once here and never removed, so the native status keeps
            // this wrapper reachable for as long as the status itself is reachable.
            wrapped.AddChangedHandler(HandleChanged);
        }

        /// <inheritdoc />
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event ComEventHandler Changed;

        /// <inheritdoc />
        public PlcStatusCode Code => (PlcStatusCode)wrapped.GetResult();

        /// <inheritdoc />
        public int SocketCode => wrapped.GetErrorCode();

        /// <inheritdoc />
        public string Text => wrapped.GetMessage();

        /// <inheritdoc />
        public DateTime TimeStamp => wrapped.GetTimestamp();

        internal OperationStatus GetNativeStatus()
        {
            // Returns the object the wrapper was built from, not a copy.
            return wrapped;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return wrapped.ToString();
        }

        private void HandleChanged(object sender, EventArgs e)
        {
            // The sender is replaced so COM handlers receive this wrapper rather than the native
            // status; it goes by ref because ComEventHandler takes it that way.
            sender = this;
            // When no COM client has subscribed, Changed is null and nothing is raised.
            Changed?.Invoke(ref sender, ComEventArgs.Empty);
        }
    }
}
