/*
 * Exposes a native device information record to VB6 as string properties, each paired with a Has
 * flag, and keeps a link back to the owning device. Every getter and Has flag reads the native
 * record on each call. Every setter casts the record to DeviceDescriptor and writes to it, so
 * changes land in the native record and nothing is cached here.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace WelveTia.Advanced.Com {
    [ComVisible(true)]      // NECESARIO PARA: Vb6.
    [ProgId("IPS7Adv.PlcDeviceInfo")]
    [Guid("EEA9B439-37EC-4716-AE14-CCB675DBE352")]  // NECESARIO PARA: Vb6. OBLIGATORIO: para compatibilidad COM.
    [ClassInterface(ClassInterfaceType.None)]  // NECESARIO PARA: Vb6. Indica que sólo implementamos los métodos de su interface.
    public class PlcDeviceInfo : IPlcDeviceInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPlcDevice device;
        /// <summary>
        /// Backing record for every property below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeDeviceInfo nativeInfo;

        /// <summary>
        /// Both arguments are guarded against null, so Device and every property can be used
        /// without null checks.
        /// </summary>
        internal PlcDeviceInfo(NativeDeviceInfo info, IPlcDevice plcDevice) {
            Guard.NotNull(info, ResourceStrings2.GetString(-1955382573), false);
            Guard.NotNull(plcDevice, ResourceStrings2.GetString(-1955382730), false);
            nativeInfo = info;
            device = plcDevice;
        }

        public string Copyright {
            get => nativeInfo.Identifier();
            // Writing needs the record to be a DeviceDescriptor, because an explicit cast that
            // fails throws InvalidCastException.
            set => ((DeviceDescriptor)nativeInfo).SetIdentifier(value);
        }

        public IPlcDevice Device =>
            device;

        public bool HasCopyright =>
            nativeInfo.HasIdentifier();

        public bool HasLocation =>
            nativeInfo.HasTitle();

        public bool HasMemoryCardSerial =>
            nativeInfo.HasDescription();

        public bool HasModuleName =>
            nativeInfo.HasVersion();

        public bool HasModuleSerial =>
            nativeInfo.HasVendor();

        public bool HasModuleType =>
            nativeInfo.HasCategory();

        public bool HasName =>
            nativeInfo.HasDisplayName();

        public bool HasPlantId =>
            nativeInfo.HasOwner();

        public bool HasTime =>
            nativeInfo.HasExpiry();

        public string Location {
            get => nativeInfo.Title();
            set => ((DeviceDescriptor)nativeInfo).SetTitle(value);
        }

        public string MemoryCardSerial {
            get => nativeInfo.Description();
            set => ((DeviceDescriptor)nativeInfo).SetDescription(value);
        }

        public string ModuleName {
            get => nativeInfo.Version();
            set => ((DeviceDescriptor)nativeInfo).SetVersion(value);
        }

        public string ModuleSerial {
            get => nativeInfo.Vendor();
            set => ((DeviceDescriptor)nativeInfo).SetVendor(value);
        }

        public string ModuleType {
            get => nativeInfo.Category();
            set => ((DeviceDescriptor)nativeInfo).SetCategory(value);
        }

        public string Name {
            get => nativeInfo.DisplayName();
            set => ((DeviceDescriptor)nativeInfo).SetDisplayName(value);
        }

        public string PlantId {
            get => nativeInfo.Owner();
            set => ((DeviceDescriptor)nativeInfo).SetOwner(value);
        }

        public DateTime Time {
            // A null native expiry comes back as DateTime.MinValue, because COM callers get a
            // plain DateTime. HasTime reports the native HasExpiry flag.
            get => nativeInfo.Expiry() ?? DateTime.MinValue;
            set => ((DeviceDescriptor)nativeInfo).SetExpiry(value);
        }

        /// <summary>
        /// Gives other wrappers in the assembly the native record for calls that need it.
        /// </summary>
        internal NativeDeviceInfo GetNativeInfo() => nativeInfo;

        /// <summary>
        /// Text output is the native record's own ToString.
        /// </summary>
        public override string ToString() =>
            nativeInfo.ToString();
    }
}
