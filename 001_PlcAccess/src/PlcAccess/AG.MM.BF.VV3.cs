/*
 * Defines an address whose raw type is always DWord, built either from an operand or from an
 * operand type and index. Ordering and equality go through the base CompareTo. The relational
 * operators are expressed in terms of < and <=, so all of them share the same null check.
 */
using WelveTia.Advanced;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;

namespace PlcAccess
{
    [Serializable]
    internal sealed class PlcDWordAddress : PlcAddress, IEquatable<PlcDWordAddress>, IComparable<PlcDWordAddress>
    {
        [DebuggerStepThrough]
        public PlcDWordAddress(PlcOperand operand, int index)
            : base(operand, PlcRawType.DWord, index)
        {
        }

        [DebuggerStepThrough]
        public PlcDWordAddress(OperandType dataBlockNumber, int index, int differenceSpecified)
            : base(dataBlockNumber, index, PlcRawType.DWord, differenceSpecified)
        {
        }

        [DebuggerStepThrough]
        public PlcDWordAddress(OperandType dataBlockNumber, int index)
            : base(dataBlockNumber, PlcRawType.DWord, index)
        {
        }

        protected PlcDWordAddress(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [DebuggerStepThrough]
        public static bool operator <(PlcDWordAddress left, PlcDWordAddress right)
        {
            // Only left is guarded; a null right goes on to CompareTo.
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(PlcDWordAddress left, PlcDWordAddress right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(PlcDWordAddress left, PlcDWordAddress right)
        {
            return !(left == right);
        }

        [DebuggerStepThrough]
        public static bool operator ==(PlcDWordAddress left, PlcDWordAddress right)
        {
            // Two null references are equal and a null never equals a non-null address; otherwise
            // Equals decides.
            if ((object)left == null)
            {
                return (object)right == null;
            }
            return left.Equals(right);
        }

        [DebuggerStepThrough]
        public static bool operator >(PlcDWordAddress left, PlcDWordAddress right)
        {
            // The operands are swapped onto <, so for a > b it is b that the null guard checks.
            return right < left;
        }

        [DebuggerStepThrough]
        public static bool operator >=(PlcDWordAddress left, PlcDWordAddress right)
        {
            return right <= left;
        }

        [DebuggerStepThrough]
        public static implicit operator PlcDWordAddress(string addressOrAbbreviation)
        {
            // Any address text accepted by PlcAddress.Parse is converted, but a raw type other
            // than DWord throws FormatException. The cast then relies on Parse returning a
            // PlcDWordAddress for DWord text.
            PlcAddress plcAddress = PlcAddress.Parse(addressOrAbbreviation);
            if (plcAddress.RawType != PlcRawType.DWord)
            {
                throw new FormatException(StringResources.GetString(-1445216788));
            }
            return (PlcDWordAddress)plcAddress;
        }

        public override int CompareTo(object obj)
        {
            // An object that is not a PlcDWordAddress becomes null through as, and the base
            // comparison receives null.
            return CompareTo(obj as PlcDWordAddress);
        }

        public int CompareTo(PlcDWordAddress other)
        {
            return base.CompareTo((PlcAddress)other);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PlcDWordAddress);
        }

        public bool Equals(PlcDWordAddress other)
        {
            // Equality is defined as a comparison result of zero, so Equals and CompareTo always
            // agree.
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
