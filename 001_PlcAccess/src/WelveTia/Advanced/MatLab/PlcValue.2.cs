/*
 * Holds the value of one PLC variable together with its TagDescriptor, which supplies the address,
 * the type code and the instance type. Assigning Value checks the runtime type, stores the value
 * and raises Changed with the old and new values. Between BeginInit and EndInit, assignments are
 * only held in newValue and are applied once at EndInit with a single event. GetValue and SetValue
 * read or write the PLC through a connection by choosing a typed call from the type code, and
 * cache the result without raising Changed. The device overloads use CreateConnection(false),
 * which reuses the device's current connection unless it is missing, disposed or broken.
 */
using System;
using System.ComponentModel;

namespace WelveTia.Advanced.MatLab
{
    internal sealed class PlcValue : IPlcVariable, IDataItem, ITypedItem, IStatusHolder, ISelfRelocatable<IPlcVariable>, IRelocatable, ISupportInitialize
    {
        #region Events

        public event ValueChangedHandler Changed;

        #endregion

        #region Fields

        private string description;
        /// <summary>
        /// Set only while initializing, after an assignment has been deferred into newValue;
        /// EndInit clears it.
        /// </summary>
        private bool hasPendingChanges;
        private bool isInitializing;
        /// <summary>
        /// Copied from the descriptor once. A relocated copy takes its name from its own relocated
        /// descriptor.
        /// </summary>
        private TagName name;
        private object newValue;
        private StatusTracker status;
        private object tag;
        private TagDescriptor type;
        private object value;

        #endregion

        #region Constructors

        public PlcValue( TagDescriptor type )
        {
            ArgumentGuard.ArgumentNotNull( type, nameof( type ), false );
            this.type = type;
            this.name = type.Name;
            this.status = new StatusTracker();
        }

        public PlcValue( TagDescriptor type, object value )
            : this( type )
        {
            // The initial value is stored directly, with no validation and no Changed event.
            this.value = value;
        }

        #endregion

        #region Properties

        public string AddressValue => type.GetAddress().ToString();

        public string Description
        {
            get => description;
            set => description = value;
        }

        public TagName Name => name;

        public StatusTracker Status => status;

        public object Tag
        {
            get => tag;
            set => tag = value;
        }

        public TagDescriptor Type => type;

        public object Value
        {
            get => GetInstanceValue();
            set
            {
                object oldValue = this.value;
                object newValue = this.newValue;
                // The value counts as changed if it differs from the stored value, or, while a
                // value is pending, from the pending one. Example: stored 5, set to 7 during init
                // (7 is pending), then set back to 5. The first test is false, but 5 differs from
                // the pending 7, so 5 becomes pending, and EndInit then finds no change and raises
                // no event.
                if ( object.Equals( oldValue, value ) == false || ( hasPendingChanges && object.Equals( newValue, value ) == false ) )
                {
                    if ( isInitializing )
                    {
                        this.newValue = value;
                        hasPendingChanges = true;
                        return;
                    }
                    ArgumentGuard.ArgumentNotNull( value, nameof( value ), false );
                    // ValidateValue throws ArgumentException for null or for a value whose runtime
                    // type does not match the descriptor.
                    ValidateValue( value );
                    SetInstanceValue( value );
                    // Changed fires only after the value has been stored, so handlers reading
                    // Value see the new value.
                    RaiseChanged( oldValue, value );
                }
            }
        }

        #endregion

        #region Methods

        void ISupportInitialize.BeginInit()
        {
            // The flag is a plain boolean, not a counter, so one EndInit ends deferral however
            // many BeginInit calls came before it.
            isInitializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            try
            {
                if ( hasPendingChanges == true )
                {
                    object oldValue = value;
                    // The pending value goes through the same checks as a direct assignment. If it
                    // equals the stored value, nothing is stored and no event is raised.
                    if ( object.Equals( oldValue, newValue ) == false )
                    {
                        ArgumentGuard.ArgumentNotNull( newValue, nameof( value ), false );
                        ValidateValue( newValue );
                        SetInstanceValue( newValue );
                        RaiseChanged( oldValue, newValue );
                    }
                }
            }
            finally
            {
                // These are cleared in finally, so a pending value that fails validation is
                // discarded and the object still leaves init mode.
                hasPendingChanges = false;
                isInitializing = false;
            }
        }

        public object GetValue( IPlcDevice device )
        {
            ArgumentGuard.ArgumentNotNull( (object)device, nameof( device ), false );
            // CreateConnection(false) returns the device's current connection and creates one only
            // when none is usable.
            return GetValue( device.CreateConnection( false ) );
        }

        public object GetValue( PlcDeviceConnection connection )
        {
            ArgumentGuard.ArgumentNotNull( (object)connection, nameof( connection ), false );
            // The read call is chosen by type code. A code not listed below leaves the cached
            // value untouched, and that cached value is returned.
            PlcValueType typeCode = type.GetTypeCode();
            Connection elementAddress = type.GetAddress();
            if ( typeCode == PlcValueType.Bool )
                value = connection.ReadBoolean( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Byte )
                value = connection.ReadByte( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Char )
                value = connection.ReadChar( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Int )
                value = connection.ReadInt16( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.DInt )
                value = connection.ReadInt32( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Word )
                value = connection.ReadUInt16( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.DWord )
                value = connection.ReadUInt32( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Real )
                value = connection.ReadReal( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Double )
                value = connection.ReadDouble( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.String )
                value = connection.ReadString( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Time )
                value = connection.ReadTime( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.TimeOfDay )
                value = connection.ReadTimeOfDay( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.S5Time )
                value = connection.ReadS5Time( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.Date )
                value = connection.ReadDate( ( Address )elementAddress );
            else if ( typeCode == PlcValueType.DateTime )
                value = connection.ReadDateTime( ( Address )elementAddress );
            // The value read is cached as the current value without validation and without raising
            // Changed.
            return value;
        }

        public bool IsValidType( object value )
        {
            // Null is accepted only when the descriptor is nullable.
            if ( value == null && Type.IsNullable() )
                return true;
            if ( value == null )
                return false;
            // No numeric conversion is considered: a boxed value passes only if its type is the
            // instance type or derives from it.
            return value.GetType() == type.GetInstanceType() || value.GetType().IsSubclassOf( Type.GetInstanceType() );
        }

        public bool IsValidValue( object value )
        {
            // Null is refused here even for nullable tags, so SetValue and the Value setter never
            // accept null.
            return value != null && IsValidType( value );
        }

        IRelocatable IRelocatable.Relocate( int operandNumber )
        {
            return Relocate( operandNumber );
        }

        IRelocatable IRelocatable.Relocate( int operandNumber, int byteNumber )
        {
            return Relocate( operandNumber, byteNumber );
        }

        IRelocatable IRelocatable.Relocate( int operandNumber, int byteNumber, int bitNumber )
        {
            return Relocate( operandNumber, byteNumber, bitNumber );
        }

        IRelocatable IRelocatable.Relocate( Connection address )
        {
            return Relocate( address );
        }

        public IPlcVariable Relocate( int operandNumber )
        {
            // Missing byte and bit numbers default to 0, so Relocate(5) equals Relocate(5, 0, 0).
            return Relocate( operandNumber, 0 );
        }

        public IPlcVariable Relocate( int operandNumber, int byteNumber )
        {
            return Relocate( operandNumber, byteNumber, 0 );
        }

        public IPlcVariable Relocate( int operandNumber, int byteNumber, int bitNumber )
        {
            // Returns a new instance and leaves this one unchanged. Only the relocated descriptor
            // and the cached value carry over; description, tag, status and Changed subscribers do
            // not.
            return new PlcValue( type.Relocate( operandNumber, byteNumber, bitNumber ), value );
        }

        public IPlcVariable Relocate( Connection address )
        {
            ArgumentGuard.ArgumentNotNull( (object)address, nameof( address ), false );
            // Relocating to a specific address requires the same area type as the current address.
            if ( type.GetAddress().GetAreaType() != address.GetAreaType() )
                throw new ArgumentException( "Expects address with same area." );
            return new PlcValue( type.Relocate( address ), value );
        }

        public void SetValue( IPlcDevice device )
        {
            SetValue( device, Value );
        }

        public void SetValue( IPlcDevice device, object value )
        {
            ArgumentGuard.ArgumentNotNull( (object)device, nameof( device ), false );
            SetValue( device.CreateConnection( false ), value );
        }

        public void SetValue( PlcDeviceConnection connection )
        {
            SetValue( connection, Value );
        }

        public void SetValue( PlcDeviceConnection connection, object value )
        {
            ArgumentGuard.ArgumentNotNull( (object)connection, nameof( connection ), false );
            // Validation happens before any write, so an invalid value sends nothing to the PLC.
            if ( IsValidValue( value ) == false )
                throw new ArgumentException( "Invalid value.", nameof( value ) );
            PlcValueType typeCode = type.GetTypeCode();
            Connection elementAddress = type.GetAddress();
            // Numeric and string values go through Convert. The three time codes unbox directly,
            // so their value must already be a TimeSpan.
            if ( typeCode == PlcValueType.Bool )
                connection.WriteBoolean( ( Address )elementAddress, Convert.ToBoolean( value ) );
            else if ( typeCode == PlcValueType.Byte )
                connection.WriteByte( ( Address )elementAddress, Convert.ToByte( value ) );
            else if ( typeCode == PlcValueType.Char )
                connection.WriteChar( ( Address )elementAddress, Convert.ToChar( value ) );
            else if ( typeCode == PlcValueType.Int )
                connection.WriteInt16( ( Address )elementAddress, Convert.ToInt16( value ) );
            else if ( typeCode == PlcValueType.DInt )
                connection.WriteInt32( ( Address )elementAddress, Convert.ToInt32( value ) );
            else if ( typeCode == PlcValueType.Word )
                connection.WriteUInt16( ( Address )elementAddress, Convert.ToUInt16( value ) );
            else if ( typeCode == PlcValueType.DWord )
                connection.WriteUInt32( ( Address )elementAddress, Convert.ToUInt32( value ) );
            else if ( typeCode == PlcValueType.Real )
                connection.WriteReal( ( Address )elementAddress, Convert.ToSingle( value ) );
            else if ( typeCode == PlcValueType.Double )
                connection.WriteDouble( ( Address )elementAddress, Convert.ToDouble( value ) );
            else if ( typeCode == PlcValueType.String )
                connection.WriteString( ( Address )elementAddress, Convert.ToString( value ) );
            else if ( typeCode == PlcValueType.Time )
                connection.WriteTime( ( Address )elementAddress, ( TimeSpan )value );
            else if ( typeCode == PlcValueType.TimeOfDay )
                connection.WriteTimeOfDay( ( Address )elementAddress, ( TimeSpan )value );
            else if ( typeCode == PlcValueType.S5Time )
                connection.WriteS5Time( ( Address )elementAddress, ( TimeSpan )value );
            else if ( typeCode == PlcValueType.Date )
                connection.WriteDate( ( Address )elementAddress, Convert.ToDateTime( value ) );
            else if ( typeCode == PlcValueType.DateTime )
                connection.WriteDateTime( ( Address )elementAddress, Convert.ToDateTime( value ) );
            // The cache is updated only after the write returns, and without raising Changed; if
            // the write throws, the old value stays.
            this.value = value;
        }

        public override string ToString()
        {
            // Shows "<Null>" when no value has been read, written or assigned.
            if ( value == null )
                return "<Null>";
            return value.ToString();
        }

        public void ValidateValue( object value )
        {
            if ( IsValidValue( value ) == false )
                throw new ArgumentException( "Invalid value.", "value" );
        }

        private object GetInstanceValue()
        {
            return value;
        }

        private void OnChanged( ValueChangedEventArgs2 e )
        {
            // With no subscribers, raising the event does nothing.
            Changed?.Invoke( this, e );
        }

        private void RaiseChanged( object oldValue, object newValue )
        {
            OnChanged( new ValueChangedEventArgs2( oldValue, newValue ) );
        }

        private void SetInstanceValue( object value )
        {
            this.value = value;
        }

        #endregion
    }
}
