using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Text;



namespace WelveTia.Advanced
{
    [Serializable]
    public class PlcException : Exception
    {
        #region Fields

        private int code;
        private int socketCode;
        private PlcType type;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcException"/> class.
        /// </summary>
        public PlcException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcException"/> class.
        /// </summary>
        /// <param name="code">Error code identifying the nature of this exception.</param>
        public PlcException(PlcStatusCode code)
            : this(code, 0, default(Exception))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcException"/> class.
        /// </summary>
        /// <param name="code">Error code identifying the nature of this exception.</param>
        /// <param name="socketCode">The Windows Sockets error code associated with this exception.</param>
        public PlcException(PlcStatusCode code, int socketCode)
            : this(code, socketCode, default(Exception))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcException"/> class.
        /// </summary>
        /// <param name="code">Error code identifying the nature of this exception.</param>
        /// <param name="socketCode">The Windows Sockets error code associated with this exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public PlcException(PlcStatusCode code, int socketCode, Exception inner)
            : base(GetMessage(code, socketCode, inner), inner)
        {
            this.code = (int)code;
            this.socketCode = socketCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcException"/> class.
        /// </summary>
        /// <param name="code">Error code identifying the nature of this exception.</param>
        /// <param name="socketCode">The Windows Sockets error code associated with this exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        /// <param name="type">Type which has been used to access PLC.</param>
        public PlcException(PlcStatusCode code, int socketCode, Exception inner, PlcType type)
            : base(GetMessage(code, socketCode, inner, type), inner)
        {
            this.code = (int)code;
            this.socketCode = socketCode;
            this.type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is null or <see cref="System.Exception.HResult"/> is zero (0).</exception>
        protected PlcException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            ArgumentGuard.ValidateNotNull(info, nameof(info), false);
            this.code = info.GetInt32("code");
            this.socketCode = info.GetInt32("socketCode");

            if (info.GetBoolean("hasType"))
            {
                PlcTypeCode typeCode = (PlcTypeCode)info.GetInt32("typeCode");
                PlcAddress typeAddress = PlcAddress.Parse(info.GetString("typeAddress"));
                int typeLength = info.GetInt32("typeLength");
                this.type = PlcType.Of(typeCode, (PlcIdentity)typeAddress, typeLength);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Error code identifying the nature of this exception.
        /// </summary>
        public PlcStatusCode Code
        {
            get { return (PlcStatusCode)this.code; }
        }

        /// <summary>
        /// The error code defines the nature of the error that occurred.
        /// </summary>
        public Int32 ErrorCode
        {
            get { return code; }
        }

        /// <summary>
        /// The Windows Sockets error code associated with this exception.
        /// </summary>
        public Int32 SocketCode
        {
            get { return socketCode; }
        }

        /// <summary>
        /// Type which has been used to access PLC.
        /// </summary>
        public PlcType Type
        {
            get { return type; }
        }

        #endregion

        #region Methods

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        /// <summary>
        /// When overridden in a derived class, sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ArgumentGuard.ValidateNotNull(info, nameof(info), false);
            base.GetObjectData(info, context);
            info.AddValue("code", this.code);
            info.AddValue("socketCode", this.socketCode);
            info.AddValue("hasType", this.type != null);
            if (this.type != null)
            {
                info.AddValue("typeCode", (int)this.type.TypeCode);
                info.AddValue("typeAddress", this.type.Address.ToString());
                info.AddValue("typeLength", this.type.Length);
            }
        }

        /// <summary>
        /// Re-throws specified exceptions.
        /// </summary>
        /// <param name="ex">Exception to be re-thrown.</param>
        internal static void Throw(Exception ex)
        {
            PlcTrace.LogException(ex);

            if (ex is LicenseException)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
            if (ex is PlcException)
                throw (ex as PlcException);

            var statusCode = PlcStatusCode.General;
            var socketCode = 0;
            if (ex is TimeoutException)
                statusCode = PlcStatusCode.Timeout;
            else if (ex is SocketException)
                socketCode = (int)((SocketException)ex).SocketErrorCode;

            ex = new PlcException(statusCode, socketCode, ex);
            PlcTrace.LogException(ex);
            throw ex;
        }

        private static string GetMessage(PlcStatusCode code, int socketCode, Exception inner)
        {
            return GetMessage(code, socketCode, inner, default(PlcType));
        }

        private static string GetMessage(PlcStatusCode code, int socketCode, Exception inner, PlcType type)
        {
            var message = PlcStatus.GetText(code, socketCode, type);
            if (inner != null)
                message = String.Format("{0}{1}{2}", message, Environment.NewLine, inner.Message);
            return message;
        }

        #endregion
    }
}
