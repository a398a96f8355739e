/*
 * Wraps the bytes of a COTP header and validates them once at construction, so later queries can
 * read fixed positions without further checks. The PDU type is taken from byte 1 and compared with
 * fixed codes for connection request, connection confirm, disconnect request and data. For data
 * PDUs byte 2 carries the end-of-transmission flag in its top bit, which IsLastDataUnit reads.
 */
using System;
using System.Diagnostics;
using Lorvirix.Link.IsoOnTcp;

namespace PlcAccess;

/// <summary>Represents information about the structure and format of a COTP frame header.</summary>
internal readonly partial struct IsoTpduHeader
{
	/// <summary>Specifies the array of bytes that comprise the body of the COTP frame.</summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlyMemory<byte> data;

	/// <summary>Initializes a new instance of the <see cref="IsoTpduHeader"/> structure.</summary>
	/// <param name="buffer">Specifies the array of bytes that comprise the body of the COTP frame.</param>
	/// <exception cref="Rfc1006Exception">
	/// <para>The <paramref name="buffer"/> does not contain at least one byte.</para>
	/// <para> -or-</para>
	/// <para>The length indicator is larger than the length of the <paramref name="buffer" />.</para>
	/// <para> -or-</para>
	/// <para>The length indicator is less than 2.</para>
	/// <para> -or-</para>
	/// <para>The length indicator is larger than 255.</para>
	/// <para> -or- </para>
	/// <para>The Data (DT) PDU does not indicate a length of 3.</para>
	/// <para> -or- </para>
	/// <para>The Connection Request (CR), Connection Confirm (CC) or Disconnect Request (DR) PDU does not indicate a length of at least 7.</para>
	/// </exception>
	public IsoTpduHeader(ReadOnlyMemory<byte> buffer)
	{
		// An empty buffer fails here, before any byte is read.
		if (buffer.Length < 1)
			throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445229489), null);
		// A struct constructor must assign every field before it can call instance methods, so the
		// buffer is stored before the checks below call them.
		data = buffer;
		// The conditions short-circuit in order: the type tests on byte 1 run only once the length
		// indicator is known to lie between 2 and the buffer length. A data header must report
		// exactly 3, so length 3 with type 0xF0 passes while length 4 fails. Connection and
		// disconnect headers need at least 7.
		if (GetLengthIndicator() > buffer.Length || GetLengthIndicator() < 2 || GetLengthIndicator() > 255 ||
			 IsData() && GetLengthIndicator() != 3 || (IsConnectionRequest() || IsConnectionConfirm() || IsDisconnectRequest()) && GetLengthIndicator() < 7)
			throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445229463), null);
	}

	/// <summary>
	/// Gets a value indicating whether the EoT (end of transmission) flag is set in the COTP frame.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the frame is a Data PDU with the EoT (end of transmission) flag set, otherwise <see langword="false"/>.
	/// </returns>
	public bool IsLastDataUnit()
		=>IsData() && (GetData().Span[2] & 0x80) == 0x80;

	/// <summary>
	/// Gets a value indicating whether the type is Connection Request in the COTP frame.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the type is Connection Request in the COTP frame, otherwise <see langword="false"/>.
	/// </returns>
	public bool IsConnectionRequest()
		=>GetData().Span[1] == 0xE0;

	/// <summary>
	/// Gets a value indicating whether the type is Connection Confirm in the COTP frame.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the type is Connection Confirm in the COTP frame, otherwise <see langword="false"/>.
	/// </returns>
	public bool IsConnectionConfirm()
		=>GetData().Span[1] == 0xD0;

	/// <summary>
	/// Gets a value indicating whether the type is Disconnect Request in the COTP frame.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the type is Disconnect Request in the COTP frame, otherwise <see langword="false"/>.
	/// </returns>
	public bool IsDisconnectRequest()
		=>GetData().Span[1] == 0x80;

	/// <summary>
	/// Gets a value indicating whether the type is Data in the COTP frame.
	/// </summary>
	/// <returns>
	/// <see langword="true"/> if the type is Data in the COTP frame, otherwise <see langword="false"/>.
	/// </returns>
	public bool IsData()
		=>GetData().Span[1] == 0xF0;

	/// <summary>Gets the bytes of the COTP frame, header included.</summary>
	public ReadOnlyMemory<byte> GetData()
		=> data;

	/// <summary>Gets the header length: the length indicator in byte 0 plus the byte that holds it.</summary>
	public int GetLengthIndicator()
		=> data.Span[0] + 1;

	/// <summary>Gets the user data that follows the header.</summary>
	public ReadOnlyMemory<byte> GetUserData()
		=> data.Slice(GetLengthIndicator());
}
