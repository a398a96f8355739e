/// <summary>
/// Exception for device communication failures that carries a connection error code, a sub code
/// and, optionally, the operand that failed. It survives serialization by writing those fields
/// under resource-named keys in GetObjectData and reading them back in the protected constructor.
/// The message is built once at construction from ErrorStatus.FormatMessage, with the inner
/// exception's message appended when there is one. ThrowWrapped turns any exception into this type
/// and logs along the way.
/// </summary>
[global::System.Serializable]
internal sealed class CommunicationException : global::System.Exception {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int errorCode;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int subCode;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private Address2 failedOperand;
    /// <summary>
    /// Leaves both codes at 0 and no operand, and the message is the base class default.
    /// </summary>
    public CommunicationException() {
    }
    public CommunicationException(ConnectionError error) : this(error, 0, (global::System.Exception)null) {
    }
    public CommunicationException(ConnectionError error, int subCode) : this(error, subCode, (global::System.Exception)null) {
    }
    public CommunicationException(ConnectionError error, int subCode, global::System.Exception innerException) : base(BuildMessage(error, subCode, innerException), innerException) {
        errorCode = (int)error;
        this.subCode = subCode;
    }
    public CommunicationException(ConnectionError error, int subCode, global::System.Exception innerException, Address2 operand) : base(BuildMessage(error, subCode, innerException, operand), innerException) {
        errorCode = (int)error;
        this.subCode = subCode;
        failedOperand = operand;
    }
    /// <summary>
    /// Reads the same keys GetObjectData writes. The boolean flag tells whether the three operand
    /// entries exist, and if so the operand is rebuilt from its data type, its parsed address text
    /// and its length.
    /// </summary>
    protected CommunicationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        Guard.NotNull((object)info, ResourceStrings2.GetString(-1955383801), false);
        errorCode = info.GetInt32(ResourceStrings2.GetString(-1955386164));
        subCode = info.GetInt32(ResourceStrings2.GetString(-1955386175));
        if (info.GetBoolean(ResourceStrings2.GetString(-1955386320))) {
            DataType dataType = (DataType)info.GetInt32(ResourceStrings2.GetString(-1955386330));
            AccessContext address = AccessContext.Parse(info.GetString(ResourceStrings2.GetString(-1955386350)));
            int length = info.GetInt32(ResourceStrings2.GetString(-1955386241));
            failedOperand = Address2.Create(dataType, (Address)address, length);
        }
    }
    public ConnectionError GetErrorCode() {
        return (ConnectionError)errorCode;
    }
    public int GetErrorCodeValue() {
        return errorCode;
    }
    public int GetSubCode() {
        return subCode;
    }
    public Address2 GetFailedOperand() {
        return failedOperand;
    }
    [global::System.Security.Permissions.SecurityPermissionAttribute(global::System.Security.Permissions.SecurityAction.LinkDemand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
        Guard.NotNull((object)info, ResourceStrings2.GetString(-1955383801), false);
        base.GetObjectData(info, context);
        info.AddValue(ResourceStrings2.GetString(-1955386164), errorCode);
        info.AddValue(ResourceStrings2.GetString(-1955386175), subCode);
        // The flag is written in every case so deserialization can tell whether operand entries
        // follow.
        info.AddValue(ResourceStrings2.GetString(-1955386320), failedOperand != null);
        if (failedOperand != null) {
            info.AddValue(ResourceStrings2.GetString(-1955386330), (int)failedOperand.GetDataType());
            info.AddValue(ResourceStrings2.GetString(-1955386350), (object)failedOperand.GetAddress().ToString());
            info.AddValue(ResourceStrings2.GetString(-1955386241), failedOperand.GetLength());
        }
    }
    /// <summary>
    /// Always throws. An existing CommunicationException is rethrown as it is, and anything else is
    /// wrapped in a new one. The incoming exception is logged first, and when it is wrapped the
    /// wrapper is logged too.
    /// </summary>
    internal static void ThrowWrapped(global::System.Exception exception) {
        Log.LogException<global::System.Exception>(exception);
        CommunicationException communicationException = (object)exception as CommunicationException;
        if (communicationException != null) {
            throw communicationException;
        }
        ConnectionError error = ConnectionError.Unknown;
        int socketErrorCode = 0;
        // Timeouts map to ConnectionError.Timeout with sub code 0. A SocketException stays Unknown
        // but passes its SocketErrorCode as the sub code, and any other exception gets Unknown and
        // 0.
        if ((object)exception is global::System.TimeoutException) {
            error = ConnectionError.Timeout;
        } else {
            global::System.Net.Sockets.SocketException socketException = (object)exception as global::System.Net.Sockets.SocketException;
            if (socketException != null) {
                socketErrorCode = (int)socketException.SocketErrorCode;
            }
        }
        exception = new CommunicationException(error, socketErrorCode, exception);
        Log.LogException<global::System.Exception>(exception);
        throw exception;
    }
    private static string BuildMessage(ConnectionError error, int subCode, global::System.Exception innerException) {
        return BuildMessage(error, subCode, innerException, (Address2)null);
    }
    /// <summary>
    /// Without an inner exception, the formatted status message is returned alone. With one, the
    /// resource format joins the message, a newline and the inner message.
    /// </summary>
    private static string BuildMessage(ConnectionError error, int subCode, global::System.Exception innerException, Address2 operand) {
        string message = ErrorStatus.FormatMessage(error, subCode, operand);
        if (innerException == null) {
            return message;
        }
        return string.Format(ResourceStrings2.GetString(-1955386263), (object)message, (object)global::System.Environment.NewLine, (object)innerException.Message);
    }
}
