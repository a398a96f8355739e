/*
 * Wraps a native connection state change record in a COM-visible event args object, so VB6 clients
 * can read the old and new states as PlcDeviceConnectionState values.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace WelveTia.Advanced.Com {
    [ComVisible(true)]      // NECESARIO PARA: Vb6.
    [ProgId("IPS7Adv.PlcDeviceConnectionStateChangedEventArgs")]
    [Guid("1CA99539-A91E-4A9D-ACD9-D29F9D33EF7E")]  // NECESARIO PARA: Vb6. OBLIGATORIO: para compatibilidad COM.
    [ClassInterface(ClassInterfaceType.None)]  // NECESARIO PARA: Vb6. Indica que sólo implementamos los métodos de su interface.
    public class PlcDeviceConnectionStateChangedEventArgs : ComEventArgs, IPlcDeviceConnectionStateChangedEventArgs {
        /// <summary>
        /// Hidden from the debugger; holds the native record that both state properties read again
        /// on each access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ConnectionStateChangedArgs nativeArgs;

        internal PlcDeviceConnectionStateChangedEventArgs(ConnectionStateChangedArgs args) {
            // A null record is rejected here, so the property getters can use nativeArgs without
            // checks.
            Guard.NotNull(args, ResourceStrings2.GetString(-1955382573), false);
            nativeArgs = args;
        }

        /// <summary>
        /// The cast keeps the numeric value of the native state, so it only lines up with
        /// PlcDeviceConnectionState while both use the same numbers.
        /// </summary>
        public PlcDeviceConnectionState NewState =>
            (PlcDeviceConnectionState)nativeArgs.GetNewState();

        public PlcDeviceConnectionState OldState =>
            (PlcDeviceConnectionState)nativeArgs.GetOldState();

        /// <summary>
        /// Lets other wrappers in the assembly reach the native record.
        /// </summary>
        internal ConnectionStateChangedArgs GetNativeArgs() => nativeArgs;
    }
}
