/*
 * Wraps any object and reaches its properties, methods and events by name through reflection.
 * Every reflective entry point runs the license check first, and the constructor runs it too.
 * Property names may be dotted paths, which are walked one segment at a time starting from the
 * wrapped instance. Exceptions thrown inside the target member are taken out of their
 * TargetInvocationException and rethrown. Arguments that are themselves MatLabObject wrappers are
 * replaced by their wrapped objects before a method is looked up.
 */
using System;
using System.Reflection;

namespace WelveTia.Advanced.MatLab
{
    internal sealed class MatLabObject
    {
        #region Fields

        /// <summary>
        /// The object that every reflective call is made on; it is fixed for the life of the
        /// wrapper.
        /// </summary>
        private readonly object instance;

        #endregion

        #region Constructors

        public MatLabObject( object instance )
        {
            ArgumentGuard.ValidateNotNull( instance, nameof( instance ), false );
            this.instance = instance;
            // The license check runs at construction as well as before each reflective call below.
            DenyIfLicenseIsExpired();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Routes through GetValue and SetValue, so dotted paths also work here, for example
        /// wrapper["Axis.Speed"].
        /// </summary>
        public object this[string propertyName]
        {
            get => GetValue<object>( propertyName );
            set => SetValue( propertyName, value );
        }

        public object Instance => instance;

        public Type Type => instance.GetType();

        #endregion

        #region Methods

        public void AddEventHandler( string eventName, EventHandler handler )
        {
            ArgumentGuard.ValidateNotNull( eventName, nameof( eventName ) );
            DenyIfLicenseIsExpired();
            // The event is found by name on the runtime type of the wrapped object; if none is
            // found, MissingMemberException is thrown with that type's name.
            EventInfo eventInfo = instance.GetType().GetEvent( eventName );
            if ( eventInfo == null )
                throw new MissingMemberException( instance.GetType().Name, eventName );
            MethodInfo addMethod = eventInfo.GetAddMethod();
            if ( addMethod == null )
                throw new MissingMemberException( instance.GetType().Name, eventName + "Add" );
            try
            {
                addMethod.Invoke( instance, new object[] { handler } );
            }
            catch ( TargetInvocationException ex )
            {
                // Rethrowing the inner exception lets callers see what the accessor itself threw,
                // not the reflection wrapper.
                throw ex.InnerException;
            }
        }

        public object GetValue( string propertyName )
        {
            return GetValue<object>( propertyName );
        }

        public T GetValue<T>( string propertyName )
        {
            ArgumentGuard.ValidateNotNull( propertyName, nameof( propertyName ) );
            DenyIfLicenseIsExpired();
            // "Data.Length" becomes ["Data","Length"]. Empty segments are dropped, so "A..B" acts
            // like "A.B". An empty path gives no segments, and the wrapped instance itself is
            // returned, cast to T.
            string[] propertyNames = propertyName.Split( new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries );
            object obj = instance;
            for ( int i = 0; i < propertyNames.Length; i++ )
            {
                propertyName = propertyNames[i];
                // Each lookup uses the runtime type of the current value. If an intermediate value
                // is null, GetType throws NullReferenceException.
                PropertyInfo propertyInfo = obj.GetType().GetProperty( propertyName );
                if ( propertyInfo == null )
                    throw new MissingMemberException( obj.GetType().Name, propertyName );
                try
                {
                    obj = propertyInfo.GetValue( obj, null );
                }
                catch ( TargetInvocationException ex )
                {
                    throw ex.InnerException;
                }
            }
            // This is a cast, not a conversion: an int property read as GetValue<long> throws
            // InvalidCastException.
            return ( T )obj;
        }

        public T Invoke<T>( string methodName )
        {
            return Invoke<T>( methodName, Array.Empty<object>() );
        }

        public T Invoke<T>( string methodName, params object[] parameters )
        {
            ArgumentGuard.ValidateNotNull( methodName, nameof( methodName ) );
            DenyIfLicenseIsExpired();
            // Unwrapping first means that both the type list and the actual call see the real
            // objects.
            parameters = GetParameters( parameters );
            // The method is chosen by the runtime types of the arguments, so each argument must be
            // non-null for GetType to succeed.
            Type[] types = Array.ConvertAll( parameters, ( o ) => o.GetType() );
            MethodInfo methodInfo = instance.GetType().GetMethod( methodName, types );
            if ( methodInfo == null )
                throw new MissingMethodException( instance.GetType().Name, methodName );
            try
            {
                return ( T )methodInfo.Invoke( instance, parameters );
            }
            catch ( TargetInvocationException ex )
            {
                throw ex.InnerException;
            }
        }

        public object Invoke( string methodName )
        {
            return Invoke<object>( methodName );
        }

        public object Invoke( string methodName, params object[] parameters )
        {
            return Invoke<object>( methodName, parameters );
        }

        public void RemoveEventHandler( string eventName, EventHandler handler )
        {
            ArgumentGuard.ValidateNotNull( eventName, nameof( eventName ) );
            DenyIfLicenseIsExpired();
            EventInfo eventInfo = instance.GetType().GetEvent( eventName );
            if ( eventInfo == null )
                throw new MissingMemberException( instance.GetType().Name, eventName );
            MethodInfo removeMethod = eventInfo.GetRemoveMethod();
            if ( removeMethod == null )
                throw new MissingMemberException( instance.GetType().Name, eventName + "Remove" );
            try
            {
                removeMethod.Invoke( instance, new object[] { handler } );
            }
            catch ( TargetInvocationException ex )
            {
                throw ex.InnerException;
            }
        }

        public void SetValue( string propertyName, object value )
        {
            SetValue<object>( propertyName, value );
        }

        public void SetValue<T>( string propertyName, T value )
        {
            ArgumentGuard.ValidateNotNull( propertyName, nameof( propertyName ) );
            DenyIfLicenseIsExpired();
            string[] propertyNames = propertyName.Split( new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries );
            object obj = instance;
            PropertyInfo propertyInfo = null;
            // For "Axis.Speed" the loop reads Axis from the instance, and Speed is then set on
            // that result. A single segment skips the loop and sets the property on the instance.
            // An empty path leaves no segments, so the index below throws
            // IndexOutOfRangeException.
            for ( int i = 0; i < propertyNames.Length - 1; i++ )
            {
                propertyName = propertyNames[i];
                propertyInfo = obj.GetType().GetProperty( propertyName );
                if ( propertyInfo == null )
                    throw new MissingMemberException( instance.GetType().Name, propertyName );
                obj = propertyInfo.GetValue( obj, null );
            }
            propertyName = propertyNames[propertyNames.Length - 1];
            propertyInfo = obj.GetType().GetProperty( propertyName );
            if ( propertyInfo == null )
                throw new MissingMemberException( obj.GetType().Name, propertyName );
            try
            {
                // Arrays are assigned as they are, because Convert.ChangeType needs an
                // IConvertible value and arrays are not.
                if ( value != null && value.GetType().IsArray )
                    propertyInfo.SetValue( obj, value, null );
                else
                {
                    // Nullable targets are unwrapped, so a double 3.0 written to an int? property
                    // becomes 3. For enums, the value is first converted to the underlying type:
                    // 2.0 becomes int 2, and then the enum member whose value is 2.
                    Type targetType = Nullable.GetUnderlyingType( propertyInfo.PropertyType ) ?? propertyInfo.PropertyType;
                    propertyInfo.SetValue( obj, targetType.IsEnum
                        ? Enum.ToObject( targetType, Convert.ChangeType( value, Enum.GetUnderlyingType( targetType ) ) )
                        : Convert.ChangeType( value, targetType ), null );
                }
            }
            catch ( TargetInvocationException ex )
            {
                throw ex.InnerException;
            }
        }

        public override string ToString()
        {
            // The wrapped object's own ToString is called through Invoke, so this also passes the
            // license check.
            return Invoke<string>( "ToString" );
        }

        private static object[] GetParameters( object[] parameters )
        {
            return Array.ConvertAll( parameters, ( o ) =>
            {
                if ( o is MatLabObject matLab )
                    return matLab.Instance;
                return o;
            } );
        }

        private void DenyIfLicenseIsExpired()
        {
            Licenser.DenyIfLicenseIsExpired( this );
        }

        #endregion
    }
}
