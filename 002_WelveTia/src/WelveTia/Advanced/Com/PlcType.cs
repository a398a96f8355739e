/*
 * Exposes a native type description to COM clients as a read-only wrapper. The start and end
 * addresses are wrapped once at construction, while the other properties read through to the inner
 * type on every call. Element lookup and relocation ask the inner type for a new type and wrap the
 * result in a new PlcType, and the explicit IPlcType members forward to the public ones.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("3A7D3390-7C9F-4866-82D5-2399E9E67526")]
    [ProgId("IPS7Adv.PlcType")]
    public class PlcType : IPlcType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcAddress address;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcAddress endAddress;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Address2 type;

        internal PlcType(Address2 type)
        {
            Guard.VerifyArgumentNotNull(type, "type", false);
            this.type = type;
            // Built once here, so Address and EndAddress keep returning the same wrapper objects.
            address = new PlcAddress(type.Address);
            endAddress = new PlcAddress(type.EndAddress);
        }

        public PlcAddress Address
        {
            get { return address; }
        }

        public PlcAddress EndAddress
        {
            get { return endAddress; }
        }

        public int FrameworkType
        {
            get
            {
                // Maps each type code to an integer, and several codes share a value: Date,
                // DateTime, S5Time, Time and TimeOfDay give 7, DInt and DWord give 3, Int and Word
                // give 2, Char and String give 8. Any code not listed gives 12.
                PlcTypeCode typeCode = TypeCode;
                switch (typeCode)
                {
                    case PlcTypeCode.Bool: return 11;
                    case PlcTypeCode.Byte: return 17;
                    case PlcTypeCode.Char: return 8;
                    case PlcTypeCode.Date: return 7;
                    case PlcTypeCode.DateTime: return 7;
                    case PlcTypeCode.DInt: return 3;
                    case PlcTypeCode.Double: return 5;
                    case PlcTypeCode.DWord: return 3;
                    case PlcTypeCode.Empty: return 0;
                    case PlcTypeCode.Int: return 2;
                    case PlcTypeCode.Real: return 4;
                    case PlcTypeCode.S5Time: return 7;
                    case PlcTypeCode.String: return 8;
                    case PlcTypeCode.Time: return 7;
                    case PlcTypeCode.TimeOfDay: return 7;
                    case PlcTypeCode.Word: return 2;
                    default: return 12;
                }
            }
        }

        public bool HasElementType
        {
            get { return type.HasElementType; }
        }

        public bool IsArray
        {
            get { return type.IsArray; }
        }

        public bool IsClass
        {
            get { return type.IsClass; }
        }

        public int Length
        {
            get { return type.Length; }
        }

        public int Size
        {
            get { return type.Size; }
        }

        public int SizeInBits
        {
            get { return type.SizeInBits; }
        }

        public PlcTypeCode TypeCode
        {
            // A plain cast, so the numeric values of the native code are taken as PlcTypeCode
            // values unchanged.
            get { return (PlcTypeCode)type.TypeCode; }
        }

        internal Address2 GetInnerType()
        {
            return type;
        }

        IPlcType IPlcType.GetElementType(int index)
        {
            return GetElementType(index);
        }

        public PlcType GetElementType(int index)
        {
            // Each call produces a fresh wrapper, so two calls with the same index return
            // different objects.
            return new PlcType(type.GetElementType(index));
        }

        IPlcType IPlcType.Relocate(string address)
        {
            return Relocate(address);
        }

        public PlcType Relocate(string address)
        {
            // The text is converted to an AccessContext by an explicit cast before relocation, and
            // the result is a new PlcType; this one is left unchanged.
            return new PlcType(type.Relocate((AccessContext)address));
        }

        IPlcType IPlcType.RelocateRelative(int operandNumber, int byteNumber, int bitNumber)
        {
            return RelocateRelative(operandNumber, byteNumber, bitNumber);
        }

        public PlcType RelocateRelative(int operandNumber, int byteNumber = 0, int bitNumber = 0)
        {
            return new PlcType(type.Relocate(operandNumber, byteNumber, bitNumber));
        }

        public override string ToString()
        {
            return type.ToString();
        }
    }
}
