/*
 * Represents a device address made of an IP address plus port, rack and slot numbers that can each
 * be set explicitly or left to a default. The nullable port, rack and slot fields mark which
 * values were set explicitly, and each getter falls back to a per-instance default that is seeded
 * by the private constructor. Every public constructor chains to that private constructor first
 * and then runs Initialize, so the defaults exist before the address is validated and stored.
 * Setters check ranges and call InvokeEndPointChanged only when a value actually changes.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Welrator.Advanced
{
    internal class IPDeviceEndPoint : NativeDeviceEndPoint
    {
        public const int DefaultPort = 102;
        public const int DefaultRack = 0;
        public const int DefaultSlot = 2;
        public const int MaxRack = 65535;
        public const int MaxPort = 65535;
        public const int MaxSlot = 65535;
        public const int MinRack = 0;
        public const int MinPort = 0;
        public const int MinSlot = 0;

        /// <summary>
        /// Set only by Initialize, so it is non-null once construction succeeds; the Address setter
        /// relies on that when it calls Equals.
        /// </summary>
        private IPAddress address;
        /// <summary>
        /// Fallbacks used by the getters while the matching nullable field is unset;
        /// DefaultRackNumber and DefaultSlotNumber can change the rack and slot fallbacks later.
        /// </summary>
        private int defaultPortNumber;
        private int defaultRackNumber;
        private int defaultSlotNumber;
        /// <summary>
        /// Null means "not set explicitly". No constructor sets port, so Port stays at its default
        /// until the setter is used.
        /// </summary>
        private int? port;
        private int? rack;
        private int? slot;

        public IPDeviceEndPoint(IPAddress address)
            : this()
        {
            Initialize(address, null, null);
        }

        public IPDeviceEndPoint(IPAddress address, int rack)
            : this()
        {
            Initialize(address, rack, null);
        }

        public IPDeviceEndPoint(IPAddress address, int rack, int slot)
            : this()
        {
            Initialize(address, rack, slot);
        }

        public IPDeviceEndPoint(string address)
            : this()
        {
            Initialize(address, null, null);
        }

        public IPDeviceEndPoint(string address, int rack)
            : this()
        {
            Initialize(address, rack, null);
        }

        public IPDeviceEndPoint(string address, int rack, int slot)
            : this()
        {
            Initialize(address, rack, slot);
        }

        /// <summary>
        /// Runs before any Initialize call, so the getters never read unseeded defaults. With no
        /// arguments, Port, Rack and Slot read 102, 0 and 2.
        /// </summary>
        private IPDeviceEndPoint()
        {
            defaultPortNumber = IPDeviceEndPoint.DefaultPort;
            defaultRackNumber = IPDeviceEndPoint.DefaultRack;
            defaultSlotNumber = IPDeviceEndPoint.DefaultSlot;
        }

        public virtual IPAddress Address
        {
            get { return address; }
            set
            {
                Guard.VerifyArgumentNotNull(value, "value", false);
                // Comparing against the current address keeps the change notification quiet when
                // the same address is assigned again.
                if (!address.Equals(value))
                {
                    address = value;
                    InvokeEndPointChanged();
                }
            }
        }

        public override AddressFamily AddressFamily
        {
            get { return address.AddressFamily; }
        }

        public bool IsCustomPort
        {
            get { return port.HasValue; }
        }

        public bool IsCustomRack
        {
            get { return rack.HasValue; }
        }

        public bool IsCustomSlot
        {
            get { return slot.HasValue; }
        }

        public int Port
        {
            // An explicit value wins; otherwise the default applies. For example, a fresh endpoint
            // reads 102, and after Port = 5000 it reads 5000 and IsCustomPort becomes true.
            get { return port ?? defaultPortNumber; }
            set
            {
                // The whole 0–65535 range is accepted, and anything outside it fails in the Guard
                // before the field changes.
                Guard.VerifyArgumentInRange(value, "value", MinPort, MaxPort);
                // A lifted comparison against int?, so the first assignment always counts as a
                // change, even when it equals the default.
                if (port != value)
                {
                    port = value;
                    InvokeEndPointChanged();
                }
            }
        }

        public int Rack
        {
            get { return rack ?? defaultRackNumber; }
            set
            {
                Guard.VerifyArgumentInRange(value, "value", MinRack, MaxRack);
                if (rack != value)
                {
                    rack = value;
                    InvokeEndPointChanged();
                }
            }
        }

        public int Slot
        {
            get { return slot ?? defaultSlotNumber; }
            set
            {
                Guard.VerifyArgumentInRange(value, "value", MinSlot, MaxSlot);
                if (slot != value)
                {
                    slot = value;
                    InvokeEndPointChanged();
                }
            }
        }

        internal int DefaultRackNumber
        {
            get { return defaultRackNumber; }
            // Not range-checked, unlike Rack. The notification fires even when an explicit rack
            // hides the new default.
            set
            {
                if (defaultRackNumber != value)
                {
                    defaultRackNumber = value;
                    InvokeEndPointChanged();
                }
            }
        }

        internal int DefaultSlotNumber
        {
            get { return defaultSlotNumber; }
            set
            {
                if (defaultSlotNumber != value)
                {
                    defaultSlotNumber = value;
                    InvokeEndPointChanged();
                }
            }
        }

        public override int GetHashCode()
        {
            // Only explicitly set numbers are XORed in. For example, an address hash h with Port
            // set to 102 gives h ^ 102, while the same address with the port left at its default
            // gives h.
            int hashCode = address.GetHashCode();

            if (port != null) { hashCode ^= port.Value; }
            if (rack != null) { hashCode ^= rack.Value; }
            if (slot != null) { hashCode ^= slot.Value; }

            return hashCode;
        }

        public override string ToString()
        {
            // Uses the effective values, so defaults appear too, as in "address:102,0,2" when
            // nothing was set explicitly.
            return string.Format(CultureInfo.CurrentCulture, "{0}:{1},{2},{3}", Address, Port, Rack, Slot);
        }

        private void Initialize(IPAddress address, int? rack, int? slot)
        {
            Guard.VerifyArgumentNotNull(address, "address", false);
            // A null rack or slot is left null so the default applies. Only supplied values are
            // range-checked.
            if (rack != null) { Guard.VerifyArgumentInRange(rack.Value, "rack", MinRack, MaxRack); }
            if (slot != null) { Guard.VerifyArgumentInRange(slot.Value, "slot", MinSlot, MaxSlot); }

            this.address = address;
            this.rack = rack;
            this.slot = slot;
        }

        private void Initialize(string address, int? rack, int? slot)
        {
            Guard.VerifyArgumentNotNull(address, "address");

            // IPAddress.Parse throws FormatException for text that is not a valid IP address, so
            // nothing is stored in that case.
            Initialize(IPAddress.Parse(address), rack, slot);
        }
    }
}
