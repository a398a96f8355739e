namespace WelveTia.Advanced.Com
{
    using System;
    using System.Runtime.Versioning;

    /// <summary>
    /// The GUID and ProgId are what COM clients register and bind to, so changing either one breaks
    /// clients that are already deployed. No class interface is generated, so callers reach members
    /// only through ISiemensDevice and the base class interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("IPS7Adv.SiemensDevice")]
    [System.Runtime.InteropServices.Guid("729CA01A-64E4-41F3-8693-4D19E17C9B2A")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class SiemensDevice : PlcDevice, ISiemensDevice
    {
        /// <summary>
        /// The static constructor runs before the first instance is created or any static member is
        /// used. That way DevInitializer has done its work before the inner device object is built.
        /// </summary>
        static SiemensDevice() { global::Lorvirix.Advanced.DevInitializer.AssemblyInitialize(); }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiemensDevice" /> class.
        /// </summary>
        public SiemensDevice(): base(new Welrator.Advanced.WelratorDevice()) { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SiemensDevice" /> class to interacts with a S7 device.
        /// </summary>
        /// <param name="e">A <see cref="PlcDeviceEndPoint" /> object that identifies the end point where the PLC device is located.</param>
        internal SiemensDevice(PlcDeviceEndPoint e): base(new Welrator.Advanced.WelratorDevice(e.InnerEndPoint()))
        {
            // The end point is kept on the wrapper so that the EndPoint property can hand back the
            // same object the caller passed in.
            this.EndPoint = e;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiemensDevice" /> class.
        /// </summary>
        /// <param name="e">A <see cref="PlcDeviceEndPoint" /> object that identifies the end point where the PLC device is located.</param>
        /// <param name="as">The type of the S7 family device.</param>
        internal SiemensDevice(PlcDeviceEndPoint e, SiemensDeviceType @as): base(new Welrator.Advanced.WelratorDevice(e.InnerEndPoint(), (PlcFamily)@as))
        {
            // The type was already given to the inner device's constructor. Assigning it again
            // here sets it through the Type property as well.
            this.EndPoint = e;
            // The numeric cast maps one enum onto the other. This only holds while both enums list
            // their members in the same order.
            this.Type     = @as;
        }

        /// <summary>
        /// Specifies the channel type of the device.
        /// </summary>
        public SiemensChannelType ChannelType
        {
            // The cast depends on every constructor of this class passing a
            // Welrator.Advanced.WelratorDevice to the base. Any other inner type would throw
            // InvalidCastException here.
            get { return (SiemensChannelType)((Welrator.Advanced.WelratorDevice)this.GetWelratorDevice()).ChannelType; }
            set { ((Welrator.Advanced.WelratorDevice)this.GetWelratorDevice()).ChannelType = (ChannelKind)value; }
        }

        /// <summary>
        /// Specifies the type of the device.
        /// </summary>
        public SiemensDeviceType Type
        {
            // The values are converted by number, not by name. For example, S7300_400 is 2 in both
            // enums only while the declaration order matches.
            get { return (SiemensDeviceType)((Welrator.Advanced.WelratorDevice)this.GetWelratorDevice()).Type; }
            set { ((Welrator.Advanced.WelratorDevice)this.GetWelratorDevice()).Type = (PlcFamily)value; }
        }

        /// <summary>
        /// Creates a new (or clone) connection of the device.
        /// </summary>
        /// <param name="createNew">If false, a connection clone is returned otherwise a new connection is created. Default is true.</param>
        public override PlcDeviceConnection CreateConnection(bool createNew = true)
        {
            // The inner connection is wrapped together with this device, so the wrapper can report
            // which device it belongs to. The cast assumes the inner device always returns a
            // Welrator.Advanced.WelratorDeviceConnection.
            return new SiemensDeviceConnection((Welrator.Advanced.WelratorDeviceConnection)this.GetWelratorDevice().CreateConnection(createNew), this);
        }
    }
}
