/*
 * An immutable license type record holding a code, a name and a description. Null text becomes
 * empty at construction, so Name, Description, equality and hashing never meet null. Two records
 * are equal only when all three fields match, with the texts compared ordinally. A shared Unknown
 * instance with code 0 is created from resource strings.
 */
using System;
using System.Diagnostics;
using WelveTia;
using Lorvirix;
using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    /// Defines a license type.
    /// </summary>
	[Preserve]
    internal sealed class LicenseInfo2 : ILicenseType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LicenseInfo2(int code, string name, string description)
        {
            // Any int is accepted as the code, including zero, which Unknown also uses, and
            // negative numbers.
            this.code = code;
            // Null is turned into an empty string so that GetHashCode and the ordinal comparisons
            // in Equals can call members on Name without a null check.
            this.name = name ?? string.Empty;
            this.description = description ?? string.Empty;
        }

        /// <summary>
        /// Provides the predefined license type with code 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly LicenseInfo2 Unknown = new LicenseInfo2(0, StringResources.GetString(-1445226058), StringResources.GetString(-1445226041));

        /// <inheritdoc />
        public int Code()
        {
            return this.code;
        }

        /// <inheritdoc />
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <inheritdoc />
        public string Description
        {
            get
            {
                return this.description;
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // The class is sealed, so the as-cast matches only LicenseInfo2 instances. Null and
            // other types fall through to false.
            LicenseInfo2 other = obj as LicenseInfo2;
            if (other != null)
            {
                // All three parts must match. Names that differ only by letter case are unequal
                // because the comparison is ordinal.
                return this.Code().Equals(other.Code()) && string.Equals(Name, other.Name, StringComparison.Ordinal) && string.Equals(Description, other.Description, StringComparison.Ordinal);
            }

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash XORs the three parts, so objects that are equal under Equals always get the
            // same hash.
            return this.Code() ^ Name.GetHashCode() ^ Description.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A null name given to the constructor comes back here as an empty string.
            return Name;
        }

        /// <summary>
        /// The fields are fixed at construction and exposed only through Code, Name and
        /// Description.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int code;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string description;
    }
}
