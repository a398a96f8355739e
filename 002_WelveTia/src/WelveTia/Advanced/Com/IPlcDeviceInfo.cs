using System;
using System.Runtime.InteropServices;

using ComponentModelDescription = System.ComponentModel.DescriptionAttribute;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Defines the members of device information objects.
    /// </summary>
    [ComVisible(true), Guid("A4E22590-C46B-4186-8F89-0BB148A0D508"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComponentModelDescription("Provides the metadata of a programmable logic controller (PLC).")]
    public interface IPlcDeviceInfo
    {
        /// <summary>
        /// Gets the stored copyright information of the device.
        /// </summary>
        string Copyright { [ComponentModelDescription("Gets the stored copyright information of the device.")] get; }
        /// <summary>
        /// Gets the device to which the information belongs.
        /// </summary>
        IPlcDevice Device { [ComponentModelDescription("Gets the device to which the information belongs.")] get; }
        /// <summary>
        /// Gets a value indicating whether the Copyright property provides copyright information.
        /// </summary>
        bool HasCopyright { [ComponentModelDescription("Gets a value indicating whether the Copyright property provides copyright information.")] get; }
        /// <summary>
        /// Gets a value indicating whether the Location property provides location information.
        /// </summary>
        bool HasLocation { [ComponentModelDescription("Gets a value indicating whether the Location property provides location information.")] get; }
        /// <summary>
        /// Gets a value indicating whether the MemoryCardSerial property provides the serial number of an inserted memory card.
        /// </summary>
        bool HasMemoryCardSerial { [ComponentModelDescription("Gets a value indicating whether the MemoryCardSerial property provides the serial number of an inserted memory card.")] get; }
        /// <summary>
        /// Gets a value indicating whether the ModuleName property provides the name of the module used.
        /// </summary>
        bool HasModuleName { [ComponentModelDescription("Gets a value indicating whether the ModuleName property provides the name of the module used.")] get; }
        /// <summary>
        /// Gets a value indicating whether the ModuleSerial property provides the serial number of the module used.
        /// </summary>
        bool HasModuleSerial { [ComponentModelDescription("Gets a value indicating whether the ModuleSerial property provides the serial number of the module used.")] get; }
        /// <summary>
        /// Gets a value indicating whether the ModuleType property provides type information of the module used.
        /// </summary>
        bool HasModuleType { [ComponentModelDescription("Gets a value indicating whether the ModuleType property provides type information of the module used.")] get; }
        /// <summary>
        /// Gets a value indicating whether the Name property provides the stored name of the device.
        /// </summary>
        bool HasName { [ComponentModelDescription("Gets a value indicating whether the Name property provides the stored name of the device.")] get; }
        /// <summary>
        /// Gets a value indicating whether the PlantId property provides the stored plant identifier of the device.
        /// </summary>
        bool HasPlantId { [ComponentModelDescription("Gets a value indicating whether the PlantId property provides the stored plant identifier of the device.")] get; }
        /// <summary>
        /// Gets a value indicating whether the Time property provides the current date and time of the device.
        /// </summary>
        bool HasTime { [ComponentModelDescription("Gets a value indicating whether the Time property provides the current date and time of the device.")] get; }
        /// <summary>
        /// Gets the stored location information of the device.
        /// </summary>
        string Location { [ComponentModelDescription("Gets the stored location information of the device.")] get; }
        /// <summary>
        /// Gets the serial number of an inserted memory card.
        /// </summary>
        string MemoryCardSerial { [ComponentModelDescription("Gets the serial number of an inserted memory card.")] get; }
        /// <summary>
        /// Gets the name of the module used.
        /// </summary>
        string ModuleName { [ComponentModelDescription("Gets the name of the module used.")] get; }
        /// <summary>
        /// Gets the serial number of the module used.
        /// </summary>
        string ModuleSerial { [ComponentModelDescription("Gets the serial number of the module used.")] get; }
        /// <summary>
        /// Gets the type information of the module used.
        /// </summary>
        string ModuleType { [ComponentModelDescription("Gets the type information of the module used.")] get; }
        /// <summary>
        /// Gets the stored name of the device.
        /// </summary>
        string Name { [ComponentModelDescription("Gets the stored name of the device.")] get; }
        /// <summary>
        /// Gets the stored plant identifier of the device.
        /// </summary>
        string PlantId { [ComponentModelDescription("Gets the stored plant identifier of the device.")] get; }
        /// <summary>
        /// Gets the current date and time on the device, expressed as the local time.
        /// </summary>
        DateTime Time { [ComponentModelDescription("Gets the current date and time on the device, expressed as the local time.")] get; }
    }
}
