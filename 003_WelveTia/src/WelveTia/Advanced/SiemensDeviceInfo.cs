/*
 * The identification an S7 device reports (SiemensDevice.GetInfo), as WelratorDeviceSession reads
 * it one field at a time. Each text setter stores blank input as null, so the matching Has flag
 * then reports false; the time setter stores DateTime.MinValue as null. 001's
 * PlcAccess.ConnectionSettings is the same class under that part's names.
 */
using System;

namespace WelveTia.Advanced
{
    internal sealed class SiemensDeviceInfo : IPlcDeviceInfo
    {
        public SiemensDeviceInfo(IPlcDevice device)
        {
            ArgumentGuard.ValidateNotNull(device, nameof(device), false);
            this.Device = device;
        }

        public string Copyright { get; private set; }

        public IPlcDevice Device { get; }

        public bool HasCopyright => this.Copyright != null;

        public bool HasLocation => this.Location != null;

        public bool HasMemoryCardSerial => this.MemoryCardSerial != null;

        public bool HasModuleName => this.ModuleName != null;

        public bool HasModuleSerial => this.ModuleSerial != null;

        public bool HasModuleType => this.ModuleType != null;

        public bool HasName => this.Name != null;

        public bool HasPlantId => this.PlantId != null;

        public bool HasTime => this.Time.HasValue;

        public string Location { get; private set; }

        public string MemoryCardSerial { get; private set; }

        public string ModuleName { get; private set; }

        public string ModuleSerial { get; private set; }

        public string ModuleType { get; private set; }

        public string Name { get; private set; }

        public string PlantId { get; private set; }

        public DateTime? Time { get; private set; }

        public void SetCopyright(string value) => this.Copyright = value.TrimOrNull();

        public void SetLocation(string value) => this.Location = value.TrimOrNull();

        public void SetMemoryCardSerial(string value) => this.MemoryCardSerial = value.TrimOrNull();

        public void SetModuleName(string value) => this.ModuleName = value.TrimOrNull();

        public void SetModuleSerial(string value) => this.ModuleSerial = value.TrimOrNull();

        public void SetModuleType(string value) => this.ModuleType = value.TrimOrNull();

        public void SetName(string value) => this.Name = value.TrimOrNull();

        public void SetPlantId(string value) => this.PlantId = value.TrimOrNull();

        public void SetTime(DateTime? value) => this.Time = value == DateTime.MinValue ? null : value;
    }
}
