/*
 * Options a MessageSender takes when it is built over a FramedStream: whether the stream stays
 * open when the sender is disposed, and the callback the sender runs before it starts sending.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ChannelOptions
{
    private bool leaveOpen;

    private Func<CancellationToken, ValueTask> initializer;

    public bool LeaveOpen()
    {
        return this.leaveOpen;
    }

    public Func<CancellationToken, ValueTask> Initializer()
    {
        return this.initializer;
    }
}
