/*
 * Wraps a trimmed, non-empty name that the tags use as an address, compared without regard to
 * case. Parse rejects null and blank text with FormatException and also backs the implicit
 * conversion from string, while TryParse returns false for that same text. Comparison, equality
 * and hashing all use ordinal case-insensitive rules, so the identifier works as a dictionary key.
 * Serialization stores the name under one resource key that both the constructor and GetObjectData
 * use.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace PlcAccess
{
    [Serializable]
    internal sealed class PlcIdentifier : PlcTarget, IEquatable<PlcIdentifier>, IComparable<PlcIdentifier>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _name;

        [DebuggerStepThrough]
        protected PlcIdentifier(SerializationInfo info, StreamingContext context)
        {
            Guard2.EnsureNotNull(info, StringResources.GetString(-1445219847), false);
            // The key must match the one written in GetObjectData, or deserialization cannot find
            // the value.
            _name = info.GetString(StringResources.GetString(-1445222727));
        }

        [DebuggerStepThrough]
        private PlcIdentifier(string name)
        {
            Guard2.EnsureNotEmpty(name, StringResources.GetString(-1445218812));
            // Trimming here as well keeps the stored name trimmed for callers such as TryParse
            // that pass untrimmed text.
            _name = name.Trim();
        }

        public string GetText()
        {
            return _name;
        }

        [DebuggerStepThrough]
        public static bool operator <(PlcIdentifier left, PlcIdentifier right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(PlcIdentifier left, PlcIdentifier right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(PlcIdentifier left, PlcIdentifier right)
        {
            return !(left == right);
        }

        [DebuggerStepThrough]
        public static bool operator ==(PlcIdentifier left, PlcIdentifier right)
        {
            if ((object)left == null)
            {
                return (object)right == null;
            }
            return left.Equals(right);
        }

        [DebuggerStepThrough]
        public static bool operator >(PlcIdentifier left, PlcIdentifier right)
        {
            return (object)left != null && left.CompareTo(right) > 0;
        }

        [DebuggerStepThrough]
        public static bool operator >=(PlcIdentifier left, PlcIdentifier right)
        {
            return (object)left != null && left.CompareTo(right) >= 0;
        }

        [DebuggerStepThrough]
        public static implicit operator PlcIdentifier(string name)
        {
            return Parse(name);
        }

        [DebuggerStepThrough]
        public static PlcIdentifier Parse(string name)
        {
            if (name == null)
            {
                throw new FormatException(StringResources.GetString(-1445222707));
            }
            // Trimming comes before the length check so whitespace-only input such as "   " is
            // rejected; " Motor1 " becomes "Motor1".
            name = name.Trim();
            if (name.Length == 0)
            {
                throw new FormatException(StringResources.GetString(-1445222635));
            }
            return new PlcIdentifier(name);
        }

        [DebuggerStepThrough]
        public static bool TryParse(string name, out PlcIdentifier result)
        {
            result = null;
            // Null, empty and whitespace-only text are screened here; other text goes to the
            // constructor and its guard.
            if (!string.IsNullOrEmpty(name) && name.Trim().Length != 0)
            {
                result = new PlcIdentifier(name);
            }
            return result != null;
        }

        public override int CompareTo(object other)
        {
            return CompareTo(other as PlcIdentifier);
        }

        public int CompareTo(PlcIdentifier other)
        {
            if ((object)other == null)
            {
                // Any identifier sorts after null, so a < null is false and null == a is false.
                return 1;
            }
            // OrdinalIgnoreCase makes "Motor1" and "MOTOR1" compare as 0 and therefore equal.
            return string.Compare(GetText(), other.GetText(), StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object other)
        {
            return Equals(other as PlcIdentifier);
        }

        public bool Equals(PlcIdentifier other)
        {
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // Uses the same comparer as CompareTo, so identifiers that are equal also hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(GetText());
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Guard2.EnsureNotNull(info, StringResources.GetString(-1445219847), false);
            info.AddValue(StringResources.GetString(-1445222727), GetText());
        }

        public override string ToString()
        {
            return GetText();
        }
    }
}
