/*
 * The peer's answer to a FrameStream connection request: its reference and the two optional
 * fields (tags 193 and 194) it sent back.
 */
using System;

internal sealed class PlcResponse
{
    private readonly int remoteReference;

    private readonly ReadOnlyMemory<byte>? firstField;

    private readonly ReadOnlyMemory<byte>? secondField;

    public PlcResponse(int remoteReference, ReadOnlyMemory<byte>? firstField, ReadOnlyMemory<byte>? secondField)
    {
        this.remoteReference = remoteReference;
        this.firstField = firstField;
        this.secondField = secondField;
    }
}
