/*
 * Moved from PropertyMatchRule.cs: the PLC access types that file declared beside the licence
 * rule. They hold a device and operand, give typed access to a stored value, read and write 32-bit
 * integer arrays while keeping a local copy in step, size a one-dimensional array from its type,
 * and apply statuses to a data holder's members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess
{
    /// <summary>
    ///   Represents a tag on the PLC.
    /// </summary>

    internal abstract class OperandAccessor
    {
        /// <summary>
        /// Assigned only in the constructor, after both arguments pass their null checks.
        /// </summary>
        private IDevice _connecter;
        private WelveTia.Advanced.PlcOperand _operand;

        public abstract bool CanRead();

        public abstract int GetSize();

        public abstract void Refresh();

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="device">A native object that talks to the PLC.</param>
        /// <param name="operand">An identifier used to access the tag on the PLC.</param>
        ///
        /// <exception cref="T:ArgumentNullException"><paramref name="device"/> is a null reference.</exception>
        /// <exception cref="T:ArgumentNullException"><paramref name="operand"/> is a null reference.</exception>
        protected OperandAccessor(IDevice device, WelveTia.Advanced.PlcOperand operand)
        {
            Guard2.EnsureNotNull(device, StringResources.GetString(-1445220118), false);
            Guard2.EnsureNotNull(operand, StringResources.GetString(-1445219908), false);

            this._connecter = device;
            this._operand = operand;
        }

        /// <summary>Gets the native object that talks to the PLC.</summary>
        ///
        /// <value>A native object that talks to the PLC.</value>
        ///
        public IDevice GetOwner()
        {
            return this._connecter;
        }

        /// <summary>
        ///   Gets the identifier used to access the tag on the PLC.
        /// </summary>
        ///
        /// <value>An identifier used to access the tag on the PLC.</value>
        ///
        public WelveTia.Advanced.PlcOperand GetOperand()
        {
            return this._operand;
        }

        /// <summary>
        ///   Returns a text version of the value of this instance.
        /// </summary>
        ///
        /// <returns>A text version of the value of this instance.</returns>
        ///
        public override string ToString()
        {
            // Only the operand is formatted into the resource format string; the device is not
            // part of the text.
            return string.Format(StringResources.GetString(-1445216989), this._operand);
        }
    }

    /// <summary>
    ///   Base class for variables whose value is of a known managed type.
    /// </summary>
    ///
    /// <typeparam name="TValue">The managed type of the value.</typeparam>
    ///
    internal abstract class TypedValue<TTag, TValue> : PlcVariable2
    {
        /// <summary>
        /// The value is stored boxed in the base. GetTypedValue casts it back, so a stored value of
        /// another type throws InvalidCastException, and a null stored value throws
        /// NullReferenceException when TValue is a value type.
        /// </summary>
        protected TypedValue(PlcType type, TValue value)
            : base(type, (object)value)
        {
        }

        public virtual TValue GetTypedValue()
        {
            return (TValue)this.GetValue();
        }

        public virtual void SetTypedValue(TValue value)
        {
            this.SetValue((object)value);
        }
    }

    /// <summary>
    ///   Represents an array of 32-bit integers on a PLC.
    /// </summary>
    ///
    internal sealed class PlcInt32Array : PlcArray<int, Int32Variable>
    {
        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="type">The PLC's type for the value of this instance.</param>
        ///
        public PlcInt32Array(PlcInt32ArrayType type)
            : base(type, Array.Empty<int>())
        {
        }

        /// <summary>
        /// The array type carries the length, while the value passed to the base constructor starts
        /// empty.
        /// </summary>
        public PlcInt32Array(PlcTarget addresser, int length)
            : this(PlcInt32ArrayType.Of(addresser, length))
        {
        }

        /// <summary>
        /// The array type's length comes from the number of supplied values; for example, three
        /// values give a type of length 3.
        /// </summary>
        public PlcInt32Array(PlcTarget addresser, params int[] value)
            : this(PlcInt32ArrayType.Of(addresser, value.Length), value)
        {
        }

        public PlcInt32Array(PlcInt32ArrayType type, params int[] value)
            : base(type, value)
        {
        }

        public PlcInt32Array(PlcTarget addresser, PlcIdentifier name, int length)
            : base(PlcInt32ArrayType.Of(addresser, length), name, Array.Empty<int>())
        {
        }

        public PlcInt32Array(PlcTarget addresser, PlcIdentifier name, params int[] value)
            : base(PlcInt32ArrayType.Of(addresser, value.Length), name, value)
        {
        }

        public PlcInt32Array(PlcInt32ArrayType type, PlcIdentifier name, params int[] value)
            : base(type, name, value)
        {
        }

        /// <summary>
        ///   Returns a new item for the element at the specified index.
        /// </summary>
        ///
        protected override Int32Variable CreateElement(int index)
        {
            // Each element gets its own Int32 type from the array type and a name formatted from
            // the array name and index. It takes the current value at that index.
            var elementType = (PlcInt32Type)this.Type.GetElementType(index);
            var name = string.Format(StringResources.GetString(-1445216959), this.Name, index);

            return new Int32Variable(elementType, (PlcIdentifier)name, this[index]);
        }

        /// <summary>
        ///   Gets the entire value of this instance from the specified connection.
        /// </summary>
        ///
        /// <param name="connection">The connection to use.</param>
        ///
        protected override int[] ReadFromDevice(PlcDeviceConnection connection)
        {
            // Copies the device result into the existing Value array instead of replacing that
            // array, stopping at the shorter of the two. For example, 10 values read into a
            // 4-element Value fill indices 0 to 3 only, and that same array is returned.
            var value = connection.ReadInt32((PlcInt32ArrayType)this.Type);
            var target = this.Value;
            Array.Copy(value, target, Math.Min(value.Length, target.Length));
            return this.Value;
        }

        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The relocated copy keeps the name and length but starts with the empty value set by
            // the length-only constructor, not with this instance's values.
            return new PlcInt32Array((PlcTarget)address, this.Name, this.GetLength());
        }

        /// <summary>
        ///   Sets the entire value of this instance from the specified connection.
        /// </summary>
        ///
        /// <param name="connection">The connection to use.</param>
        /// <param name="value">The value to set.</param>
        ///
        protected override void WriteToDevice(PlcDeviceConnection connection, int[] value)
        {
            // After the device write, the same values are mirrored into Value using the same
            // shorter-length rule as ReadFromDevice.
            connection.WriteInt32((PlcInt32ArrayType)this.Type, value);
            var target = this.Value;
            Array.Copy(value, target, Math.Min(value.Length, target.Length));
        }
    }

    /// <summary>
    ///   Base class for all one-dimensional array implementations of
    ///   a PLC's data type.
    /// </summary>
    ///
    /// <typeparam name="TValueType">The managed type of the elements
    /// on the PLC.</typeparam>
    ///
    internal abstract class PlcArray2<TValueType>
        : PlcTag<TValueType[]>,
            K,
            IPlcMember,
            IKeyedValue<IPlcMember>,
            IRelocatable
    {
        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="type">The PLC's type for the value of this instance.</param>
        /// <param name="name">The name of this tag.</param>
        ///
        /// <exception cref="T:ArgumentException"><paramref name="type"/> is not an array type.</exception>
        ///
        protected PlcArray2(PlcType type, PlcIdentifier name)
            : base(type, name)
        {
            // Non-array types are rejected before the value is sized. Value then starts as Length
            // default elements; for example, an int array type of length 5 gives five zeros.
            if (!type.IsArray)
                throw new ArgumentException();

            this.SetValue(new TValueType[type.Length]);
        }

        /// <summary>
        ///   Gets the number of elements contained in this instance.
        /// </summary>
        ///
        /// <value>The number of elements contained in this instance.</value>
        ///
        [SpecialName]
        public int Length()
        {
            // Read from the type on each call, not from the current value array.
            return DataType().Length;
        }

        public override string ToString()
        {
            // When the type's name equals the scope, the text uses the type's Identity; otherwise
            // it uses the type's own ToString. Both forms go through resource format strings
            // together with the scope.
            if (DataType().Name == Scope())
                return string.Format(StringResources.GetString(-1445217057), DataType().Identity, Scope());

            return string.Format(StringResources.GetString(-1445217041), DataType().ToString(), Scope());
        }
    }

    /// <summary>
    ///   Represents the memory of the PLC.
    /// </summary>
    ///
    internal sealed class PlcDataHolder : c3, IBlockSource, IDescribable, ISupportInitialize
    {
        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="type">The PLC's type for this instance.</param>
        ///
        public PlcDataHolder(PlcType type)
            : base(type)
        {
        }

        /// <summary>
        /// Both overloads pass the items to ResultMapper.ApplyStatuses, with this holder as the
        /// block source.
        /// </summary>
        public void SetChildren(IEnumerable<PlcTag2> offsets)
        {
            ResultMapper.ApplyStatuses((IBlockSource)this, offsets);
        }

        public void SetChildren(IEnumerable<PlcVariable2> tags)
        {
            ResultMapper.ApplyStatuses((IBlockSource)this, tags);
        }

        /// <summary>
        /// Offsets are derived from the PLC type alone.
        /// </summary>
        public IEnumerable<PlcTag2> GetOffsets()
        {
            return PlcTag2.Q(this.GetPlcType());
        }

        /// <summary>
        /// Fields are derived from the PLC type together with the current source object.
        /// </summary>
        public IEnumerable<PlcVariable2> GetFields()
        {
            return PlcVariable2.Q(this.GetPlcType(), this.GetSourceObject());
        }

        protected override DataNode CreateAccessor(IPlcMember owner)
        {
            // Each accessor is a new TagGroup wrapped around the owner, which must not be null.
            Guard2.EnsureNotNull(owner, StringResources.GetString(-1445222812), false);
            return new TagGroup(owner);
        }
    }
}
