using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Represents the method that will handle the <see cref="IComTimerEvents.Elapsed"/> event raised by an <see cref="IComTimer"/>.
    /// </summary>
    /// <param name="sender">The source of the <see cref="IComTimerEvents.Elapsed"/> event.</param>
    /// <param name="e">An <see cref="ComEventArgs"/> that contains the event data.</param>
    [ComVisible(false)]
    public delegate void ComTimerElapsedEventHandler([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

    /// <summary>
    /// Provides a timer.
    /// </summary>
    [ComVisible(true)]
    [Guid("BB935D33-5E64-42E4-8139-6CD0CCEECF8B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IComTimer {

        /// <summary>
        /// Gets or sets the interval at which to raise the <see cref="IComTimerEvents.Elapsed"/> event.
        /// </summary>
        /// <value>The value, in milliseconds, representing the interval at which to raise the <see cref="IComTimerEvents.Elapsed"/> event.</value>
        int Interval { get; set; }

        /// <summary>
        /// Gets or sets whether the timer is enabled.
        /// </summary>
        /// <value>true to raise the <see cref="IComTimerEvents.Elapsed"/> event; otherwise, false.</value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the timer.
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// Represents the events provided by an <see cref="IComTimer"/>.
    /// </summary>
    [ComVisible(true)]
    [Guid("3C60BBE5-617C-4A24-9361-9FD67FAE3CFB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IComTimerEvents {

        /// <summary>
        /// Occurs when the specified time interval elapses.
        /// </summary>
        /// <param name="sender">The source of the <see cref="Elapsed"/> event.</param>
        /// <param name="e">An <see cref="ComEventArgs"/> that contains the event data.</param>
        [DispId(1)]
        void Elapsed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
    }
}
