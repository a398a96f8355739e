using System;
using System.Linq;
using System.Text;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Represents an array of reals with a fixed length.
    /// An index operator allows retrieving elements by index.
    /// </summary>
    public class PlcRealArray : PlcArray<Single, PlcReal>
    {
        #region ---- Constructors ----

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class.
        /// </summary>
        public PlcRealArray(PlcRealArrayType type)
            : base(type)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class with the specified length.
        /// </summary>
        public PlcRealArray(PlcIdentity identity, int length)
            : this(PlcRealArrayType.Of(identity, length))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class with the specified values.
        /// </summary>
        public PlcRealArray(PlcIdentity identity, params Single[] values)
            : this(PlcRealArrayType.Of(identity, values.Length), values)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class with the specified values.
        /// </summary>
        public PlcRealArray(PlcRealArrayType type, params Single[] values)
            : base(type, values)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class with the specified length and with a name.
        /// </summary>
        public PlcRealArray(PlcIdentity identity, PlcName name, int length)
            : base(PlcRealArrayType.Of(identity, length), name)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class with the specified values and with a name.
        /// </summary>
        public PlcRealArray(PlcIdentity identity, PlcName name, params Single[] values)
            : base(PlcRealArrayType.Of(identity, values.Length), name, values)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcRealArray"/> class with the specified values and with a name.
        /// </summary>
        public PlcRealArray(PlcRealArrayType type, PlcName name, params Single[] values)
            : base(type, name, values)
        { }
        #endregion

        
        #region ---- Method Overrides ----

        /// <summary>
        /// Returns the element at the specified index.
        /// </summary>
        protected override PlcReal GetElementCore(int index)
        {
            // A new PlcReal is built on every call. It holds the value at this index and is named
            // from Name and the index.
            PlcRealType type = (PlcRealType)Type.GetElementType(index);
            string name = String.Format(StringResolver.GetString(1596911718), Name, index);
            PlcReal element = new PlcReal(type, name, this[index]);
            return element;
        }

        /// <summary>
        /// Retrieves the actual value from the CPU.
        /// </summary>
        protected override Single[] GetValueCore(PlcDeviceConnection connection)
        {
            // The read result is copied into the existing array rather than assigned, so anyone
            // holding Value sees the new data.
            var value = connection.ReadReal((PlcRealArrayType)Type);
            var reference = this.Value;

            // Copies only the shorter length, so a result of another length never throws. Surplus
            // elements of Value keep their old contents.
            Array.Copy(value, reference, Math.Min(value.Length, reference.Length));
            // This is the same array instance as Value.
            return Value;
        }

        /// <summary>
        /// Returns a relocated copy of the plc value info.
        /// </summary>
        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // The relocated array keeps name and length, but no current values are passed to it.
            return new PlcRealArray(address, Name, Length);
        }

        /// <summary>
        /// Writes the specified value to the CPU and updates the instances with the written value.
        /// </summary>
        protected override void SetValueCore(PlcDeviceConnection connection, Single[] value)
        {
            // Written first, so if the write throws, the local array keeps its old contents.
            connection.WriteReal((PlcRealArrayType)Type, value);

            // after write operation the value should be set
            // the refeference must not be replaced because instance memeber must also updated
            var reference = Value;
            // Writing 3 values into a 5-element array updates elements 0 to 2 and leaves 3 and 4
            // as they were.
            Array.Copy(value, reference, Math.Min(value.Length, reference.Length));
        }

        #endregion
    }
}
