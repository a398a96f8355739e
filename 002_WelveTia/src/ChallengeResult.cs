/*
 * Immutable value holding a parsed handshake: the protocol major and minor version plus optional
 * nonce and signature bytes. ConnectionHandler reads the nonce and signature after the first
 * PacketStream.ReceiveAsync to decide whether to accept a client. A null value means the peer sent
 * none, which fails whichever check is configured. The getters return the stored values unchanged.
 */
using System.Diagnostics;

internal readonly struct ChallengeResult
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int majorVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int minorVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly System.Nullable<System.ReadOnlyMemory<byte>> nonce;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]

    private readonly System.Nullable<System.ReadOnlyMemory<byte>> signature;


    public ChallengeResult(int majorVersion, int minorVersion, System.Nullable<System.ReadOnlyMemory<byte>> nonce, System.Nullable<System.ReadOnlyMemory<byte>> signature)
    {
        this.majorVersion = majorVersion;
        this.minorVersion = minorVersion;
        this.nonce = nonce;
        this.signature = signature;
    }

    public int GetMajorVersion()
    {
        return majorVersion;
    }

    public int GetMinorVersion()
    {
        return minorVersion;
    }

    public System.Nullable<System.ReadOnlyMemory<byte>> GetNonce()
    {
        return nonce;
    }

    public System.Nullable<System.ReadOnlyMemory<byte>> GetSignature()
    {
        return signature;
    }
}
