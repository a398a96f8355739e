/*
 * The device session behind a WelratorSession: one TCP connection to the controller on which
 * FrameStream runs the ISO-on-TCP connection request, followed by the S7 communication set-up and
 * then one request and one reply per read or write. Every call names its memory by an area
 * character, an area number (the data block number, 0 elsewhere) and a byte offset, and returns
 * an ErrorCode2 value as an integer: Success on success, a negative code on failure. A failure
 * also leaves its code in lastError and any exception in lastException. Reads and writes larger
 * than one PDU are split into several requests.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

internal sealed class DeviceSession
{
	/// <summary>
	/// The last exception a call ran into; WelratorSession clears it before each call.
	/// </summary>
	public Exception lastException;

	/// <summary>
	/// The code of the last failed call.
	/// </summary>
	public int lastError;

	private TcpClient client;

	private FrameStream stream;

	private bool compactLayout;

	private int pduSize;

	private int pduReference;

	private int socketError;

	public void SetCompactLayout(bool value)
	{
		compactLayout = value;
	}

	/// <summary>
	/// Connects to address:port (102 when no port is given), runs the connection request with the
	/// local and remote TSAPs and negotiates the PDU size. Without end point bytes the local TSAP
	/// is 01 00 and the remote TSAP carries the connection type and rack * 32 + slot.
	/// </summary>
	public int ExecuteWithOptions(string address, uint rack, uint slot, uint reserved1, uint reserved2, uint connectionType, uint receiveTimeout, uint transmitTimeout, uint connectTimeout, byte[] localEndPoint, byte[] remoteEndPoint, ushort? port)
	{
		return Run(() =>
		{
			CloseTransport();
			TcpClient tcp = new TcpClient();
			try
			{
				IAsyncResult pending = tcp.BeginConnect(address, port ?? 102, null, null);
				if (connectTimeout > 0 && !pending.AsyncWaitHandle.WaitOne((int)connectTimeout))
				{
					throw new TimeoutException();
				}
				tcp.EndConnect(pending);
				tcp.NoDelay = true;
				tcp.ReceiveTimeout = (int)receiveTimeout;
				tcp.SendTimeout = (int)transmitTimeout;
				FrameStream frames = new FrameStream(tcp.GetStream(), 1024);
				RequestOptions options = new RequestOptions();
				options.SetSendPayload(localEndPoint ?? new byte[] { 0x01, 0x00 });
				options.SetReceivePayload(remoteEndPoint ?? new byte[] { (byte)(connectionType == 0 ? 1 : connectionType), (byte)(rack * 32 + slot) });
				options.SetPayloadLimit(1);
				StreamAdapter.Wait(frames.SendRequestAsync(options, CancellationToken.None));
				client = tcp;
				stream = frames;
			}
			catch
			{
				tcp.Close();
				throw;
			}

			// Communication set-up: one job each way and the PDU size asked for.
			byte[] parameter = new byte[8];
			parameter[0] = 0xF0;
			BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(2), 1);
			BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(4), 1);
			BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(6), (ushort)(compactLayout ? 240 : 480));
			Reply reply = Exchange(parameter, Array.Empty<byte>());
			if (reply.Parameter.Length < 8 || reply.Parameter[0] != 0xF0)
			{
				return (int)ErrorCode2.InvalidResponse;
			}
			pduSize = BinaryPrimitives.ReadUInt16BigEndian(reply.Parameter.AsSpan(6));
			return (int)ErrorCode2.Success;
		});
	}

	/// <summary>
	/// Break detection: the socket keeps its connection alive, so a dead peer is noticed.
	/// </summary>
	public int SetTimeoutsPublic(uint interval, uint timeout)
	{
		return Run(() =>
		{
			if (client == null)
			{
				return (int)ErrorCode2.NotConnected;
			}
			client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
			return (int)ErrorCode2.Success;
		});
	}

	public int Close()
	{
		CloseTransport();
		return (int)ErrorCode2.Success;
	}

	/// <summary>
	/// 1 while the TCP connection stands, 0 otherwise.
	/// </summary>
	public int CheckConnection()
	{
		return client != null && client.Connected ? 1 : 0;
	}

	public bool IsConnectedState()
	{
		return stream != null && stream.GetState() == ExchangeState.Connected;
	}

	/// <summary>
	/// The socket error code of the last call that failed with SocketError.
	/// </summary>
	public int GetStatus()
	{
		return socketError;
	}

	public int ReadByteRefSized(char area, uint number, uint offset, uint bit, ref byte value)
	{
		byte[] data = new byte[1];
		int result = Read(area, number, offset * 8 + bit, 0x01, data);
		value = data[0];
		return result;
	}

	public int ReadBytesRaw(char area, uint number, uint offset, uint count, byte[] values)
	{
		return ReadBytes(area, number, offset, values, (int)count);
	}

	public int ReadInt16Ref(char area, uint number, uint offset, ref short value)
	{
		byte[] data = new byte[2];
		int result = ReadBytes(area, number, offset, data, 2);
		value = BinaryPrimitives.ReadInt16BigEndian(data);
		return result;
	}

	public int ReadUInt16Ref(char area, uint number, uint offset, ref ushort value)
	{
		byte[] data = new byte[2];
		int result = ReadBytes(area, number, offset, data, 2);
		value = BinaryPrimitives.ReadUInt16BigEndian(data);
		return result;
	}

	public int ReadInt32Ref(char area, uint number, uint offset, ref int value)
	{
		byte[] data = new byte[4];
		int result = ReadBytes(area, number, offset, data, 4);
		value = BinaryPrimitives.ReadInt32BigEndian(data);
		return result;
	}

	public int ReadUInt32Ref(char area, uint number, uint offset, ref uint value)
	{
		byte[] data = new byte[4];
		int result = ReadBytes(area, number, offset, data, 4);
		value = BinaryPrimitives.ReadUInt32BigEndian(data);
		return result;
	}

	public int ReadInt64Ref(char area, uint number, uint offset, ref long value)
	{
		byte[] data = new byte[8];
		int result = ReadBytes(area, number, offset, data, 8);
		value = BinaryPrimitives.ReadInt64BigEndian(data);
		return result;
	}

	public int ReadUInt64Ref(char area, uint number, uint offset, ref ulong value)
	{
		byte[] data = new byte[8];
		int result = ReadBytes(area, number, offset, data, 8);
		value = BinaryPrimitives.ReadUInt64BigEndian(data);
		return result;
	}

	/// <summary>
	/// A REAL: four bytes, handed out as a double.
	/// </summary>
	public int ReadDoubleRef(char area, uint number, uint offset, ref double value)
	{
		byte[] data = new byte[4];
		int result = ReadBytes(area, number, offset, data, 4);
		value = ToSingle(data, 0);
		return result;
	}

	/// <summary>
	/// An LREAL: eight bytes.
	/// </summary>
	public int ReadDoubleRefAlt(char area, uint number, uint offset, ref double value)
	{
		byte[] data = new byte[8];
		int result = ReadBytes(area, number, offset, data, 8);
		value = BitConverter.Int64BitsToDouble(BinaryPrimitives.ReadInt64BigEndian(data));
		return result;
	}

	public int ReadInt16Array(char area, uint number, uint offset, uint count, short[] values)
	{
		byte[] data = new byte[count * 2];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BinaryPrimitives.ReadInt16BigEndian(data.AsSpan(i * 2));
		}
		return result;
	}

	public int ReadUInt16Array(char area, uint number, uint offset, uint count, ushort[] values)
	{
		byte[] data = new byte[count * 2];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(i * 2));
		}
		return result;
	}

	public int ReadInt32Array(char area, uint number, uint offset, uint count, int[] values)
	{
		byte[] data = new byte[count * 4];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(i * 4));
		}
		return result;
	}

	public int ReadUInt32Array(char area, uint number, uint offset, uint count, uint[] values)
	{
		byte[] data = new byte[count * 4];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i * 4));
		}
		return result;
	}

	public int ReadInt64Array(char area, uint number, uint offset, uint count, long[] values)
	{
		byte[] data = new byte[count * 8];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BinaryPrimitives.ReadInt64BigEndian(data.AsSpan(i * 8));
		}
		return result;
	}

	public int ReadUInt64Array(char area, uint number, uint offset, uint count, ulong[] values)
	{
		byte[] data = new byte[count * 8];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(i * 8));
		}
		return result;
	}

	public int ReadDoubleArray(char area, uint number, uint offset, uint count, double[] values)
	{
		byte[] data = new byte[count * 4];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = ToSingle(data, i * 4);
		}
		return result;
	}

	public int ReadDoubleArrayAlt(char area, uint number, uint offset, uint count, double[] values)
	{
		byte[] data = new byte[count * 8];
		int result = ReadBytes(area, number, offset, data, data.Length);
		for (int i = 0; i < count; i++)
		{
			values[i] = BitConverter.Int64BitsToDouble(BinaryPrimitives.ReadInt64BigEndian(data.AsSpan(i * 8)));
		}
		return result;
	}

	/// <summary>
	/// An S7 STRING of at most length characters: a byte with the declared length, a byte with
	/// the current length, then the characters.
	/// </summary>
	public int ReadString(char area, uint number, uint offset, uint length, ref string value)
	{
		byte[] data = new byte[length + 2];
		int result = ReadBytes(area, number, offset, data, data.Length);
		if (result == (int)ErrorCode2.Success)
		{
			int count = Math.Min(data[1], (int)length);
			value = Encoding.GetEncoding(28591).GetString(data, 2, count);
		}
		return result;
	}

	public int WriteTypedUInt32(char area, uint number, uint offset, uint bit, uint value)
	{
		return Write(area, number, offset * 8 + bit, 0x01, new byte[] { (byte)(value != 0 ? 1 : 0) });
	}

	public int WriteByte(char area, uint number, uint offset, byte value)
	{
		return WriteBytes(area, number, offset, new byte[] { value });
	}

	public int ReadByteArrayTyped(char area, uint number, uint offset, uint count, byte[] values)
	{
		byte[] data = new byte[count];
		Array.Copy(values, data, count);
		return WriteBytes(area, number, offset, data);
	}

	public int WriteInt16(char area, uint number, uint offset, short value)
	{
		byte[] data = new byte[2];
		BinaryPrimitives.WriteInt16BigEndian(data, value);
		return WriteBytes(area, number, offset, data);
	}

	public int WriteUInt16(char area, uint number, uint offset, ushort value)
	{
		byte[] data = new byte[2];
		BinaryPrimitives.WriteUInt16BigEndian(data, value);
		return WriteBytes(area, number, offset, data);
	}

	public int WriteInt32(char area, uint number, uint offset, int value)
	{
		byte[] data = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(data, value);
		return WriteBytes(area, number, offset, data);
	}

	/// <summary>
	/// A DWORD.
	/// </summary>
	public int ReadTagged(char area, uint number, uint offset, uint value)
	{
		byte[] data = new byte[4];
		BinaryPrimitives.WriteUInt32BigEndian(data, value);
		return WriteBytes(area, number, offset, data);
	}

	public int WriteInt64(char area, uint number, uint offset, long value)
	{
		byte[] data = new byte[8];
		BinaryPrimitives.WriteInt64BigEndian(data, value);
		return WriteBytes(area, number, offset, data);
	}

	public int WriteUInt64(char area, uint number, uint offset, ulong value)
	{
		byte[] data = new byte[8];
		BinaryPrimitives.WriteUInt64BigEndian(data, value);
		return WriteBytes(area, number, offset, data);
	}

	/// <summary>
	/// A REAL: the double goes out as four bytes.
	/// </summary>
	public int WriteDoubleScalar(char area, uint number, uint offset, double value)
	{
		byte[] data = new byte[4];
		FromSingle((float)value, data, 0);
		return WriteBytes(area, number, offset, data);
	}

	/// <summary>
	/// An LREAL: eight bytes.
	/// </summary>
	public int WriteDouble(char area, uint number, uint offset, double value)
	{
		byte[] data = new byte[8];
		BinaryPrimitives.WriteInt64BigEndian(data, BitConverter.DoubleToInt64Bits(value));
		return WriteBytes(area, number, offset, data);
	}

	public int WriteInt16Array(char area, uint number, uint offset, uint count, short[] values)
	{
		byte[] data = new byte[count * 2];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(i * 2), values[i]);
		}
		return WriteBytes(area, number, offset, data);
	}

	public int WriteUInt16Array(char area, uint number, uint offset, uint count, ushort[] values)
	{
		byte[] data = new byte[count * 2];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteUInt16BigEndian(data.AsSpan(i * 2), values[i]);
		}
		return WriteBytes(area, number, offset, data);
	}

	public int WriteInt32Array(char area, uint number, uint offset, uint count, int[] values)
	{
		byte[] data = new byte[count * 4];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(i * 4), values[i]);
		}
		return WriteBytes(area, number, offset, data);
	}

	public int WriteUInt32Array(char area, uint number, uint offset, uint count, uint[] values)
	{
		byte[] data = new byte[count * 4];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(i * 4), values[i]);
		}
		return WriteBytes(area, number, offset, data);
	}

	public int WriteInt64Array(char area, uint number, uint offset, uint count, long[] values)
	{
		byte[] data = new byte[count * 8];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteInt64BigEndian(data.AsSpan(i * 8), values[i]);
		}
		return WriteBytes(area, number, offset, data);
	}

	public int WriteUInt64Array(char area, uint number, uint offset, uint count, ulong[] values)
	{
		byte[] data = new byte[count * 8];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteUInt64BigEndian(data.AsSpan(i * 8), values[i]);
		}
		return WriteBytes(area, number, offset, data);
	}

	/// <summary>
	/// REAL elements: four bytes each.
	/// </summary>
	public int WriteDoubleArrayAlt(char area, uint number, uint offset, uint count, double[] values)
	{
		byte[] data = new byte[count * 4];
		for (int i = 0; i < count; i++)
		{
			FromSingle((float)values[i], data, i * 4);
		}
		return WriteBytes(area, number, offset, data);
	}

	/// <summary>
	/// LREAL elements: eight bytes each.
	/// </summary>
	public int WriteDoubleArray(char area, uint number, uint offset, uint count, double[] values)
	{
		byte[] data = new byte[count * 8];
		for (int i = 0; i < count; i++)
		{
			BinaryPrimitives.WriteInt64BigEndian(data.AsSpan(i * 8), BitConverter.DoubleToInt64Bits(values[i]));
		}
		return WriteBytes(area, number, offset, data);
	}

	/// <summary>
	/// Writes the current length and the characters; the declared length byte in front of them is
	/// left as the controller holds it.
	/// </summary>
	public int WriteStringValue(char area, uint number, uint offset, string value)
	{
		byte[] text = Encoding.GetEncoding(28591).GetBytes(value ?? string.Empty);
		byte[] data = new byte[text.Length + 1];
		data[0] = (byte)text.Length;
		Array.Copy(text, 0, data, 1, text.Length);
		return WriteBytes(area, number, offset + 1, data);
	}

	/// <summary>
	/// The size in bytes of one block: job 20 with the block's area code and number. A block the
	/// device does not hold leaves the size null; a refused job leaves its result (negative) in it.
	/// </summary>
	public int ReadBlockSize(char area, uint number, out int? size)
	{
		int? found = null;
		int code = Run(() =>
		{
			byte[] parameter = new byte[4];
			parameter[0] = 0x20;
			parameter[1] = ToAreaCode(area);
			BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(2), (ushort)number);
			byte[] answer;
			int refusal;
			int result = Query(parameter, out answer, out refusal);
			if (result == (int)ErrorCode2.InvalidAddress)
			{
				return (int)ErrorCode2.Success;
			}
			if (result == (int)ErrorCode2.Success && answer.Length < 2)
			{
				result = (int)ErrorCode2.InvalidResponse;
			}
			found = result == (int)ErrorCode2.Success ? BinaryPrimitives.ReadUInt16BigEndian(answer) : result;
			return result;
		});
		size = found;
		return code;
	}

	/// <summary>
	/// The numbers of the data blocks: job 21 with the area code of data blocks, the answer one
	/// number (2 bytes) after the other. The count stays -1 when the list is read; a device that
	/// refuses the job leaves its refusal in it.
	/// </summary>
	public int ReadBlockNumbers(System.Collections.Generic.List<ushort> numbers, out int count)
	{
		int listed = -1;
		int code = Run(() =>
		{
			byte[] answer;
			int refusal;
			int result = Query(new byte[] { 0x21, ToAreaCode('D') }, out answer, out refusal);
			if (result != (int)ErrorCode2.Success)
			{
				listed = refusal != 0 ? refusal : listed;
				return result;
			}
			for (int index = 0; index + 1 < answer.Length; index += 2)
			{
				numbers.Add(BinaryPrimitives.ReadUInt16BigEndian(answer.AsSpan(index)));
			}
			return result;
		});
		count = listed;
		return code;
	}

	/// <summary>
	/// Identification field 1, the time, as a DATE_AND_TIME value: job 22.
	/// </summary>
	public int ReadInfoTime(ref DateTime value)
	{
		byte[] answer = null;
		int code = ReadInfoField(1, out answer);
		if (code == (int)ErrorCode2.Success)
		{
			value = DateTimeVariable2.FromBytes(answer);
		}
		return code;
	}

	/// <summary>
	/// Identification text field 2 to 9 (copyright, name, module name, module serial, module type,
	/// memory card serial, location, plant id): job 22.
	/// </summary>
	public int ReadInfoText(byte field, ref string value)
	{
		byte[] answer = null;
		int code = ReadInfoField(field, out answer);
		if (code == (int)ErrorCode2.Success)
		{
			value = Encoding.GetEncoding(28591).GetString(answer);
		}
		return code;
	}

	private int ReadInfoField(byte field, out byte[] answer)
	{
		byte[] result = null;
		int code = Run(() =>
		{
			int refusal;
			return Query(new byte[] { 0x22, field }, out result, out refusal);
		});
		answer = result;
		return code;
	}

	/// <summary>
	/// One job of the block and identification functions; its answer data is laid out as a read
	/// answer's: return code, transport size, length (2) and the bytes.
	/// </summary>
	private int Query(byte[] parameter, out byte[] answer, out int refusal)
	{
		answer = null;
		Reply reply = Exchange(parameter, Array.Empty<byte>(), out refusal);
		if (refusal != 0)
		{
			return (int)ErrorCode2.NotSupported;
		}
		if (reply.Data.Length < 1)
		{
			return (int)ErrorCode2.InvalidResponse;
		}
		if (reply.Data[0] != 0xFF)
		{
			refusal = reply.Data[0];
			return ToResult(reply.Data[0]);
		}
		int length = reply.Data.Length < 4 ? -1 : BinaryPrimitives.ReadUInt16BigEndian(reply.Data.AsSpan(2));
		if (length < 0 || reply.Data.Length < 4 + length)
		{
			return (int)ErrorCode2.InvalidResponse;
		}
		answer = new byte[length];
		Array.Copy(reply.Data, 4, answer, 0, length);
		return (int)ErrorCode2.Success;
	}

	/// <summary>
	/// Reads or writes count tag items, each at its tag's address: a FilterItem writes the payload
	/// it holds, any other item reads State.Tag bytes into its payload. The items keep their values
	/// in the machine's byte order, the device in big-endian order, so each element is turned.
	/// A Bool goes as one bit. An item's result is 0 once done, else the failing code; the batch
	/// returns Success, or the code of the first item that failed.
	/// </summary>
	public int ExecuteRawBatch(ByteCodec[] items, uint count)
	{
		int first = (int)ErrorCode2.Success;
		for (int i = 0; i < count; i++)
		{
			ByteCodec item = items[i];
			FilterItem writer = item as FilterItem;
			PlcTag tag = writer != null ? writer.GetTag() : ((TagAccessor2)item).GetTag();
			PlcAddress2 address = tag.Create();
			char area = DataTypeMapper.ToChar(address.GetAreaType());
			uint number = (uint)(address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber());
			uint offset = (uint)address.GetByteOffset();
			bool bit = tag.GetDataType() == PlcDataType.Bool;
			int width = bit ? 1 : ByteCodec.PCDtSize[item.State.Flags];
			int result;
			if (writer != null)
			{
				byte[] data = Turn((byte[])(item.State.Data ?? Array.Empty<byte>()).Clone(), width);
				result = bit ? Write(area, number, offset * 8 + (uint)address.GetBitIndex(), 0x01, data) : WriteBytes(area, number, offset, data);
			}
			else
			{
				byte[] data = new byte[item.State.Tag];
				result = bit ? Read(area, number, offset * 8 + (uint)address.GetBitIndex(), 0x01, data) : ReadBytes(area, number, offset, data, data.Length);
				if (result == (int)ErrorCode2.Success)
				{
					item.State.Data = Turn(data, width);
				}
			}
			item.SetResult(result == (int)ErrorCode2.Success ? 0 : result);
			if (result != (int)ErrorCode2.Success && first == (int)ErrorCode2.Success)
			{
				first = result;
			}
		}
		return first;
	}

	private static byte[] Turn(byte[] data, int width)
	{
		if (width > 1 && BitConverter.IsLittleEndian)
		{
			for (int index = 0; index + width <= data.Length; index += width)
			{
				Array.Reverse(data, index, width);
			}
		}
		return data;
	}

	private int ReadBytes(char area, uint number, uint offset, byte[] values, int count)
	{
		// Reply overhead: 12 header bytes, 2 parameter bytes and 4 bytes in front of the data.
		int chunk = Math.Max(1, pduSize - 18);
		for (int done = 0; done < count; done += chunk)
		{
			int size = Math.Min(chunk, count - done);
			byte[] part = new byte[size];
			int result = Read(area, number, (uint)((offset + done) * 8), 0x02, part);
			if (result != (int)ErrorCode2.Success)
			{
				return result;
			}
			Array.Copy(part, 0, values, done, size);
		}
		return (int)ErrorCode2.Success;
	}

	private int WriteBytes(char area, uint number, uint offset, byte[] values)
	{
		// Request overhead: 10 header bytes, 14 parameter bytes and 4 bytes in front of the data.
		int chunk = Math.Max(1, pduSize - 28);
		for (int done = 0; done < values.Length; done += chunk)
		{
			int size = Math.Min(chunk, values.Length - done);
			byte[] part = new byte[size];
			Array.Copy(values, done, part, 0, size);
			int result = Write(area, number, (uint)((offset + done) * 8), 0x02, part);
			if (result != (int)ErrorCode2.Success)
			{
				return result;
			}
		}
		return (int)ErrorCode2.Success;
	}

	/// <summary>
	/// One read job: transport size 1 reads a bit at bitAddress, 2 reads data.Length bytes.
	/// </summary>
	private int Read(char area, uint number, uint bitAddress, byte transportSize, byte[] data)
	{
		return Run(() =>
		{
			byte[] parameter = new byte[14];
			parameter[0] = 0x04;
			parameter[1] = 1;
			WriteItem(parameter.AsSpan(2), area, number, bitAddress, transportSize, transportSize == 0x01 ? 1 : data.Length);
			Reply reply = Exchange(parameter, Array.Empty<byte>());
			if (reply.Data.Length < 4)
			{
				return (int)ErrorCode2.InvalidResponse;
			}
			int code = ToResult(reply.Data[0]);
			if (code != (int)ErrorCode2.Success)
			{
				return code;
			}
			int length = BinaryPrimitives.ReadUInt16BigEndian(reply.Data.AsSpan(2));
			// Transport size 4 counts the length in bits, the others in bytes.
			if (reply.Data[1] == 0x04)
			{
				length /= 8;
			}
			if (length != data.Length || reply.Data.Length < 4 + length)
			{
				return (int)ErrorCode2.InvalidResponse;
			}
			Array.Copy(reply.Data, 4, data, 0, length);
			return (int)ErrorCode2.Success;
		});
	}

	private int Write(char area, uint number, uint bitAddress, byte transportSize, byte[] data)
	{
		return Run(() =>
		{
			byte[] parameter = new byte[14];
			parameter[0] = 0x05;
			parameter[1] = 1;
			WriteItem(parameter.AsSpan(2), area, number, bitAddress, transportSize, transportSize == 0x01 ? 1 : data.Length);
			byte[] payload = new byte[4 + data.Length];
			payload[1] = (byte)(transportSize == 0x01 ? 0x03 : 0x04);
			BinaryPrimitives.WriteUInt16BigEndian(payload.AsSpan(2), (ushort)(transportSize == 0x01 ? 1 : data.Length * 8));
			Array.Copy(data, 0, payload, 4, data.Length);
			Reply reply = Exchange(parameter, payload);
			if (reply.Data.Length < 1)
			{
				return (int)ErrorCode2.InvalidResponse;
			}
			return ToResult(reply.Data[0]);
		});
	}

	/// <summary>
	/// The 12-byte item of a read or write job: specification 12 0A 10, transport size, count,
	/// block number, area code and the 24-bit bit address.
	/// </summary>
	private static void WriteItem(Span<byte> item, char area, uint number, uint bitAddress, byte transportSize, int count)
	{
		item[0] = 0x12;
		item[1] = 0x0A;
		item[2] = 0x10;
		item[3] = transportSize;
		BinaryPrimitives.WriteUInt16BigEndian(item.Slice(4), (ushort)count);
		BinaryPrimitives.WriteUInt16BigEndian(item.Slice(6), (ushort)number);
		item[8] = ToAreaCode(area);
		item[9] = (byte)(bitAddress >> 16);
		item[10] = (byte)(bitAddress >> 8);
		item[11] = (byte)bitAddress;
	}

	/// <summary>
	/// Both the German and the English area letters are understood.
	/// </summary>
	private static byte ToAreaCode(char area)
	{
		switch (char.ToUpperInvariant(area))
		{
			case 'D':
				return 0x84;
			case 'E':
			case 'I':
				return 0x81;
			case 'A':
			case 'Q':
				return 0x82;
			case 'M':
			case 'F':
				return 0x83;
			case 'P':
				return 0x80;
			case 'T':
				return 0x1D;
			case 'Z':
			case 'C':
				return 0x1C;
			default:
				throw new ArgumentOutOfRangeException("area");
		}
	}

	private static int ToResult(byte returnCode)
	{
		switch (returnCode)
		{
			case 0xFF:
				return (int)ErrorCode2.Success;
			case 0x03:
				return (int)ErrorCode2.AccessDenied;
			case 0x05:
				return (int)ErrorCode2.OutOfRange;
			case 0x06:
			case 0x07:
				return (int)ErrorCode2.InvalidData;
			case 0x0A:
				return (int)ErrorCode2.InvalidAddress;
			default:
				return (int)ErrorCode2.DeviceError;
		}
	}

	/// <summary>
	/// Sends one job and reads its reply. The job header is 10 bytes (32 01, reserved, reference,
	/// parameter and data lengths); the reply header adds the error class and code.
	/// </summary>
	private Reply Exchange(byte[] parameter, byte[] data)
	{
		int refusal;
		Reply result = Exchange(parameter, data, out refusal);
		if (refusal != 0)
		{
			throw new ProtocolIOException(ErrorCode.ErrorResponse, null, null);
		}
		return result;
	}

	/// <summary>
	/// As Exchange, but an answer that refuses the job (error class and code not 0) comes back as
	/// its refusal (class * 256 + code) with an empty reply.
	/// </summary>
	private Reply Exchange(byte[] parameter, byte[] data, out int refusal)
	{
		refusal = 0;
		if (stream == null)
		{
			throw new InvalidOperationException();
		}
		pduReference = (pduReference + 1) & 0xFFFF;
		byte[] request = new byte[10 + parameter.Length + data.Length];
		request[0] = 0x32;
		request[1] = 0x01;
		BinaryPrimitives.WriteUInt16BigEndian(request.AsSpan(4), (ushort)pduReference);
		BinaryPrimitives.WriteUInt16BigEndian(request.AsSpan(6), (ushort)parameter.Length);
		BinaryPrimitives.WriteUInt16BigEndian(request.AsSpan(8), (ushort)data.Length);
		Array.Copy(parameter, 0, request, 10, parameter.Length);
		Array.Copy(data, 0, request, 10 + parameter.Length, data.Length);
		stream.WriteFrame(request, true);

		byte[] reply = ReadMessage();
		if (reply.Length < 12 || reply[0] != 0x32 || reply[1] != 0x03 || BinaryPrimitives.ReadUInt16BigEndian(reply.AsSpan(4)) != pduReference)
		{
			throw new ProtocolIOException(ErrorCode.InvalidResponse);
		}
		if (reply[10] != 0 || reply[11] != 0)
		{
			refusal = reply[10] * 256 + reply[11];
			Reply refused = new Reply();
			refused.Parameter = Array.Empty<byte>();
			refused.Data = Array.Empty<byte>();
			return refused;
		}
		int parameterLength = BinaryPrimitives.ReadUInt16BigEndian(reply.AsSpan(6));
		int dataLength = BinaryPrimitives.ReadUInt16BigEndian(reply.AsSpan(8));
		if (reply.Length < 12 + parameterLength + dataLength)
		{
			throw new ProtocolIOException(ErrorCode.InvalidResponse);
		}
		Reply result = new Reply();
		result.Parameter = new byte[parameterLength];
		Array.Copy(reply, 12, result.Parameter, 0, parameterLength);
		// The data of a read or write reply follows the two parameter bytes (function, count).
		result.Data = new byte[dataLength];
		Array.Copy(reply, 12 + parameterLength, result.Data, 0, dataLength);
		return result;
	}

	private byte[] ReadMessage()
	{
		MemoryStream message = new MemoryStream();
		byte[] buffer = new byte[Math.Max(pduSize, 1024)];
		while (true)
		{
			Allocation chunk = stream.Read(buffer);
			if (chunk.Kind() == Kind.Close)
			{
				throw new ProtocolIOException(ErrorCode.ConnectionClosed);
			}
			message.Write(buffer, 0, chunk.Count());
			if (chunk.Flagged())
			{
				return message.ToArray();
			}
		}
	}

	/// <summary>
	/// Runs one call and turns its exceptions into result codes: a socket failure gives
	/// SocketError (its code kept for GetStatus), a timeout Timeout, a missing connection
	/// NotConnected, any other failure Failed. A failed call drops the transport.
	/// </summary>
	private int Run(Func<int> call)
	{
		int result;
		try
		{
			result = call();
		}
		catch (Exception exception) when (!(exception is OutOfMemoryException))
		{
			lastException = exception;
			SocketException socketException = (exception as SocketException) ?? (exception.InnerException as SocketException);
			if (socketException != null && socketException.SocketErrorCode == SocketError.TimedOut)
			{
				result = (int)ErrorCode2.Timeout;
			}
			else if (socketException != null)
			{
				socketError = (int)socketException.SocketErrorCode;
				result = (int)ErrorCode2.SocketError;
			}
			else if (exception is TimeoutException)
			{
				result = (int)ErrorCode2.Timeout;
			}
			else if (exception is InvalidOperationException)
			{
				result = (int)ErrorCode2.NotConnected;
			}
			else
			{
				result = (int)ErrorCode2.Failed;
			}
			CloseTransport();
		}
		if (result < 0)
		{
			lastError = result;
		}
		return result;
	}

	private void CloseTransport()
	{
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
		if (client != null)
		{
			client.Close();
			client = null;
		}
	}

	private static float ToSingle(byte[] data, int index)
	{
		return BitConverter.ToSingle(BitConverter.GetBytes(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(index))), 0);
	}

	private static void FromSingle(float value, byte[] data, int index)
	{
		BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(index), BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
	}

	private sealed class Reply
	{
		public byte[] Parameter;

		public byte[] Data;
	}
}
