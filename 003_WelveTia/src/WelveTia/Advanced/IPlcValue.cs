namespace WelveTia.Advanced
{
    using System.ComponentModel;

    /// <summary>
    /// Value bound to a PLC address, readable and writable through a device or connection.
    /// </summary>
    public interface IPlcValue : IPlcSymbol, IPlcEntity, IPlcStatusProvider, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize
    {
        event ValueChangedEventHandler Changed;

        object Tag { get; set; }

        /// <summary>
        /// Local cached value; GetValue and SetValue move it between the cache and the PLC.
        /// </summary>
        object Value { get; set; }

        object GetValue( IPlcDevice device );

        object GetValue( PlcDeviceConnection connection );

        /// <summary>
        /// IsValidType checks the type only; IsValidValue also checks the value.
        /// </summary>
        bool IsValidType( object value );

        bool IsValidValue( object value );

        /// <summary>
        /// Writes the current Value; the overload with value writes that value.
        /// </summary>
        void SetValue( IPlcDevice device );

        void SetValue( IPlcDevice device, object value );

        void SetValue( PlcDeviceConnection connection );

        void SetValue( PlcDeviceConnection connection, object value );

        /// <summary>
        /// Checks the value and rejects an invalid one.
        /// </summary>
        void ValidateValue( object value );
    }
}
