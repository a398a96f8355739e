/*
 * Describes the network end point of a controller: an IP address plus port, rack and slot numbers.
 * Port, rack and slot are kept in nullable fields, so a value never set reads as its default (102,
 * 0 and 2), and IsCustomPort, IsCustomRack and IsCustomSlot report whether one was set. Every
 * public constructor first runs the private one to store the default numbers, then calls
 * Initialize to validate and store address, rack and slot. Setters check the range and call
 * OnStateChanged only when the stored field changes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using WelveTia.Advanced;

namespace Welrator.Advanced
{
    /// <summary>
    /// Represents the network address of a PLC (controller), independent from
    /// the technical properties of the LAN or the computer used.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The network address of a PLC is represented by its IP address and the port number.
    /// It also includes the rack and the slot number.
    /// <b>Rack</b> and <b>slot</b> refers to the slot number of the module
    /// where the PLC can be found.
    /// </para>
    /// </remarks>
    internal class IPDeviceEndPoint : NetworkChannelBase
    {
        /// <summary>
        /// The default port: 102.
        /// </summary>
        public const int DefaultPort = 102;
        
        /// <summary>
        /// The default rack number: 0.
        /// </summary>
        public const int DefaultRack = 0;
        
        
        /// <summary>
        /// The default slot number: 2.
        /// </summary>
        public const int DefaultSlot = 2;
        
        /// <summary>
        /// The max rack number: 65535.
        /// </summary>
        public const int MaxRack = ushort.MaxValue;

        /// <summary>
        /// The max port: 65535.
        /// </summary>
        public const int MaxPort = ushort.MaxValue;
        
        /// <summary>
        /// The max slot number: 65535.
        /// </summary>
        public const int MaxSlot = ushort.MaxValue;
        
        /// <summary>
        /// The min rack number: 0.
        /// </summary>
        public const int MinRack = 0;

        /// <summary>
        /// The min port: 0.
        /// </summary>
        public const int MinPort = 0;

        /// <summary>
        /// The min slot number: 0.
        /// </summary>
        public const int MinSlot = 0;
        
        /// <summary>
        /// This is non-null once a constructor finishes, because Initialize and the Address setter
        /// both reject null.
        /// </summary>
        private IPAddress address;
        /// <summary>
        /// These are the fallbacks returned by Port, Rack and Slot while the matching nullable
        /// field is null.
        /// </summary>
        private int defaultPortNumber;
        private int defaultRackNumber;
        private int defaultSlotNumber;
        /// <summary>
        /// Null means not set, and no member here sets these back to null once a value has been
        /// stored.
        /// </summary>
        private int? port;
        private int? rack;
        private int? slot;
        
        /// <summary>
        /// Initialize a new instance of the <b>IPDeviceEndPoint</b> class with the specified address.
        /// </summary>
        /// <param name="address">The <see cref="IPAddress">Address</see> of the PLC.</param>
        /// <remarks>
        /// <para>Port, Rack and Slot are initialized with their default values DefaultPort (102), DefaultRack (0)
        /// and DefaultSlot (2).</para></remarks>
        public IPDeviceEndPoint(IPAddress address) : this()
        {
            // A null rack and slot leave the defaults in effect. No constructor sets the port, so
            // IsCustomPort always starts false.
            Initialize(address, null, null);
        }

        /// <summary>
        /// Initialize a new instance of the <b>IPDeviceEndPoint</b> class with the specified address and the rack.
        /// </summary>
        /// <param name="address">The <see cref="IPAddress">Address</see> of the PLC.</param>
        /// <param name="rack">The <see cref="Rack">Rack</see> value to use.</param>
        /// <remarks>
        /// <para>Port and Slot are initialized with their default values DefaultPort (102)
        /// and DefaultSlot (2).</para></remarks>
        public IPDeviceEndPoint(IPAddress address, int rack) : this()
        {
            Initialize(address, rack, null);
        }

        /// <summary>
        /// Initialize a new instance of the <b>IPDeviceEndPoint</b> class with the specified address, rack and slot.
        /// </summary>
        /// <param name="address">The <see cref="IPAddress">Address</see> of the PLC.</param>
        /// <param name="rack">The <see cref="Rack">Rack</see> value to use.</param>
        /// <param name="slot">The <see cref="Slot">Slot</see> value to use.</param>
        /// <remarks>
        /// <para>The Port is initialized with its default values DefaultPort (102).</para></remarks>
        public IPDeviceEndPoint(IPAddress address, int rack, int slot) : this()
        {
            Initialize(address, rack, slot);
        }
        
        /// <summary>
        /// Initialize a new instance of the <b>IPDeviceEndPoint</b> class with the specified address.
        /// </summary>
        /// <param name="address">The <see cref="IPAddress">Address</see> of the PLC.</param>
        /// <remarks>
        /// <para>Port, Rack and Slot are initialized with their default values DefaultPort (102), DefaultRack (0)
        /// and DefaultSlot (2).</para></remarks>
        public IPDeviceEndPoint(string address) : this()
        {
            Initialize(address, null, null);
        }
        
        /// <summary>
        /// Initialize a new instance of the <b>IPDeviceEndPoint</b> class with the specified address and the rack.
        /// </summary>
        /// <param name="address">The <see cref="IPAddress">Address</see> of the PLC.</param>
        /// <param name="rack">The <see cref="Rack">Rack</see> value to use.</param>
        /// <remarks>
        /// <para>Port and Slot are initialized with their default values DefaultPort (102)
        /// and DefaultSlot (2).</para></remarks>
        public IPDeviceEndPoint(string address, int rack) : this()
        {
            Initialize(address, rack, null);
        }

        /// <summary>
        /// Initialize a new instance of the <b>IPDeviceEndPoint</b> class with the specified address, rack and slot.
        /// </summary>
        /// <param name="address">The <see cref="IPAddress">Address</see> of the PLC.</param>
        /// <param name="rack">The <see cref="Rack">Rack</see> value to use.</param>
        /// <param name="slot">The <see cref="Slot">Slot</see> value to use.</param>
        /// <remarks>
        /// <para>The Port is initialized with its default values DefaultPort (102).</para></remarks>
        public IPDeviceEndPoint(string address, int rack, int slot) : this()
        {
            Initialize(address, rack, slot);
        }
        
        /// <summary>
        /// This runs before the Initialize call of every public constructor, so the defaults are in
        /// place before any value is read.
        /// </summary>
        private IPDeviceEndPoint()
        {
            this.defaultPortNumber = DefaultPort;
            this.defaultRackNumber = DefaultRack;
            this.defaultSlotNumber = DefaultSlot;
        }
        
        /// <summary>
        /// Enables you to get and set the IP address of the controller.
        /// </summary>
        /// <value>Represents the <see cref="IPAddress">IP address</see> of the PLC.</value>
        /// <exception cref="ArgumentNullException">value is null.</exception>
        public virtual IPAddress Address {
            get {
                return this.address; 
            }
            set {
                ArgumentGuard.ValidateNotNull(value, "value", false);
                // Comparing before assigning means that setting an equal address fires no
                // OnStateChanged. Equals is called on the current address, which every public
                // constructor sets.
                if (!this.address.Equals(value))
                {
                    this.address = value;
                    OnStateChanged();
                } 
            }
        }
        
        /// <summary>
        /// Gets the address family of the Address.
        /// </summary>
        /// <value>An <see cref="System.Net.Sockets.AddressFamily">AddressFamily</see>
        /// enumeration value indicating the address scheme of the IP address.
        /// Usually this is InterNetwork, for IP version 4 (IPv4).
        /// Very rarely InterNetworkV6 is used - thus IP version 6 (IPv6).</value>
        public override AddressFamily AddressFamily {
            get {
                // This is read from the current address, so it follows any later change of
                // Address.
                return this.address.AddressFamily;
            }
        }
        
        /// <summary>
        /// True, if a custom port number was set (instead of the default port number,
        /// the same that <see cref="DefaultPort">DefaultPort</see> is).
        /// </summary>
        /// <value>True, if a custom port number was set.</value>
        public bool IsCustomPort {
            get {
                // HasValue is the whole test, so a port set to the default number still counts as
                // custom.
                return this.port.HasValue;
            }
        }
        
        /// <summary>
        /// True, if a custom rack number was set (instead of the default rack number,
        /// the same that <see cref="DefaultRack">DefaultRack</see> is).
        /// </summary>
        /// <value>True, if a custom rack number was set.</value>
        public bool IsCustomRack {
            get {
                return this.rack.HasValue;
            }
        }
        
        /// <summary>
        /// True, if a custom slot number was set (instead of the default slot number,
        /// the same that <see cref="DefaultSlot">DefaultSlot</see> is).
        /// </summary>
        /// <value>True, if a custom slot number was set.</value>
        public bool IsCustomSlot {
            get {
                return this.slot.HasValue;
            }
        }
        
        /// <summary>
        /// Enables you to get and set the port number of your controller.
        /// </summary>
        /// <value>The port number of the controller.</value>
        /// <remarks>
        /// <para>The default port number of a controller is 102, the same that <see cref="DefaultPort">DefaultPort</see> is.
        /// In this case, <see cref="IsCustomPort">IsCustomPort</see> is false and Port returns the default value.</para>
        /// <para>If port is outside the valid range between MinPort and MaxPort, an exception is thrown.</para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">value is less than MinPort or greater than MaxPort.</exception>
        public int Port {
            get {
                // Falls back to defaultPortNumber, so a new end point reads 102.
                return this.port??this.defaultPortNumber; 
            }
            set {
                // The range check runs before the comparison, so 70000 throws
                // ArgumentOutOfRangeException and leaves the port unchanged.
                ArgumentGuard.ValidateInRange(value, "value", MinPort, MaxPort);
                // The comparison is against the nullable field. With no custom port, null != 102
                // is true, so setting 102 stores it, makes IsCustomPort true and fires
                // OnStateChanged even though Port still reads 102.
                if (this.port!=value)
                {
                    this.port = value;
                    OnStateChanged();
                } 
            }
        }
        
        /// <summary>
        /// Enables you to get and set the rack number of your controller.
        /// </summary>
        /// <value>The rack number of the controller.</value>
        /// <remarks>
        /// <para>The default rack number of a controller is 0, the same that <see cref="DefaultRack">DefaultRack</see> is.
        /// In this case, <see cref="IsCustomRack">IsCustomRack</see> is false and Rack returns the default value.</para>
        /// <para>If rack is outside the valid range between MinRack and MaxRack, an exception is thrown.</para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">value is less than MinRack or greater than MaxRack.</exception>
        public int Rack {
            get {
                // Falls back to defaultRackNumber, which DefaultRackNumber can change, so Rack can
                // read something other than 0 while IsCustomRack is false.
                return this.rack??this.defaultRackNumber;
            }
            set {
                ArgumentGuard.ValidateInRange(value, "value", MinRack, MaxRack);
                // This is the same nullable comparison as Port, so setting 0 on a default end
                // point marks the rack custom and fires OnStateChanged.
                if (this.rack!=value)
                {
                    this.rack = value;
                    OnStateChanged();
                } 
            }
        }
        
        /// <summary>
        /// Enables you to get and set the slot number of your controller.
        /// </summary>
        /// <value>The slot number of the controller.</value>
        /// <remarks>
        /// <para>The default slot number of a controller is 2, the same that <see cref="DefaultSlot">DefaultSlot</see> is.
        /// In this case, <see cref="IsCustomSlot">IsCustomSlot</see> is false and Slot returns the default value.</para>
        /// <para>If slot is outside the valid range between MinSlot and MaxSlot, an exception is thrown.</para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">value is less than MinSlot or greater than MaxSlot.</exception>
        public int Slot {
            get {
                // Falls back to defaultSlotNumber, which DefaultSlotNumber can change.
                return this.slot??this.defaultSlotNumber;
            }
            set {
                ArgumentGuard.ValidateInRange(value, "value", MinSlot, MaxSlot);
                // Setting 2 on a default end point stores it and marks the slot custom, as with
                // Port.
                if (this.slot!=value)
                {
                    this.slot = value;
                    OnStateChanged();
                } 
            }
        }
        
        /// <summary>
        /// Changes the fallback that Rack returns while no custom rack is set, so a change fires
        /// OnStateChanged even though the rack field itself is untouched.
        /// </summary>
        internal int DefaultRackNumber {
            get {
                return this.defaultRackNumber; 
            }
            set {
                if (this.defaultRackNumber != value)
                {
                    
                    this.defaultRackNumber = value;
                    OnStateChanged();
                } 
            }
        }
        
        /// <summary>
        /// Changes the fallback that Slot returns while no custom slot is set, and fires
        /// OnStateChanged on a change.
        /// </summary>
        internal int DefaultSlotNumber {
            get {
                return this.defaultSlotNumber; 
            }
            set {
                if (this.defaultSlotNumber != value)
                {
                    
                    this.defaultSlotNumber = value;
                    OnStateChanged();
                } 
            }
        }
        
        
        /// <summary>
        /// ToString uses this instead of Address, so a derived end point can override it to supply
        /// its own address text.
        /// </summary>
        internal virtual string EffectiveAddress {
            get {
                return this.Address.ToString(); 
            }
        }
        
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Only explicitly set values take part, so an end point with Port set to 102 hashes
            // differently from one using the default 102. A rack of 0 XORs in nothing, and an
            // equal rack and slot cancel out: rack 3 with slot 3 gives the address hash alone.
            int hashCode = this.address.GetHashCode();
            if (this.port.HasValue == true)
            {
                hashCode ^= this.port.Value;
            }
            if (this.rack.HasValue == true)
            {
                hashCode ^= this.rack.Value;
            }
            if (this.slot.HasValue == true)
            {
                hashCode ^= this.slot.Value;
            }
            return hashCode;
        }
        
        /// <summary>
        /// Returns a <see cref="System.String">String</see> that represents the current <b>IPDeviceEndPoint</b>.
        /// </summary>
        /// <returns>A String that represents the current IPDeviceEndPoint.</returns>
        public override string ToString()
        {
            // The format is address:port:rack.slot, so a default end point for address A gives
            // A:102:0.2.
            return string.Format("{0}:{1}:{2}.{3}", this.EffectiveAddress, this.Port, this.Rack, this.Slot);
        }
        
        private void Initialize(IPAddress address, int? rack, int? slot)
        {
            // Everything is validated before any field is written.
            ArgumentGuard.ValidateNotNull(address, "address", false);
            
            // Only values that are given are range-checked; a null leaves the field null and the
            // default in effect.
            if (rack.HasValue == true)
            {
                // The value is boxed as IComparable and checked against the bounds 0 and 65535, so
                // 70000 throws before anything is stored.
                ArgumentGuard.ValidateRange((IComparable) rack, "rack", (object) MinRack, (object) MaxRack);
            }
            if (slot.HasValue == true)
            {
                ArgumentGuard.ValidateRange((IComparable) slot, "slot", (object) MinSlot, (object) MaxSlot);
            }
            
            this.address = address;
            
            // The fields start null, so only a rack or slot actually given here becomes custom.
            this.rack = rack;
            this.slot = slot;
        }
        
        private void Initialize(string address, int? rack, int? slot)
        {
            // Empty text fails here, and any other text that is not an IP address makes
            // IPAddress.Parse throw FormatException.
            ArgumentGuard.ValidateNotEmpty(address, "address");
            
            // The parsed address goes through the IPAddress overload, which repeats the null check
            // and the rack and slot range checks.
            Initialize(IPAddress.Parse(address), rack, slot);
        }
        
    }


}
