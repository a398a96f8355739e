/*
 * Provides typed wrappers and containers that sit on top of the WelveTia.Advanced types. A
 * time-span variable keeps every stored value inside inclusive limits taken from PlcTimeType, and
 * it reads and writes through a PlcDeviceConnection. An endpoint stands in for an IP-based one but
 * carries a trimmed host name as its effective address. An unsigned 32-bit array tag can rebuild
 * itself against an absolute target. A keyed collection indexes DataNode items by their PlcType
 * and keeps each one's owner in step with membership (the one keyed by field value stands in
 * FieldBindingCollection.cs).
 */
namespace PlcAccess
{
    using WelveTia.Advanced;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Every constructor ends in one of the two base-calling overloads, which check the range. The
    /// target-only overloads get their type from PlcTimeType.Of, and those without a value use
    /// TimeSpan.Zero.
    /// </summary>
    internal sealed class PlcTimeVariable : PlcVariable<System.TimeSpan>
    {
        public PlcTimeVariable(PlcTarget target) : this(target, System.TimeSpan.Zero) { }

        public PlcTimeVariable(PlcTimeType type) : this(type, System.TimeSpan.Zero) { }

        public PlcTimeVariable(PlcTarget target, System.TimeSpan value) : this(PlcTimeType.Of(target), value) { }

        public PlcTimeVariable(PlcTimeType type, System.TimeSpan value) : base(type, value)
        {
            // Both limits are inclusive, so a value equal to UpperLimit is accepted and one tick
            // above it throws.
            if (value < LowerLimit || value > UpperLimit)
                throw new System.ArgumentOutOfRangeException(StringResources.GetString(-1445220591));
        }

        public PlcTimeVariable(PlcTarget target, PlcIdentifier name) : this(target, name, System.TimeSpan.Zero) { }

        public PlcTimeVariable(PlcTimeType type, PlcIdentifier name) : this(type, name, System.TimeSpan.Zero) { }

        public PlcTimeVariable(PlcTarget target, PlcIdentifier name, System.TimeSpan initValue) : this(PlcTimeType.Of(target), name, initValue) { }

        public PlcTimeVariable(PlcTimeType type, PlcIdentifier name, System.TimeSpan initValue) : base(type, name, initValue)
        {
            if (initValue < LowerLimit || initValue > UpperLimit)
                throw new System.ArgumentOutOfRangeException(StringResources.GetString(-1445220582));
        }

        /// <summary>
        /// The limits are read from PlcTimeType once, when the type is initialized, and stay fixed
        /// after that.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static readonly System.TimeSpan UpperLimit = PlcTimeType.MaxValue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static readonly System.TimeSpan LowerLimit = PlcTimeType.MinValue;

        public override System.TimeSpan Value
        {
            get => base.Value;
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                // The setter uses the same inclusive range as the constructors, so assignments
                // through this property can never leave the limits.
                if (value < LowerLimit || value > UpperLimit)
                    throw new System.ArgumentOutOfRangeException(StringResources.GetString(-1445220561));

                base.Value = value;
            }
        }

        public override bool IsValidValue(object value)
        {
            // The cast on the next lines only runs when the base check accepted the object. A
            // false from the base is returned unchanged, without a range test.
            var result = base.IsValidValue(value);
            if (result)
            {
                var time = (System.TimeSpan)value;
                result = time >= LowerLimit && time <= UpperLimit;
            }

            return result;
        }

        protected override System.TimeSpan ReadFromDevice(PlcDeviceConnection connection)
        {
            // The read value goes through the Value setter, so a device value outside the limits
            // throws ArgumentOutOfRangeException instead of being stored.
            Value = connection.ReadTime((PlcTimeType)this.Type);
            return Value;
        }

        /// <summary>
        /// The copy keeps the name and the current value, but its type is rebuilt from the address
        /// through PlcTimeType.Of, so the value is range-checked again.
        /// </summary>
        protected override IPlcValue CreateRelocated(PlcAddress address)
            => new PlcTimeVariable((PlcTarget)address, Name, Value);

        protected override void WriteToDevice(PlcDeviceConnection connection, System.TimeSpan value)
        {
            // The cached Value is updated only after WriteTime returns, so a write that throws
            // leaves the local value as it was.
            connection.WriteTime((PlcTimeType)this.Type, value);
            Value = value;
        }
    }

    /// <summary>
    /// The base receives IPAddress.Any only to satisfy its constructor. The real target is
    /// hostName, exposed through EffectiveAddress, and the IP-specific members throw
    /// NotSupportedException.
    /// </summary>
    internal sealed class HostEndPoint : IPDeviceEndPoint
    {
        private string hostName;

        public HostEndPoint(string hostName) : base(System.Net.IPAddress.Any)
        {
            this.InitializeHost(hostName);
        }

        public HostEndPoint(string hostName, int rack) : base(System.Net.IPAddress.Any, rack)
        {
            this.InitializeHost(hostName);
        }

        public HostEndPoint(string hostName, int rack, int slot) : base(System.Net.IPAddress.Any, rack, slot)
        {
            this.InitializeHost(hostName);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override System.Net.IPAddress Address
        {
            get => throw new System.NotSupportedException();
            set => throw new System.NotSupportedException();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override System.Net.Sockets.AddressFamily AddressFamily
            => throw new System.NotSupportedException();

        public string RaiseChanged() => hostName;

        public void SetPayloadText(string value)
        {
            Guard2.EnsureNotEmpty(value, StringResources.GetString(-1445218812));
            // The comparison ignores case, so changing "plc1" to "PLC1" neither stores the new
            // text nor raises a change. Unlike the constructors, this path does not trim the
            // value.
            if (!string.Equals(hostName, value, System.StringComparison.OrdinalIgnoreCase))
            {
                hostName = value;
                base.RaiseChanged();
            }
        }

        internal override string EffectiveAddress
            => hostName;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void NotSupportedStub() => throw new System.NotSupportedException();

        /// <summary>
        /// XOR of the base hash with the case-sensitive string hash of hostName.
        /// </summary>
        public override int GetHashCode()
            => base.GetHashCode() ^ hostName.GetHashCode();

        public override string ToString()
            => base.ToString();

        private void InitializeHost(string hostName)
        {
            Guard2.EnsureNotEmpty(hostName, StringResources.GetString(-1445218808));
            // The empty check runs on the raw argument, and the stored name is trimmed, so " plc1
            // " is kept as "plc1".
            this.hostName = hostName.Trim();
        }
    }

    internal sealed class PlcUInt32ArrayTag : PlcArray2<System.UInt32>
    {
        /// <summary>
        /// The length-only and target overloads first build a PlcUInt32ArrayType, then delegate to
        /// the type-based constructor.
        /// </summary>
        public PlcUInt32ArrayTag(PlcIdentifier name, int length) : this(PlcUInt32ArrayType.Of(length), name) { }

        public PlcUInt32ArrayTag(PlcTarget target, PlcIdentifier name, int length) : this(PlcUInt32ArrayType.Of(target, length), name) { }

        public PlcUInt32ArrayTag(PlcUInt32ArrayType type, PlcIdentifier name) : base(type, name) { }

        public override IPlcMember RelocateOperand(PlcTarget relativeTo)
        {
            Guard2.EnsureNotNull(relativeTo, StringResources.GetString(-1445216937), false);
            // An absolute type needs no relocation, so the same instance is returned. Otherwise a
            // new tag is made with the type resolved against relativeTo, keeping the scope and
            // name.
            if (DataType().IsAbsolute)
                return this;

            var result = new PlcUInt32ArrayTag((PlcUInt32ArrayType)DataType().MakeAbsoluteType(relativeTo), Scope());
            result.SetName(Name());
            return result;
        }

        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            // The type must be a PlcUInt32ArrayType, or the cast throws InvalidCastException.
            var result = new PlcUInt32ArrayTag((PlcUInt32ArrayType)type, Scope());
            result.SetName(Name());
            return result;
        }
    }

    /// <summary>
    /// Keys come from each node's GetPlcType(), so adding a second node with an equal type throws
    /// ArgumentException from KeyedCollection. When an owner is given, insert, replace, remove and
    /// clear keep each node's owner set to it or null.
    /// </summary>
    internal sealed class PlcTagCollection : System.Collections.ObjectModel.KeyedCollection<WelveTia.Advanced.PlcType, DataNode>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DataNode owner;

        public PlcTagCollection() : base() { }

        public PlcTagCollection(DataNode owner) : this()
        {
            Guard2.EnsureNotNull(owner, StringResources.GetString(-1445216717), false);
            this.owner = owner;
        }

        public PlcTagCollection(DataNode owner, IEnumerable<DataNode> items) : this(owner)
        {
            // A null items sequence makes the foreach throw NullReferenceException.
            foreach (var item in items)
                Add(item);
        }

        public DataNode GetOwner() => owner;

        protected override void ClearItems()
        {
            // Without an owner, the items' owners are left untouched.
            if (owner != null)
                for (var index = 0; index < Count; index++)
                    Items[index].SetOwner(null);

            base.ClearItems();
        }

        protected override WelveTia.Advanced.PlcType GetKeyForItem(DataNode item)
        {
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.GetPlcType();
        }

        protected override void InsertItem(int index, DataNode item)
        {
            // The base insert runs first, so if it throws on a duplicate key, the item's owner is
            // never set.
            base.InsertItem(index, item);
            if (owner != null)
                item.SetOwner(owner);
        }

        protected override void RemoveItem(int index)
        {
            // The item is captured before removal because afterwards the index refers to the next
            // element.
            var item = Items[index];
            base.RemoveItem(index);
            if (owner != null)
                item.SetOwner(null);
        }

        protected override void SetItem(int index, DataNode item)
        {
            // The displaced item is detached before the new one takes its slot and is attached to
            // the owner.
            if (owner != null)
                Items[index].SetOwner(null);

            base.SetItem(index, item);
            if (owner != null)
                item.SetOwner(owner);
        }
    }
}
