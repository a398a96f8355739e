using System;

#pragma warning disable 1591

interface IChangeNotifier : IDisposable
{
    /// <summary>
    /// Registers a handler notified on change; disposal ends notification.
    /// </summary>
    void AddChangeHandler( EventHandler handler );
    void RemoveChangeHandler( EventHandler handler );
}
