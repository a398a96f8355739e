/*
 * Settings of a connection request: the two optional payloads sent with it (tags 193 and 194)
 * and the number the peer must echo.
 */
using System;

internal sealed class RequestOptions
{
    private ReadOnlyMemory<byte>? sendPayload;

    private ReadOnlyMemory<byte>? receivePayload;

    private int payloadLimit;

    public ReadOnlyMemory<byte>? GetSendPayload()
    {
        return sendPayload;
    }

    public void SetSendPayload(ReadOnlyMemory<byte>? value)
    {
        sendPayload = value;
    }

    public ReadOnlyMemory<byte>? GetReceivePayload()
    {
        return receivePayload;
    }

    public void SetReceivePayload(ReadOnlyMemory<byte>? value)
    {
        receivePayload = value;
    }

    public int GetPayloadLimit()
    {
        return payloadLimit;
    }

    public void SetPayloadLimit(int value)
    {
        payloadLimit = value;
    }
}
