/*
 * Keeps one typed controller value, meaning a PlcType that carries the address, type code and
 * length, together with a cached .NET value. It moves that value to and from a PlcDeviceConnection
 * by dispatching on the type code. Reads and writes update the cache silently. Setting Value
 * validates the value, stores it and raises Changed. Between ISupportInitialize.BeginInit and
 * EndInit, assignments are held back and applied once, with a single Changed event. The Relocate
 * overloads copy the type to another address and carry the cached value into a new instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PlcAccess;


#pragma warning disable 1591

namespace WelveTia.Advanced.MatLab
{
    internal sealed class PlcValue : IPlcValue, IPlcStatusProvider, IPlcEntity, IPlcSymbol, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize
    {
        private string description;

        /// <summary>
        /// Set when Value is assigned during initialization, so that EndInit knows newValue holds
        /// something to apply; EndInit clears it in its finally block.
        /// </summary>
        private bool hasPendingChanges;

        /// <summary>
        /// True between BeginInit and EndInit; while set, the Value setter skips validation and
        /// only records newValue.
        /// </summary>
        private bool isInitializing;

        /// <summary>
        /// Copied once from type.Name in the constructor.
        /// </summary>
        private PlcName name;

        /// <summary>
        /// The pending value from the last assignment made during initialization; only that last
        /// one is applied by EndInit.
        /// </summary>
        private object newValue;

        private PlcStatus status;

        private object tag;

        private PlcType type;

        private object value;

        /// <summary>
        /// The type is required; the status starts as a fresh PlcStatus and the value starts null.
        /// </summary>
        public PlcValue(PlcType type)
        {
            Guard2.EnsureNotNull(type, "type", false);
            this.type = type;
            this.name = type.Name;
            this.status = new PlcStatus();
        }

        /// <summary>
        /// Stores the value directly: there is no validation, no string truncation and no Changed
        /// event, so a mismatched value surfaces only on a later write.
        /// </summary>
        public PlcValue(PlcType type, object value)
            : this(type)
        {
            this.value = value;
        }

        public string AddressValue
        {
            get
            {
                return type.Address.ToString ();
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public PlcName Name
        {
            get
            {
                return name;
            }
        }

        public PlcStatus Status
        {
            get
            {
                return status;
            }
        }

        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public PlcType Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Reading returns only the cached value and never touches the controller; use GetValue to
        /// refresh it.
        /// </summary>
        public object Value
        {
            get
            {
                return GetInstanceValue();
            }
            set
            {
                object currentValue = this.value;
                // Returns early when the assignment matches the stored value and, while a value is
                // pending, also the pending one.
                if (Equals(currentValue, value) && (!hasPendingChanges || Equals(newValue, value)))
                {
                    return;
                }

                // Deferred path: no validation and no event, so a null or wrong-typed value is
                // accepted now and rejected only in EndInit.
                if (isInitializing)
                {
                    newValue = value;
                    hasPendingChanges = true;
                    return;
                }

                // Null is always refused here, even for class types, because IsValidValue also
                // rejects null.
                Guard2.EnsureNotNull(value, "value", false);
                ValidateValue(value);
                // SetInstanceValue may cut a string to the type's length before storing it.
                SetInstanceValue(value);
                RaiseChanged(currentValue, value);
            }
        }

        public event ValueChangedEventHandler Changed;

        /// <summary>
        /// Explicit implementation, reachable only through ISupportInitialize; it does not nest, so
        /// a second BeginInit is the same as one.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            isInitializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            try
            {
                // If nothing was assigned during initialization, EndInit only clears the flags.
                if (!hasPendingChanges)
                {
                    return;
                }

                object currentValue = value;
                // Compared with the stored value, so assigning a value and then assigning it back
                // during init raises no event.
                if (Equals(currentValue, newValue))
                {
                    return;
                }

                Guard2.EnsureNotNull(newValue, "value", false);

                ValidateValue(newValue);
                SetInstanceValue(newValue);
                RaiseChanged(currentValue, newValue);
            }
            finally
            {
                // Runs even when validation throws, so a rejected pending value is dropped rather
                // than retried on the next EndInit.
                hasPendingChanges = false;
                isInitializing = false;
            }
        }

        /// <summary>
        /// Opens a connection with device.CreateConnection(false) and reads through it.
        /// </summary>
        public object GetValue(IPlcDevice device)
        {
            Guard2.EnsureNotNull(device, "device", false);
            return GetValue(device.CreateConnection(false));
        }

        /// <summary>
        /// Reads from the controller and overwrites the cache without raising Changed, then returns
        /// what was cached.
        /// </summary>
        public object GetValue(PlcDeviceConnection connection)
        {
            Guard2.EnsureNotNull(connection, "connection", false);
            // Array types read type.Length elements in one call; see ReadArray for the element
            // types it supports.
            if (type.IsArray)
            {
                value = ReadArray(connection);
                return value;
            }

            var typeCode = type.TypeCode;
            var plcAddress = type.Address;
            if (typeCode == PlcTypeCode.Bool)
            {
                value = connection.ReadBoolean(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Byte)
            {
                value = connection.ReadByte(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Char)
            {
                value = connection.ReadChar(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Int)
            {
                value = connection.ReadInt16(plcAddress);
            }
            else if (typeCode == PlcTypeCode.DInt)
            {
                value = connection.ReadInt32(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Word)
            {
                value = connection.ReadUInt16(plcAddress);
            }
            else if (typeCode == PlcTypeCode.DWord)
            {
                value = connection.ReadUInt32(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Real)
            {
                value = connection.ReadReal(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Double)
            {
                value = connection.ReadDouble(plcAddress);
            }
            else if (typeCode == PlcTypeCode.String)
            {
                // Strings are read by the whole PlcStringType rather than the address, and go
                // through SetInstanceValue, so the result is cut to the type's Length like any
                // other assignment.
                SetInstanceValue(connection.ReadString((PlcStringType)this.type));
            }
            else if (typeCode == PlcTypeCode.Time)
            {
                value = connection.ReadTime(plcAddress);
            }
            else if (typeCode == PlcTypeCode.TimeOfDay)
            {
                value = connection.ReadTimeOfDay(plcAddress);
            }
            else if (typeCode == PlcTypeCode.S5Time)
            {
                value = connection.ReadS5Time(plcAddress);
            }
            else if (typeCode == PlcTypeCode.Date)
            {
                value = connection.ReadDate(plcAddress);
            }
            else if (typeCode == PlcTypeCode.DateTime)
            {
                value = connection.ReadDateTime (plcAddress);
            }
            // A type code that no branch handles leaves the earlier cached value in place and
            // returns it.
            return value;
        }

        /// <summary>
        /// Null passes only for class types. Otherwise the runtime type must equal FrameworkType or
        /// derive from it, so no numeric widening is done: a boxed int is refused for any
        /// FrameworkType other than int or a base class of it.
        /// </summary>
        public bool IsValidType(object value)
        {
            if (value == null && Type.IsClass)
            {
                return true;
            }
            if (value == null)
            {
                return false;
            }

            return (value.GetType() == type.FrameworkType) || (value.GetType().IsSubclassOf(Type.FrameworkType));
        }

        /// <summary>
        /// Stricter than IsValidType: null is never valid, so writes and setter assignments always
        /// need a value.
        /// </summary>
        public bool IsValidValue(object value)
        {
            return value != null && IsValidType(value);
        }

        /// <summary>
        /// The shorter Relocate overloads pass zeros for the parts they leave out and all end in
        /// the three-argument form.
        /// </summary>
        public IPlcValue Relocate(int operandNumber)
        {
            return Relocate(operandNumber, 0);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber)
        {
            return Relocate(operandNumber);
        }

        public IPlcValue Relocate(int operandNumber, int byteNumber)
        {
            return Relocate(operandNumber, byteNumber, 0);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber)
        {
            return Relocate(operandNumber, byteNumber);
        }

        /// <summary>
        /// Creates a new PlcValue from the relocated type and the current cached value.
        /// Description, Tag, Status and Changed subscribers stay on this instance.
        /// </summary>
        public IPlcValue Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return new PlcValue(type.Relocate(operandNumber, byteNumber, bitNumber), this.value);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return Relocate(operandNumber, byteNumber, bitNumber);
        }

        public IPlcValue Relocate(PlcAddress address)
        {
            Guard2.EnsureNotNull(address, "address", false);
            // An absolute move must keep the raw type. For example, moving a Bit value onto a Byte
            // address throws ArgumentException.
            if (type.Address.RawType != address.RawType)
            {
                throw new ArgumentException(Strings.InvalidValue);
            }
            return new PlcValue(type.Relocate(address), this.value);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address)
        {
            return Relocate(address);
        }

        /// <summary>
        /// Writes the cached value, so a value that was never set or read is null and fails
        /// IsValidValue.
        /// </summary>
        public void SetValue(IPlcDevice device)
        {
            SetValue(device, Value);
        }

        public void SetValue(IPlcDevice device, object value)
        {
            Guard2.EnsureNotNull(device, "device", false);
            SetValue(device.CreateConnection(false), value);
        }

        public void SetValue(PlcDeviceConnection connection)
        {
            SetValue(connection, Value);
        }

        /// <summary>
        /// Writes to the controller first and updates the cache only afterwards. A failed write
        /// therefore leaves the cache unchanged, and a successful one raises no Changed event.
        /// </summary>
        public void SetValue(PlcDeviceConnection connection, object value)
        {
            Guard2.EnsureNotNull(connection, "connection", false);
            if (!IsValidValue(value))
            {
                throw new ArgumentException(Strings.ArgInvalidValue, "value");
            }
            // Array values are cast to the exact element array type in WriteArray and cached as
            // passed, without string truncation.
            if (type.IsArray)
            {
                WriteArray(connection, value);
                this.value = value;
                return;
            }

            var typeCode = type.TypeCode;
            var plcAddress = type.Address;
            // Scalars pass through Convert.To*, so an out-of-range number fails with
            // OverflowException before anything is written.
            if (typeCode == PlcTypeCode.Bool)
            {
                connection.WriteBoolean(plcAddress, Convert.ToBoolean(value));
            }
            else if (typeCode == PlcTypeCode.Byte)
            {
                connection.WriteByte(plcAddress, Convert.ToByte(value));
            }
            else if (typeCode == PlcTypeCode.Char)
            {
                connection.WriteChar(plcAddress, Convert.ToChar(value));
            }
            else if (typeCode == PlcTypeCode.Int)
            {
                connection.WriteInt16(plcAddress, Convert.ToInt16(value));
            }
            else if (typeCode == PlcTypeCode.DInt)
            {
                connection.WriteInt32(plcAddress, Convert.ToInt32(value));
            }
            else if (typeCode == PlcTypeCode.Word)
            {
                connection.WriteUInt16(plcAddress, Convert.ToUInt16(value));
            }
            else if (typeCode == PlcTypeCode.DWord)
            {
                connection.WriteUInt32(plcAddress, Convert.ToUInt32(value));
            }
            else if (typeCode == PlcTypeCode.Real)
            {
                connection.WriteReal(plcAddress, Convert.ToSingle(value));
            }
            else if (typeCode == PlcTypeCode.Double)
            {
                connection.WriteDouble(plcAddress, Convert.ToDouble(value));
            }
            else if (typeCode == PlcTypeCode.String)
            {
                connection.WriteString((PlcStringType)this.type, Convert.ToString(value));
            }
            else if (typeCode == PlcTypeCode.Time)
            {
                // The three time codes need a boxed TimeSpan; any other type throws
                // InvalidCastException at the cast.
                connection.WriteTime(plcAddress, (TimeSpan)value);
            }
            else if (typeCode == PlcTypeCode.TimeOfDay)
            {
                connection.WriteTimeOfDay(plcAddress, (TimeSpan)value);
            }
            else if (typeCode == PlcTypeCode.S5Time)
            {
                connection.WriteS5Time(plcAddress, (TimeSpan)value);
            }
            else if (typeCode == PlcTypeCode.Date)
            {
                connection.WriteDate(plcAddress, Convert.ToDateTime(value));
            }
            else if (typeCode == PlcTypeCode.DateTime)
            {
                connection.WriteDateTime(plcAddress, Convert.ToDateTime(value));
            }
            // For strings, the cache keeps the value cut to the type's length, while WriteString
            // received the full text.
            SetInstanceValue(value);
        }

        /// <summary>
        /// Shows the cached value only; an unset or null value prints as "(null)".
        /// </summary>
        public override string ToString()
        {
            if (value == null)
            {
                return "(null)";
            }
            return value.ToString();
        }

        /// <summary>
        /// Throws ArgumentException when IsValidValue would return false; the Value setter and
        /// EndInit use it.
        /// </summary>
        public void ValidateValue(object value)
        {
            if (!IsValidValue(value))
            {
                throw new ArgumentException(Strings.ArgInvalidValue, "value");
            }
        }

        private object GetInstanceValue()
        {
            return value;
        }

        /// <summary>
        /// The null-conditional call lets Changed be raised with no subscribers; handlers run on
        /// the caller's thread, after the new value is stored.
        /// </summary>
        private void OnChanged(ValueChangedEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        private void RaiseChanged(object oldValue, object newValue)
        {
            OnChanged(new ValueChangedEventArgs(oldValue, newValue));
        }

        /// <summary>
        /// The count comes from type.Length; only bool, numeric and char elements are supported.
        /// </summary>
        private object ReadArray(PlcDeviceConnection connection)
        {
            var plcAddress = type.Address;
            var length = type.Length;
            var plcTypeCode = type.TypeCode;
            switch (plcTypeCode)
            {
                case PlcTypeCode.Bool:
                    {
                        return connection.ReadBoolean(plcAddress, length);
                    }

                case PlcTypeCode.Byte:
                    {
                        return connection.ReadByte(plcAddress, length);
                    }

                case PlcTypeCode.Char:
                    {
                        return connection.ReadChar(plcAddress, length);
                    }

                case PlcTypeCode.Int:
                    {
                        return connection.ReadInt16(plcAddress, length);
                    }

                case PlcTypeCode.DInt:
                    {
                        return connection.ReadInt32(plcAddress, length);
                    }

                case PlcTypeCode.Word:
                    {
                        return connection.ReadUInt16(plcAddress, length);
                    }

                case PlcTypeCode.DWord:
                    {
                        return connection.ReadUInt32(plcAddress, length);
                    }

                case PlcTypeCode.Real:
                    {
                        return connection.ReadReal(plcAddress, length);
                    }

                case PlcTypeCode.Double:
                    {
                        return connection.ReadDouble(plcAddress, length);
                    }
            }

            // Strings and the date and time codes have no array read, so array types with those
            // codes throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The value must be the exact array type for the code, for example short[] for Int; any
        /// other type throws InvalidCastException. It covers the same codes as ReadArray.
        /// </summary>
        private void WriteArray(PlcDeviceConnection connection, object value)
        {
            var plcAddress = type.Address;
            var plcTypeCode = type.TypeCode;
            switch (plcTypeCode)
            {
                case PlcTypeCode.Bool:
                    {
                        connection.WriteBoolean(plcAddress, (bool[])value);
                        return;
                    }

                case PlcTypeCode.Byte:
                    {
                        connection.WriteByte(plcAddress, (byte[])value);
                        return;
                    }

                case PlcTypeCode.Char:
                    {
                        connection.WriteChar(plcAddress, (char[])value);
                        return;
                    }

                case PlcTypeCode.Int:
                    {
                        connection.WriteInt16(plcAddress, (short[])value);
                        return;
                    }

                case PlcTypeCode.DInt:
                    {
                        connection.WriteInt32(plcAddress, (int[])value);
                        return;
                    }

                case PlcTypeCode.Word:
                    {
                        connection.WriteUInt16(plcAddress, (ushort[])value);
                        return;
                    }

                case PlcTypeCode.DWord:
                    {
                        connection.WriteUInt32(plcAddress, (uint[])value);
                        return;
                    }

                case PlcTypeCode.Real:
                    {
                        connection.WriteReal(plcAddress, (float[])value);
                        return;
                    }

                case PlcTypeCode.Double:
                    {
                        connection.WriteDouble(plcAddress, (double[])value);
                        return;
                    }
            }

            // Reached for type codes that have no array write.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The single place where the cache is assigned after validation; string types are held to
        /// their declared length.
        /// </summary>
        private void SetInstanceValue(object value)
        {
            var instanceType = this.type as PlcStringType;
            if (instanceType != null)
            {
                var stringValue = value as string;
                if (stringValue != null)
                {
                    // For example, with Length 4 the text "ABCDEF" is stored as "ABCD". Non-string
                    // values and shorter strings are stored unchanged.
                    if (stringValue.Length > instanceType.Length)
                    {
                        value = stringValue.Substring(0, instanceType.Length);
                    }
                }
            }
            this.value = value;
        }
    }
}
