using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// A data point that represents a double value on the PLC.
    /// </summary>
    public class PlcDouble : PlcValue<double>
    {
        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="identity">The identity that describes this double value on the PLC.</param>
        /// <remarks>
        /// The initial value is defaulted value of double (0.0).
        /// </remarks>
        public PlcDouble(PlcIdentity identity)
            : this(identity, 0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="type">The type that describes this double value on the PLC.</param>
        /// <remarks>
        /// The initial value is defaulted value of double (0.0).
        /// </remarks>
        public PlcDouble(PlcDoubleType type)
            : this(type, 0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="identity">The identity that describes this double value on the PLC.</param>
        /// <param name="value">The initial value of this double.</param>
        public PlcDouble(PlcIdentity identity, double value)
            : this(PlcDoubleType.Of(identity), value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="type">The type that describes this double value on the PLC.</param>
        /// <param name="value">The initial value of this double.</param>
        public PlcDouble(PlcDoubleType type, double value)
            : base(type, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="identity">The identity that describes this double value on the PLC.</param>
        /// <param name="name">The compile time name of this double value.</param>
        /// <remarks>
        /// The initial value is defaulted value of double (0.0).
        /// </remarks>
        public PlcDouble(PlcIdentity identity, PlcName name)
            : this(identity, name, 0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="type">The type that describes this double value on the PLC.</param>
        /// <param name="name">The compile time name of this double value.</param>
        /// <remarks>
        /// The initial value is defaulted value of double (0.0).
        /// </remarks>
        public PlcDouble(PlcDoubleType type, PlcName name)
            : this(type, name, 0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="identity">The identity that describes this double value on the PLC.</param>
        /// <param name="name">The compile time name of this double value.</param>
        /// <param name="value">The initial value of this double.</param>
        public PlcDouble(PlcIdentity identity, PlcName name, double value)
            : this(PlcDoubleType.Of(identity), name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlcDouble class.
        /// </summary>
        /// <param name="type">The type that describes this double value on the PLC.</param>
        /// <param name="name">The compile time name of this double value.</param>
        /// <param name="value">The initial value of this double.</param>
        public PlcDouble(PlcDoubleType type, PlcName name, double value)
            : base(type, name, value)
        {
        }

        /// <summary>
        /// Gets an up-to-date value from the PLC.
        /// </summary>
        /// <param name="connection">The connection used to connect to the PLC.</param>
        /// <returns>The up-to-date value from the PLC.</returns>
        protected override double GetValueCore(PlcDeviceConnection connection)
        {
            // The read result is stored in Value before it is returned, so the local copy keeps
            // the last value read from the PLC. The cast holds because every constructor passes a
            // PlcDoubleType to the base class, including those that build one from an identity
            // with PlcDoubleType.Of.
            Value = connection.ReadDouble((PlcDoubleType)Type);
            // Returning Value rather than a second read keeps the returned number identical to the
            // cached one and costs no second trip to the PLC.
            return Value;
        }

        /// <summary>
        /// Relocates an absolute identity.
        /// </summary>
        /// <param name="address">The absolute address where the PLC data is located.</param>
        /// <returns>The relocated identity.</returns>
        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // The relocated value keeps this instance's name and its current cached value, so a
            // relocated point starts out holding what this one last read or wrote rather than 0.0.
            // The address goes through the identity constructor, which wraps it with
            // PlcDoubleType.Of.
            return new PlcDouble(address, Name, Value);
        }

        /// <summary>
        /// Writes a value to the PLC.
        /// </summary>
        /// <param name="connection">The connection used to connect to the PLC.</param>
        /// <param name="value">The value to write to the PLC.</param>
        protected override void SetValueCore(PlcDeviceConnection connection, double value)
        {
            // The write happens first, so if WriteDouble throws, the cached Value keeps its old
            // content instead of claiming a value the PLC never received.
            connection.WriteDouble((PlcDoubleType)Type, value);
            // The cache is only updated after the connection accepted the write, which keeps Value
            // in step with the PLC for later reads of the local copy.
            Value = value;
        }
    }
}
