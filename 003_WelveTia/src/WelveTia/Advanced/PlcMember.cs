using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Member of a PLC object: gets and sets its value on a PlcObject and reports each change to
    /// that object's MemberChanged event. Where the value lives is left to the subclass (a field,
    /// a property, or a value kept per object).
    /// </summary>
    public abstract class PlcMember : IPlcMemberInfo, IPlcRelocatable<IPlcMemberInfo>, IPlcRelocatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcName name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcType type;

        protected PlcMember(PlcName name, PlcType type)
        {
            ArgumentGuard.ValidateNotNull(name, nameof(name), false);
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            this.name = name;
            this.type = type;
            this.CanRead = true;
            this.CanWrite = true;
        }

        public bool CanRead { get; protected set; }

        public bool CanWrite { get; protected set; }

        public PlcName Name
        {
            get { return this.name; }
        }

        public PlcType Type
        {
            get { return this.type; }
        }

        public object GetValue(PlcObject obj)
        {
            ArgumentGuard.ValidateNotNull(obj, nameof(obj), false);
            return this.GetValueCore(obj);
        }

        public bool HasValue(PlcObject obj)
        {
            ArgumentGuard.ValidateNotNull(obj, nameof(obj), false);
            return this.HasValueCore(obj);
        }

        /// <summary>
        /// A value different from the current one raises the object's MemberChanged event.
        /// </summary>
        public void SetValue(PlcObject obj, object value)
        {
            ArgumentGuard.ValidateNotNull(obj, nameof(obj), false);
            object oldValue = this.HasValueCore(obj) ? this.GetValueCore(obj) : null;
            this.SetValueCore(obj, value);
            if (!object.Equals(oldValue, value))
            {
                obj.RaiseMemberChanged(this, oldValue, value);
            }
        }

        public abstract IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity);

        public IPlcMemberInfo Relocate(int operandNumber)
        {
            return this.Relocate(operandNumber, 0);
        }

        public IPlcMemberInfo Relocate(int operandNumber, int byteNumber)
        {
            return this.Relocate(operandNumber, byteNumber, 0);
        }

        public IPlcMemberInfo Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return this.RelocateCore(this.type.Relocate(operandNumber, byteNumber, bitNumber).Address);
        }

        public IPlcMemberInfo Relocate(PlcAddress address)
        {
            ArgumentGuard.ValidateNotNull(address, nameof(address), false);
            return this.RelocateCore(address);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber)
        {
            return this.Relocate(operandNumber);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber)
        {
            return this.Relocate(operandNumber, byteNumber);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return this.Relocate(operandNumber, byteNumber, bitNumber);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address)
        {
            return this.Relocate(address);
        }

        protected abstract object GetValueCore(PlcObject obj);

        protected abstract bool HasValueCore(PlcObject obj);

        protected abstract PlcMember RelocateCore(PlcAddress address);

        protected abstract void SetValueCore(PlcObject obj, object value);
    }

    /// <summary>
    /// Members of a PLC object, keyed by name.
    /// </summary>
    public class PlcMemberCollection : KeyedCollection<PlcName, PlcMember>
    {
        public PlcMemberCollection()
        {
        }

        public PlcMemberCollection(IEnumerable<PlcMember> members)
        {
            ArgumentGuard.ValidateNotNull(members, nameof(members), true);
            foreach (PlcMember member in members)
            {
                this.Add(member);
            }
        }

        protected override PlcName GetKeyForItem(PlcMember item)
        {
            return item.Name;
        }
    }

    public class PlcMemberChangedEventArgs : EventArgs
    {
        public PlcMemberChangedEventArgs(PlcMember member, object oldValue, object newValue)
        {
            ArgumentGuard.ValidateNotNull(member, nameof(member), false);
            this.Member = member;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public PlcMember Member { get; }

        public object NewValue { get; }

        public object OldValue { get; }
    }

    /// <summary>
    /// Marks a field or property of a PlcObject subclass as a PLC member at the given address.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PlcMemberAttribute : Attribute
    {
        public PlcMemberAttribute(string address)
        {
            this.Address = address;
            this.Length = -1;
            this.CanRead = true;
            this.CanWrite = true;
        }

        public string Address { get; }

        public bool CanRead { get; set; }

        public bool CanWrite { get; set; }

        public int Length { get; set; }
    }
}
