/*
 * Holds a PLC's IP address with port, rack and slot values, each either custom or a fallback.
 * Every public constructor first runs the private one, which loads the fallbacks 102, 0 and 2. It
 * then runs Initialize, which checks the address and any rack or slot given and stores them as
 * custom values. Port, Rack and Slot return the custom value when set and the fallback otherwise,
 * while the internal Get/Set methods reach only the fallback rack and slot.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace WelveTia.Advanced {

    /// <summary>
    ///     Defines the network address of a device with rack/slot settings or port number. 
    /// </summary>
    public class IPDeviceEndPoint : PlcDeviceEndPoint {

        public IPDeviceEndPoint(IPAddress address) : this() {
            Initialize(address, null, null);
        }


        public IPDeviceEndPoint(IPAddress address, int rack) : this() {
            Initialize(address, rack, null);
        }


        public IPDeviceEndPoint(IPAddress address, int rack, int slot) : this() {
            Initialize(address, rack, slot);
        }


        public IPDeviceEndPoint(string address) : this() {
            Initialize(address, null, null);
        }


        public IPDeviceEndPoint(string address, int rack) : this() {
            Initialize(address, rack, null);
        }


        public IPDeviceEndPoint(string address, int rack, int slot) : this() {
            Initialize(address, rack, slot);
        }


        /// <summary>
        /// Runs before Initialize in every public constructor, so the fallbacks are in place even
        /// when Initialize leaves a custom value null.
        /// </summary>
        private IPDeviceEndPoint() : base() {
            this.port = DefaultPort;
            this.rack = DefaultRack;
            this.slot = DefaultSlot;
        }

        public const int DefaultPort = 102;

        public const int DefaultRack = 0;

        public const int DefaultSlot = 2;

        public const int MaxRack = 65535;

        public const int MaxPort = 65535;

        public const int MaxSlot = 65535;

        public const int MinRack = 0;

        public const int MinPort = 0;

        public const int MinSlot = 0;

        private IPAddress address;
        private int port;
        private int rack;
        private int slot;
        /// <summary>
        /// Null means no custom value, and the matching property then falls back to port, rack or
        /// slot. The constructors never fill customPort, so Port starts at DefaultPort until its
        /// setter runs.
        /// </summary>
        private int? customPort;
        private int? customRack;
        private int? customSlot;

        public virtual IPAddress Address {
            get => this.address;
            set {
                ArgumentGuard.ValidateNotNull(value, nameof(value), false);
                // IPAddress.Equals compares by value, so assigning an equal but distinct IPAddress
                // raises no change.
                if (!this.address.Equals(value)) {
                    this.address = value;
                    RaiseChanged();
                }
            }
        }

        public override AddressFamily AddressFamily {
            get => this.address.AddressFamily;
        }

        public bool IsCustomPort {
            get => this.customPort != null;
        }

        public bool IsCustomRack {
            get => this.customRack != null;
        }

        public bool IsCustomSlot {
            get => this.customSlot != null;
        }

        public int Port {
            get => this.customPort ?? this.port;
            set {
                ArgumentGuard.ValidateInRange(value, nameof(value), MinPort, MaxPort);
                // Comparing a null int? with an int gives not-equal, so the first assignment
                // always stores the value and raises a change, even when it equals the fallback.
                if (this.customPort != value) {
                    this.customPort = value;
                    RaiseChanged();
                }
            }
        }

        public int Rack {
            get => this.customRack ?? this.rack;
            set {
                ArgumentGuard.ValidateInRange(value, nameof(value), MinRack, MaxRack);
                if (this.customRack != value) {
                    this.customRack = value;
                    RaiseChanged();
                }
            }
        }

        public int Slot {
            get => this.customSlot ?? this.slot;
            set {
                ArgumentGuard.ValidateInRange(value, nameof(value), MinSlot, MaxSlot);
                if (this.customSlot != value) {
                    this.customSlot = value;
                    RaiseChanged();
                }
            }
        }

        internal int GetRack() {
            return this.rack;
        }

        /// <summary>
        /// Changes only the fallback rack, which Rack returns only while customRack is null.
        /// RaiseChanged still runs whenever the fallback itself changes.
        /// </summary>
        internal void SetRack(int value) {
            if (this.rack != value) {
                this.rack = value;
                RaiseChanged();
            }
        }

        internal int GetSlot() {
            return this.slot;
        }

        internal void SetSlot(int value) {
            if (this.slot != value) {
                this.slot = value;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Only custom values enter the hash and fallbacks are left out; for example, address hash
        /// h with only customPort 102 set gives h ^ 102.
        /// </summary>
        public override int GetHashCode() {
            int hash = this.address.GetHashCode();
            if (this.customPort != null) {
                hash ^= this.customPort.Value;
            }
            if (this.customRack != null) {
                hash ^= this.customRack.Value;
            }
            if (this.customSlot != null) {
                hash ^= this.customSlot.Value;
            }
            return hash;
        }

        public override string ToString() {
            // Prints the effective values, so an endpoint for address A with nothing custom gives
            // A:102,0,2.
            return string.Format("{0}:{1},{2},{3}", Address, Port, Rack, Slot);
        }

        private void Initialize(IPAddress address, int? rack, int? slot) {
            ArgumentGuard.ValidateNotNull(address, nameof(address), false);

            // A null rack or slot skips validation and stays null, leaving the fallback in effect.
            if (rack != null) {
                ArgumentGuard.ValidateInRange(rack.Value, nameof(rack), MinRack, MaxRack);
            }
            if (slot != null) {
                ArgumentGuard.ValidateInRange(slot.Value, nameof(slot), MinSlot, MaxSlot);
            }

            this.address = address;
            this.customRack = rack;
            this.customSlot = slot;
        }

        private void Initialize(string address, int? rack, int? slot) {
            ArgumentGuard.ValidateNotEmpty(address, nameof(address));

            // IPAddress.Parse throws FormatException for text that is not an IP address, even
            // after the empty check above has passed.
            this.Initialize(IPAddress.Parse(address), rack, slot);
        }
    }
}
