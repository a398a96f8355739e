using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// IPlcDeviceInfo is a read-only snapshot of device details. Each optional field is paired with
    /// a Has flag.
    /// </summary>
    [ComVisible(true)]
    [Guid("A4E22590-C46B-4186-8F89-0BB148A0D508")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcDeviceInfo {

		/// <summary>
		/// Gets the copyright.
		/// </summary>
		string Copyright {
			get;
		}

		/// <summary>
		/// Gets the associated PLC device.
		/// </summary>
		IPlcDevice Device {
			// Device refers back to the device this information was read from.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has copyright.
		/// </summary>
		/// <value><c>true</c> if this instance has copyright; otherwise, <c>false</c>.</value>
		bool HasCopyright {
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has location.
		/// </summary>
		/// <value><c>true</c> if this instance has location; otherwise, <c>false</c>.</value>
		bool HasLocation {
			// HasLocation tells whether Location is present.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has memory card serial number.
		/// </summary>
		/// <value><c>true</c> if this instance has memory card serial number; otherwise, <c>false</c>.</value>
		bool HasMemoryCardSerial {
			// HasMemoryCardSerial tells whether MemoryCardSerial is present.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has module name.
		/// </summary>
		/// <value><c>true</c> if this instance has module name; otherwise, <c>false</c>.</value>
		bool HasModuleName {
			// HasModuleName tells whether ModuleName is present.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has module serial number.
		/// </summary>
		/// <value><c>true</c> if this instance has module serial number; otherwise, <c>false</c>.</value>
		bool HasModuleSerial {
			// HasModuleSerial tells whether ModuleSerial is present.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has module type.
		/// </summary>
		/// <value><c>true</c> if this instance has module type; otherwise, <c>false</c>.</value>
		bool HasModuleType {
			// HasModuleType tells whether ModuleType is present.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has module name.
		/// </summary>
		/// <value><c>true</c> if this instance has module name; otherwise, <c>false</c>.</value>
		bool HasName {
			// HasName tells whether Name is present. It is a separate flag from HasModuleName,
			// even though the existing comments describe both in the same way.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has plant identifier number.
		/// </summary>
		/// <value><c>true</c> if this instance has plant identifier number; otherwise, <c>false</c>.</value>
		bool HasPlantId {
			// HasPlantId tells whether PlantId is present.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has module time.
		/// </summary>
		/// <value><c>true</c> if this instance has module time; otherwise, <c>false</c>.</value>
		bool HasTime {
			// Time is a DateTime value, so it cannot signal absence by being null. HasTime tells
			// whether Time holds a real value.
			get;
		}

		/// <summary>
		/// Gets the location.
		/// </summary>
		string Location {
			// Location is meaningful only when HasLocation is true.
			get;
		}

		/// <summary>
		/// Gets the memory card serial number.
		/// </summary>
		string MemoryCardSerial {
			// MemoryCardSerial is meaningful only when HasMemoryCardSerial is true.
			get;
		}

		/// <summary>
		/// Gets the module name.
		/// </summary>
		string ModuleName {
			// ModuleName is meaningful only when HasModuleName is true.
			get;
		}

		/// <summary>
		/// Gets the module serial number.
		/// </summary>
		string ModuleSerial {
			// ModuleSerial is meaningful only when HasModuleSerial is true.
			get;
		}

		/// <summary>
		/// Gets the module type.
		/// </summary>
		string ModuleType {
			// ModuleType is meaningful only when HasModuleType is true.
			get;
		}

		/// <summary>
		/// Gets the module name.
		/// </summary>
		string Name {
			// Name is meaningful only when HasName is true.
			get;
		}

		/// <summary>
		/// Gets the plant identifier number.
		/// </summary>
		string PlantId {
			// PlantId is meaningful only when HasPlantId is true.
			get;
		}

		/// <summary>
		/// Gets the date and time.
		/// </summary>
		DateTime Time {
			// Time is meaningful only when HasTime is true.
			get;
		}

	}
}
