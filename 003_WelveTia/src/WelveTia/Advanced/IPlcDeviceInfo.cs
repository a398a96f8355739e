namespace WelveTia.Advanced
{
    using System;

    /// <summary>
    /// Identification read from the device; each Has flag tells whether its matching value is
    /// present.
    /// </summary>
    public interface IPlcDeviceInfo
    {
        string Copyright { get; }

        IPlcDevice Device { get; }

        /// <summary>
        /// Check the matching Has flag before relying on a value.
        /// </summary>
        bool HasCopyright { get; }

        bool HasLocation { get; }

        bool HasMemoryCardSerial { get; }

        bool HasModuleName { get; }

        bool HasModuleSerial { get; }

        bool HasModuleType { get; }

        bool HasName { get; }

        bool HasPlantId { get; }

        bool HasTime { get; }

        string Location { get; }

        string MemoryCardSerial { get; }

        string ModuleName { get; }

        string ModuleSerial { get; }

        string ModuleType { get; }

        string Name { get; }

        string PlantId { get; }

        /// <summary>
        /// Null when the device reports no time.
        /// </summary>
        DateTime? Time { get; }
    }
}
