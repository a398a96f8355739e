/*
 * Supplies a simulated local device: its connections are MemoryBackedPlcConnection objects and
 * every operand resolves to an EmptyTag, so no real controller is contacted. GetInfo builds the
 * device description once and caches it in the info field, so the GUID fields and the timestamp
 * keep their first values on every later call. ToString shows the type name and end point only
 * when an end point is set.
 */
using System;
using System.Reflection;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class LocalPlcDevice : PlcDevice
    {
        private ConnectionSettings info;

        public LocalPlcDevice()
        {
        }

        public LocalPlcDevice(PacketBase endPoint)
            : base(endPoint)
        {
        }

        public override DeviceInfo GetInfo()
        {
            if (info != null)
                return info;

            info = new ConnectionSettings(this);
            Assembly assembly = Assembly.GetExecutingAssembly();
            Assembly fallbackAssembly = Assembly.GetEntryAssembly();
            AssemblyCopyrightAttribute copyright = AttributeExtensions.GetAttribute<AssemblyCopyrightAttribute>(assembly);
            if (copyright == null && fallbackAssembly != null)
                copyright = AttributeExtensions.GetAttribute<AssemblyCopyrightAttribute>(fallbackAssembly);
            if (copyright != null)
                info.SetHost(copyright.Copyright);

            info.SetLabel(assembly.GetName().ToString());
            info.SetUser(string.Empty);
            // Password, path and schema each get a fresh GUID rendered with the same resource
            // format string, so the three values differ from each other.
            info.SetPassword(Guid.NewGuid().ToString(StringResources.GetString(-1445219415)));
            info.SetPath(Guid.NewGuid().ToString(StringResources.GetString(-1445219415)));
            info.SetTimestamp(new DateTime?(DateTime.Now));
            info.SetDatabase(assembly.ManifestModule.Name);
            info.SetSchema(Guid.NewGuid().ToString(StringResources.GetString(-1445219415)));
            info.SetAlias(StringResources.GetString(-1445226511));
            return info;
        }

        public override string ToString()
        {
            if (EndPoint == null)
                return base.ToString();
            return string.Format(StringResources.GetString(-1445217041), GetType().Name, EndPoint);
        }

        protected override PlcDeviceConnection CreateConnectionCore()
        {
            return new MemoryBackedPlcConnection(this);
        }

        protected override OperandAccessor GetBlockCore(PlcOperand operand)
        {
            return new EmptyTag(this, operand);
        }
    }
}
