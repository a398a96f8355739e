/*
 * Marks a field or property with one controller address, given as text or as a parsed address. It
 * also carries read and write flags and a bit index that code reading the attribute can query.
 */
using WelveTia.Advanced;
using System;
using System.Diagnostics;

namespace PlcAccess
{
    /// <summary>
    /// AllowMultiple is false, so a member carries at most one address.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class PlcAddressAttribute : Attribute
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcAddress address;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isReadable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isWritable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int bitIndex;

        /// <summary>
        /// PlcAddress.Parse turns the text into an address, which then goes through the same checks
        /// as a parsed address.
        /// </summary>
        public PlcAddressAttribute(string address) : this(PlcAddress.Parse(address))
        {
        }

        /// <summary>
        /// The call to the private constructor runs first, so the defaults are set before the
        /// address is checked with Guard2.EnsureNotNull and stored.
        /// </summary>
        public PlcAddressAttribute(PlcAddress address) : this()
        {
            Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
            this.address = address;
        }

        /// <summary>
        /// Both flags start true and bitIndex starts at -1. A usage can change them only through
        /// named arguments such as IsWritable = false.
        /// </summary>
        private PlcAddressAttribute()
        {
            isReadable = true;
            isWritable = true;
            bitIndex = -1;
        }

        public PlcAddress GetAddress()
        {
            return address;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsReadable
        {
            get
            {
                return isReadable;
            }
            set
            {
                isReadable = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsWritable
        {
            get
            {
                return isWritable;
            }
            set
            {
                isWritable = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int BitIndex
        {
            get
            {
                return bitIndex;
            }
            set
            {
                bitIndex = value;
            }
        }
    }
}
