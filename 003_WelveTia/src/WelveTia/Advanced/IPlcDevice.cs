namespace WelveTia.Advanced
{
    using System.Resources;

    /// <summary>
    /// Controller description: endpoint, name and its value, type and object collections.
    /// </summary>
    public interface IPlcDevice
    {
        PlcDeviceEndPoint EndPoint { get; set; }

        string Name { get; set; }

        PlcObjectCollection Objects { get; }

        PlcTypeCollection Types { get; }

        PlcValueCollection Values { get; }

        PlcDeviceConnection CreateConnection();

        /// <summary>
        /// createNew selects whether a fresh connection is forced.
        /// </summary>
        PlcDeviceConnection CreateConnection( bool createNew );

        /// <summary>
        /// Looks up block information for the given operand.
        /// </summary>
        PlcBlockInfo GetBlock( PlcOperand operand );

        IPlcDeviceInfo GetInfo();
    }
}
