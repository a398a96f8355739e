using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
namespace WelveTia.Advanced
{
    /// <summary>
    /// Trimmed, non-empty name of a PLC entity, compared ordinally without regard to case, so it
    /// works as a dictionary key. Parse rejects null and blank text; TryParse returns false for that
    /// same text.
    /// </summary>
    [Serializable]
    public sealed class PlcName : PlcIdentity, IEquatable<PlcName>, IComparable<PlcName>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string value;
        [DebuggerStepThrough]
        private PlcName(SerializationInfo info, StreamingContext context)
        {
            ArgumentGuard.ValidateNotNull(info, nameof(info), false);
            this.value = info.GetString(nameof(Value));
        }
        [DebuggerStepThrough]
        private PlcName(string value)
        {
            ArgumentGuard.ValidateNotEmpty(value, nameof(value));
            this.value = value.Trim();
        }
        public string Value
        {
            get
            {
                return this.value;
            }
        }
        [DebuggerStepThrough]
        public static bool operator <(PlcName left, PlcName right)
        {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) < 0;
        }
        [DebuggerStepThrough]
        public static bool operator <=(PlcName left, PlcName right)
        {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) <= 0;
        }
        [DebuggerStepThrough]
        public static bool operator !=(PlcName left, PlcName right)
        {
            return !(left == right);
        }
        [DebuggerStepThrough]
        public static bool operator ==(PlcName left, PlcName right)
        {
            if ((object) left == null)
            {
                return (object) right == null;
            }
            return left.Equals(right);
        }
        [DebuggerStepThrough]
        public static bool operator >(PlcName left, PlcName right)
        {
            return (object) left != null && left.CompareTo(right) > 0;
        }
        [DebuggerStepThrough]
        public static bool operator >=(PlcName left, PlcName right)
        {
            return (object) left != null && left.CompareTo(right) >= 0;
        }
        [DebuggerStepThrough]
        public static implicit operator PlcName(string value)
        {
            return Parse(value);
        }
        [DebuggerStepThrough]
        public static PlcName Parse(string value)
        {
            if (value == null || value.Trim().Length == 0)
            {
                throw new FormatException();
            }
            return new PlcName(value);
        }
        [DebuggerStepThrough]
        public static bool TryParse(string value, out PlcName result)
        {
            result = null;
            if (value != null && value.Trim().Length != 0)
            {
                result = new PlcName(value);
            }
            return result != null;
        }
        public override int CompareTo(object other)
        {
            return this.CompareTo(other as PlcName);
        }
        public int CompareTo(PlcName other)
        {
            if ((object) other == null)
            {
                return 1;
            }
            return string.Compare(this.value, other.value, StringComparison.OrdinalIgnoreCase);
        }
        public override bool Equals(object other)
        {
            return this.Equals(other as PlcName);
        }
        public bool Equals(PlcName other)
        {
            return this.CompareTo(other) == 0;
        }
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.value);
        }
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ArgumentGuard.ValidateNotNull(info, nameof(info), false);
            info.AddValue(nameof(Value), this.value);
        }
        public override string ToString()
        {
            return this.value;
        }
    }
}
