/*
 * COM-visible wrapper for a double value, built around a native double item. Value works on the
 * item's local value. The Get and Set methods read or write the value through a connection or
 * device wrapper, unwrapping it to its native object first. VB6 events come from the
 * IPlcValueEvents source interface declared on the class.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    [ComVisible(true)]      // NECESARIO PARA: Vb6.
    [ProgId("IPS7Adv.PlcDouble")]
    [Guid("BB9882D8-B5B1-4AED-9005-0493D24779F6")]  // NECESARIO PARA: Vb6. OBLIGATORIO: para compatibilidad COM.
    [ClassInterface(ClassInterfaceType.None)]  // NECESARIO PARA: Vb6. Indica que sólo implementamos los métodos de su interface.
    [ComSourceInterfaces(typeof(IPlcValueEvents))]  // NECESARIO PARA: Vb6. Indica la interfaz de los eventos.
    public class PlcDouble : PlcValue, IPlcDouble {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDoubleItem nativeValue;

        /// <summary>
        /// The same item goes to the base PlcValue and is also kept here with its exact type, so
        /// the double members need no casts.
        /// </summary>
        internal PlcDouble(PlcDoubleItem item) : base(item) {
            nativeValue = item;
        }

        /// <summary>
        /// Turns the name into an Address by explicit cast and builds a new item that holds the
        /// given value.
        /// </summary>
        internal PlcDouble(string name, double value) :
            this(new PlcDoubleItem((Address)name, value)) {
        }

        public double Value {
            get => nativeValue.GetValue();
            set => nativeValue.SetValue(value);
        }

        /// <summary>
        /// These four unwrap the connection or device and pass it to the item's Read or Write. The
        /// device overloads also cast the unwrapped object to NativeDevice.
        /// </summary>
        public double GetValueUsingConnection(PlcDeviceConnection connection) =>
            nativeValue.Read(connection.GetNativeConnection());
        public double GetValueUsingDevice(PlcDevice device) =>
            nativeValue.Read((NativeDevice)device.GetNativeDevice());
        public void SetValueUsingConnection(PlcDeviceConnection connection, double value) =>
            nativeValue.Write(connection.GetNativeConnection(), value);
        public void SetValueUsingDevice(PlcDevice device, double value) =>
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);

        /// <summary>
        /// Overrides the base hook that turns a native value into its wrapper. The cast throws if
        /// the value is not a PlcDoubleItem.
        /// </summary>
        internal override PlcValue Wrap(NativeValueBase value) =>
            new PlcDouble((PlcDoubleItem)value);
    }
}
