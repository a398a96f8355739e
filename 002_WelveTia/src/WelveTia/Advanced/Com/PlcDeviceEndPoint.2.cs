/*
 * Abstract COM-visible base class that wraps a native device end point. It exposes the end point's
 * address family to VB6 and hands hashing and text output to the wrapped object.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace WelveTia.Advanced.Com {
    [ComVisible(true)]      // NECESARIO PARA: Vb6.
    [Guid("615B8734-F5DF-4A34-AE74-4411DA6349F5")]  // NECESARIO PARA: Vb6. OBLIGATORIO: para compatibilidad COM.
    [ProgId("IPS7Adv.PlcDeviceEndPoint")]
    [ClassInterface(ClassInterfaceType.None)]  // NECESARIO PARA: Vb6. Indica que sólo implementamos los métodos de su interface.
    public abstract class PlcDeviceEndPoint : IPlcDeviceEndPoint {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeDeviceEndPoint nativeEndPoint;

        /// <summary>
        /// Subclasses pass their native end point here. The guard rejects null, so later members
        /// can use nativeEndPoint without checks.
        /// </summary>
        internal PlcDeviceEndPoint(NativeDeviceEndPoint endPoint) {
            Guard.NotNull(endPoint, ResourceStrings2.GetString(-1955382573), false);
            nativeEndPoint = endPoint;
        }

        /// <summary>
        /// The cast passes the native address family's numeric value unchanged to the COM-facing
        /// AddressFamily type.
        /// </summary>
        public AddressFamily AddressFamily =>
            (AddressFamily)nativeEndPoint.AddressFamily;

        internal NativeDeviceEndPoint GetNativeEndPoint() => nativeEndPoint;

        /// <summary>
        /// Hash and text come from the native end point. Equals is not overridden, so equality
        /// stays by reference to this wrapper.
        /// </summary>
        public override int GetHashCode() => nativeEndPoint.GetHashCode();
        public override string ToString() => nativeEndPoint.ToString();
    }
}
