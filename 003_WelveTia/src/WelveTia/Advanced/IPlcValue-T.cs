namespace WelveTia.Advanced
{
    using System.ComponentModel;

    /// <summary>
    /// Typed value; its members hide the untyped ones on IPlcValue.
    /// </summary>
    public interface IPlcValue<T> : IPlcValue, IPlcSymbol, IPlcEntity, IPlcStatusProvider, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize
    {
        /// <summary>
        /// Typed Changed alongside the untyped event from IPlcValue.
        /// </summary>
        event ValueChangedEventHandler<T> Changed;

        T Value { get; set; }

        T GetValue( IPlcDevice device );

        T GetValue( PlcDeviceConnection connection );

        void SetValue( IPlcDevice device, T value );

        void SetValue( PlcDeviceConnection connection, T value );
    }
}
