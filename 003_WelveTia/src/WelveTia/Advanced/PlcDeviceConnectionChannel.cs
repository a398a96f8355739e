using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Transport of one connection to its device; a connection creates its channel when it opens
    /// and disposes it when it closes.
    /// </summary>
    public abstract class PlcDeviceConnectionChannel : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isDisposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object syncRoot = new object();

        protected PlcDeviceConnectionChannel(PlcDeviceConnection connection)
        {
            ArgumentGuard.ValidateNotNull(connection, nameof(connection), false);
        }

        public abstract bool IsConnected { get; }

        protected object SyncRoot
        {
            get { return this.syncRoot; }
        }

        public PlcStatus Close()
        {
            this.DenyIfIsDisposed();
            return this.CloseCore();
        }

        public PlcStatus Connect()
        {
            this.DenyIfIsDisposed();
            return this.ConnectCore();
        }

        public PlcStatus Open()
        {
            this.DenyIfIsDisposed();
            return this.OpenCore();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Whether the channel was made for a connection with the same device configuration.
        /// </summary>
        public bool HasConfigurationOf(PlcDeviceConnection connection)
        {
            ArgumentGuard.ValidateNotNull(connection, nameof(connection), false);
            return this.HasConfigurationOfCore(connection);
        }

        protected abstract PlcStatus CloseCore();

        protected abstract PlcStatus ConnectCore();

        protected abstract PlcStatus OpenCore();

        protected void DenyIfIsDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            this.isDisposed = true;
        }

        protected virtual bool HasConfigurationOfCore(PlcDeviceConnection connection)
        {
            return true;
        }
    }
}
