/*
 * Declares internal callback shapes. The asynchronous handlers return ValueTask, take a
 * CancellationToken, and cover errors, received data, plain events, connected clients and
 * sessions. The synchronous handler covers licence exception creation; the data change, value
 * change and error event handlers stand in ChangeHandlers.cs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;

/// <summary>
/// The contravariant TSender lets a handler written for MessageSender be used wherever a handler
/// for a more derived sender type is expected.
/// </summary>
internal delegate ValueTask AsyncErrorHandler<in TSender>(TSender sender, Exception exception, CancellationToken cancellationToken) where TSender : MessageSender;

internal delegate ValueTask AsyncMessageHandler(ClientConnectedEventArgs e, CancellationToken cancellationToken);

internal delegate ValueTask AsyncDataHandler<in TSender>(TSender sender, ReadOnlyMemory<byte> data, CancellationToken cancellationToken) where TSender : MessageSender;

internal delegate ValueTask AsyncEventHandler<in TSender>(TSender sender, CancellationToken cancellationToken) where TSender : MessageSender;

internal delegate ValueTask AsyncSessionHandler(ConnectionEventArgs e, CancellationToken cancellationToken);

[Preserve]
internal delegate Exception ExceptionFactory(LicenseManager manager, CheckResult result);

