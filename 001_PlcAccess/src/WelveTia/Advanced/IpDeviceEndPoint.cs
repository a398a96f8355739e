/*
 * Describes how to reach an S7 device over IP: an address plus port, rack and slot, each either
 * set explicitly or falling back to a per-instance default. Constructors validate and store the
 * address and optional rack and slot, while the port can only be set through its property
 * afterwards. Each setter calls RaiseChanged only for a real change, and hashing and text output
 * are built from the same values.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal class IPDeviceEndPoint : PacketBase
    {
        // Fields
        private IPAddress address;
        /// <summary>
        /// Never changed after construction, so Port falls back to 102 whenever no explicit port is
        /// stored.
        /// </summary>
        private int defaultPortNumber;
        private int defaultRackNumber;
        private int defaultSlotNumber;
        /// <summary>
        /// Null means the caller never set the value: the getters then return the matching default
        /// field, and the IsCustom properties report exactly this nullness.
        /// </summary>
        private int? port;
        private int? rack;
        private int? slot;

        // Constants
        public const int DefaultPort = 0x66;  // 102
        public const int DefaultRack = 0;
        public const int DefaultSlot = 2;
        /// <summary>
        /// Ranges are inclusive and checked by the public setters and by Initialize, so port, rack
        /// and slot each accept 0 through 65535.
        /// </summary>
        public const int MaxRack = 0xffff;
        public const int MaxPort = 0xffff;
        public const int MaxSlot = 0xffff;
        public const int MinRack = 0;
        public const int MinPort = 0;
        public const int MinSlot = 0;

        // Constructors
        public IPDeviceEndPoint(IPAddress address)
            : this()
        {
            this.Initialize(address, null, null);
        }

        public IPDeviceEndPoint(IPAddress address, int rack)
            : this()
        {
            this.Initialize(address, rack, null);
        }

        public IPDeviceEndPoint(IPAddress address, int rack, int slot)
            : this()
        {
            this.Initialize(address, rack, slot);
        }

        public IPDeviceEndPoint(string address)
            : this()
        {
            this.Initialize(address, null, null);
        }

        public IPDeviceEndPoint(string address, int rack)
            : this()
        {
            this.Initialize(address, rack, null);
        }

        public IPDeviceEndPoint(string address, int rack, int slot)
            : this()
        {
            this.Initialize(address, rack, slot);
        }

        private IPDeviceEndPoint()
        {
            // Set the default port
            this.defaultPortNumber = DefaultPort;
            this.defaultRackNumber = DefaultRack;
            this.defaultSlotNumber = DefaultSlot;
        }

        // Properties
        public virtual IPAddress Address
        {
            get => this.address;
            set
            {
                Guard2.EnsureNotNull(value, nameof(value), false);
                // Assigning an equal address is a no-op; only a different one is stored and
                // announced.
                if (!this.address.Equals(value))
                {
                    this.address = value;
                    this.RaiseChanged();
                }
            }
        }

        public override AddressFamily AddressFamily => this.address.AddressFamily;

        public bool IsCustomPort => this.port.HasValue;

        public bool IsCustomRack => this.rack.HasValue;

        public bool IsCustomSlot => this.slot.HasValue;

        public int Port
        {
            // A new endpoint reports 102 here; after Port = 102 it still reports 102, but
            // IsCustomPort becomes true.
            get => this.port ?? this.defaultPortNumber;
            set
            {
                Guard2.EnsureInRange(value, nameof(value), MinPort, MaxPort);
                // A stored null never equals an int, so the first explicit assignment always
                // raises Changed, even when it matches the default.
                if (this.port != value)
                {
                    this.port = value;
                    this.RaiseChanged();
                }
            }
        }

        public int Rack
        {
            get => this.rack ?? this.defaultRackNumber;
            set
            {
                Guard2.EnsureInRange(value, nameof(value), MinRack, MaxRack);
                if (this.rack != value)
                {
                    this.rack = value;
                    this.RaiseChanged();
                }
            }
        }

        public int Slot
        {
            get => this.slot ?? this.defaultSlotNumber;
            set
            {
                Guard2.EnsureInRange(value, nameof(value), MinSlot, MaxSlot);
                if (this.slot != value)
                {
                    this.slot = value;
                    this.RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Unlike the public setters, these internal default setters do no range check.
        /// </summary>
        internal int DefaultRackNumber
        {
            get => this.defaultRackNumber;
            set
            {
                if (this.defaultRackNumber != value)
                {
                    this.defaultRackNumber = value;
                    this.RaiseChanged();
                }
            }
        }

        internal int DefaultSlotNumber
        {
            get => this.defaultSlotNumber;
            set
            {
                if (this.defaultSlotNumber != value)
                {
                    this.defaultSlotNumber = value;
                    this.RaiseChanged();
                }
            }
        }

        internal virtual string EffectiveAddress => this.Address.ToString();

        // Methods
        public override int GetHashCode()
        {
            // Only explicitly set numbers are mixed in: an endpoint with Port = 102 hashes as the
            // address hash XOR 102, while one relying on the default port hashes as the address
            // hash alone.
            var result = this.address.GetHashCode();
            if (this.port.HasValue)
            {
                result ^= this.port.Value;
            }
            if (this.rack.HasValue)
            {
                result ^= this.rack.Value;
            }
            if (this.slot.HasValue)
            {
                result ^= this.slot.Value;
            }
            return result;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}@{1},{2},{3}", this.EffectiveAddress, this.Port, this.Rack, this.Slot);

        private void Initialize(IPAddress address, int? rack, int? slot)
        {
            Guard2.EnsureNotNull(address, nameof(address), false);
            if (rack.HasValue)
            {
                Guard2.EnsureInRange((IComparable)rack, nameof(rack), (object)MinRack, (object)MaxRack);
            }
            if (slot.HasValue)
            {
                Guard2.EnsureInRange((IComparable)slot, nameof(slot), (object)MinSlot, (object)MaxSlot);
            }

            // Fields are assigned only after every check passes, so a bad rack or slot throws
            // before any state changes.
            this.address = address;
            this.rack = rack;
            this.slot = slot;
        }

        private void Initialize(string address, int? rack, int? slot)
        {
            Guard2.EnsureNotEmpty(address, nameof(address));
            // IPAddress.Parse throws FormatException for text that is not an IPv4 or IPv6 address;
            // empty text is rejected just before.
            this.Initialize(IPAddress.Parse(address), rack, slot);
        }
    }
}
