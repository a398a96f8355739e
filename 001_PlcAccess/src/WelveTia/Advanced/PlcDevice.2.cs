using System;
using System.Linq;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Base for devices that reuse a single connection and cache the blocks they have already read.
    /// </summary>
    internal abstract class PlcDevice : IPlcDevice
    {
        #region Fields

        private BlockCollection blocks;
        private PlcDeviceConnection connection;
        private IConnectionEndPoint endPoint;
        private string name;
        private ObjectCollection2 objects;
        private readonly object syncRoot;
        private TypeCollection types;
        private ValueCollection values;

        #endregion

        #region Constructors

        protected PlcDevice()
            : base()
        {
            syncRoot = new object();
            blocks = new BlockCollection();
            objects = new ObjectCollection2();
            types = new TypeCollection();
            values = new ValueCollection();
            ErrorLogger.LogCreation<PlcDevice>();
        }

        protected PlcDevice( IConnectionEndPoint endPoint )
            : this()
        {
            ArgumentGuard.ArgumentNotNull( (object)endPoint, nameof( endPoint ), false );
            this.endPoint = endPoint;
            this.endPoint.Changed += HandleEndPointChanged;
            ErrorLogger.LogCreation<PlcDevice>( endPoint );
        }

        #endregion

        #region Properties

        public IConnectionEndPoint EndPoint
        {
            get => endPoint;
            set
            {
                ArgumentGuard.ArgumentNotNull( (object)value, nameof( value ), false );
                if ( object.ReferenceEquals( endPoint, value ) == false )
                {
                    if ( endPoint != null )
                        endPoint.Changed -= HandleEndPointChanged;
                    endPoint = value;
                    if ( endPoint != null )
                        endPoint.Changed += HandleEndPointChanged;
                    // Runs even when the new end point raises no event, so a connection bound to
                    // the old end point is dropped.
                    HandleEndPointChanged();
                }
            }
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public ObjectCollection2 Objects => objects;

        public TypeCollection Types => types;

        public ValueCollection Values => values;

        /// <summary>
        /// Gets the collection of <see cref="PlcBlock"/> objects cached by the device.
        /// </summary>
        public BlockCollection Blocks => blocks;

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new connection to the device using the default end point.
        /// </summary>
        /// <returns>An object that represents the established connection to the device.</returns>
        public PlcDeviceConnection CreateConnection()
        {
            ErrorLogger.LogCall<PlcDevice>( StringResolver.GetString( 1496446990 ) );
            return CreateConnection( true );
        }

        /// <summary>
        /// Creates a new connection to the device using the default end point or gets the current in-use connection
        /// </summary>
        /// <param name="createNew">
        /// <para>true to create a new connection; false to get the current in-use connection.</para>
        /// <para>Defaults to true.</para>
        /// </param>
        /// <returns>An object that represents the established connection to the device.</returns>
        public PlcDeviceConnection CreateConnection( bool createNew )
        {
            ErrorLogger.LogCall<PlcDevice>( StringResolver.GetString( 1496446990 ) );
            // A new connection is made when one is requested explicitly or when the cached one is
            // missing, disposed or broken; otherwise the cached one is returned and shared.
            lock ( syncRoot )
            {
                createNew = createNew || connection == null || connection.IsDisposed == true || connection.State == ConnectionState.Broken;
                if ( createNew == true )
                    connection = CreateConnectionCore();
                return connection;
            }
        }

        protected abstract PlcDeviceConnection CreateConnectionCore();

        public PlcBlock GetBlock( BlockReference operand )
        {
            ArgumentGuard.ArgumentNotNull( (object)operand, nameof( operand ), false );
            PlcBlock block = null;
            // The lock makes the check, the core fetch and the add one step, so concurrent callers
            // for the same operand get a single cached block.
            lock ( syncRoot )
            {
                if ( blocks.Contains( operand ) == true )
                {
                    block = blocks[operand];
                    // A cached block has its last read action reset so the next access does not
                    // rely on its earlier read.
                    block.ResetLastReadAction();
                }
                else
                {
                    block = GetBlockCore( operand );
                    blocks.Add( block );
                }
            }
            return block;
        }

        protected abstract PlcBlock GetBlockCore( BlockReference operand );

        public PlcBlock[] GetBlocks()
        {
            lock ( syncRoot )
            {
                // A copy is returned under the lock so callers can iterate it while the collection
                // changes.
                return blocks.ToArray();
            }
        }

        /// <summary>
        /// Retrieves information, such as type, serial numbers, and so on, for the connected PLC CPU.
        /// </summary>
        /// <returns>An object that represents the information of the connected PLC CPU.</returns>
        public abstract IDeviceInfo GetInfo();

        public override string ToString()
        {
            string name = this.name;
            string deviceType = GetType().Name;
            if ( endPoint == null )
            {
                if ( string.IsNullOrEmpty( name ) == true )
                    return deviceType;
                return string.Format( "{0} {{{1}}}", name, deviceType );
            }
            if ( string.IsNullOrEmpty( name ) == true )
                return string.Format( "{0}@{1}", deviceType, endPoint );
            return string.Format( "{0} {{{1}@{2}}}", name, deviceType, endPoint );
        }

        private void HandleEndPointChanged()
        {
            lock ( syncRoot )
            {
                // An open connection is dropped because it still points at the old end point; the
                // next CreateConnection(false) then builds a new one. Closed or invalid
                // connections are kept.
                if ( connection != null && connection.State != ConnectionState.Closed && connection.State != ConnectionState.Invalid )
                    connection = null;
            }
        }

        private void HandleEndPointChanged( object sender, EventArgs e )
        {
            HandleEndPointChanged();
        }

        #endregion
    }
}
