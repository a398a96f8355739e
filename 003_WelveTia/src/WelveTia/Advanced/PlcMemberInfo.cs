using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Describes a member of a PLC structure by its type and name. Every relocation ends in
    /// RelocateCore with the relocated type, so relocation yields a new member.
    /// </summary>
    public abstract class PlcMemberInfo : IPlcMemberInfo, IPlcRelocatable<IPlcMemberInfo>, IPlcRelocatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcName name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcType type;

        protected PlcMemberInfo(PlcType type, PlcName name)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            ArgumentGuard.ValidateNotNull(name, nameof(name), false);
            this.type = type;
            this.name = name;
        }

        public PlcName Name
        {
            get { return this.name; }
        }

        public PlcType Type
        {
            get { return this.type; }
        }

        public abstract IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity);

        protected abstract PlcMemberInfo RelocateCore(PlcType type);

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
            return this.RelocateCore(this.type.Relocate(operandNumber, byteNumber, bitNumber));
        }

        public IPlcMemberInfo Relocate(PlcAddress address)
        {
            ArgumentGuard.ValidateNotNull(address, nameof(address), false);
            return this.RelocateCore(this.type.Relocate(address));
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

        public override string ToString()
        {
            return string.Format("{0} [{1}]", this.type, this.name);
        }
    }

    /// <summary>
    /// Member description of a single value with its initial value.
    /// </summary>
    public abstract class PlcValueInfo<T> : PlcMemberInfo, IPlcValueInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T initialValue;

        protected PlcValueInfo(PlcType type, PlcName name, T initialValue) : base(type, name)
        {
            this.initialValue = initialValue;
        }

        public T InitialValue
        {
            get { return this.initialValue; }
            protected set { this.initialValue = value; }
        }

        object IPlcValueInfo.InitialValue
        {
            get { return this.initialValue; }
        }
    }

    /// <summary>
    /// Member description of an array; its length is the length of its type.
    /// </summary>
    public abstract class PlcArrayInfo<T> : PlcMemberInfo, IPlcArrayInfo
    {
        protected PlcArrayInfo(PlcType type, PlcName name) : base(type, name)
        {
        }

        public int Length
        {
            get { return this.Type.Length; }
        }
    }
}
