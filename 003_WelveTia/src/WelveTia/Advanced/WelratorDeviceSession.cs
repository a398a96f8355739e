/*
 * The channel of a SiemensDeviceConnection: one TCP connection to the S7 device on which the
 * ISO-on-TCP transport (Rfc1006Connection2) runs the connection request, followed by the S7
 * communication set-up and then one job and one reply per read or write, built as the device
 * session of the COM part builds them, and per block size, block list or identification field.
 * Every call returns a PlcStatus; a failure keeps its exception and socket code in it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal sealed class WelratorDeviceSession : PlcDeviceConnectionChannel
    {
        private readonly SiemensDeviceConnection connection;

        private TcpClient client;

        private Rfc1006Connection2 transport;

        private int pduSize;

        private int pduReference;

        private readonly PlcStatus portStatus = new PlcStatus();

        public WelratorDeviceSession(SiemensDeviceConnection connection) : base(connection)
        {
            this.connection = connection;
        }

        public override bool IsConnected
        {
            get { return this.transport != null && this.client != null && this.client.Connected; }
        }

        /// <summary>
        /// The status of the last connect attempt.
        /// </summary>
        public PlcStatus GetPort()
        {
            return this.portStatus;
        }

        protected override PlcStatus OpenCore()
        {
            return new PlcStatus();
        }

        /// <summary>
        /// Connects to the end point's address and port, runs the connection request with the
        /// local TSAP 01 00 and the remote TSAP 01, rack * 32 + slot, and negotiates the PDU size.
        /// </summary>
        protected override PlcStatus ConnectCore()
        {
            PlcStatus status = this.Run(() =>
            {
                this.CloseTransport();
                IPDeviceEndPoint endPoint = (IPDeviceEndPoint)this.connection.Device.EndPoint;
                TcpClient tcp = new TcpClient();
                try
                {
                    tcp.Connect(endPoint.Address, endPoint.Port);
                    tcp.NoDelay = true;
                    Rfc1006Connection2 frames = new Rfc1006Connection2(tcp.GetStream(), 1024);
                    PacketBuffers options = new PacketBuffers();
                    options.SetRequestBuffer(new byte[] { 0x01, 0x00 });
                    options.SetResponseBuffer(new byte[] { 0x01, (byte)(endPoint.Rack * 32 + endPoint.Slot) });
                    options.SetSessionId(1);
                    frames.Connect(options);
                    this.client = tcp;
                    this.transport = frames;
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
                BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(6), 480);
                byte[][] reply = this.Exchange(parameter, Array.Empty<byte>());
                if (reply[0].Length < 8 || reply[0][0] != 0xF0)
                {
                    return PlcStatusCode.General;
                }
                this.pduSize = BinaryPrimitives.ReadUInt16BigEndian(reply[0].AsSpan(6));
                return PlcStatusCode.NoError;
            });
            this.portStatus.CopyFrom(status);
            return status;
        }

        protected override PlcStatus CloseCore()
        {
            this.CloseTransport();
            return new PlcStatus();
        }

        protected override void Dispose(bool disposing)
        {
            this.CloseTransport();
            base.Dispose(disposing);
        }

        public PlcStatus ReadTag(PlcDataNode node)
        {
            return this.ReadTags(new[] { node });
        }

        public PlcStatus ReadTags(PlcDataNode[] nodes)
        {
            return this.Run(() =>
            {
                foreach (PlcDataNode node in nodes)
                {
                    PlcType type = node.Type;
                    byte[] data = new byte[GetByteCount(type)];
                    PlcStatusCode code = this.Transfer(0x04, type, data);
                    if (code != PlcStatusCode.NoError)
                    {
                        return code;
                    }
                    object value;
                    if (!TryDecode(type, data, out value))
                    {
                        return PlcStatusCode.TypeNotSupported;
                    }
                    // Arrays are filled in place, as the virtual device fills them.
                    Array target = node.Value as Array;
                    if (type.IsArray && target != null)
                    {
                        Array.Copy((Array)value, target, Math.Min(((Array)value).Length, target.Length));
                    }
                    else
                    {
                        node.Value = value;
                    }
                }
                return PlcStatusCode.NoError;
            });
        }

        public PlcStatus WriteTag(PlcDataNode node)
        {
            return this.WriteTags(new[] { node });
        }

        public PlcStatus WriteTags(PlcDataNode[] nodes)
        {
            return this.Run(() =>
            {
                foreach (PlcDataNode node in nodes)
                {
                    PlcType type = node.Type;
                    byte[] data = new byte[GetByteCount(type)];
                    PlcStatusCode code;
                    // The bits of a bit array share their bytes with others, and a string's first
                    // byte holds the length the device declares: both are read first and kept.
                    if (type.IsArray ? type.TypeCode == PlcTypeCode.Bool : type.TypeCode == PlcTypeCode.String)
                    {
                        code = this.Transfer(0x04, type, data);
                        if (code != PlcStatusCode.NoError)
                        {
                            return code;
                        }
                    }
                    code = TryEncode(type, node.Value, data);
                    if (code != PlcStatusCode.NoError)
                    {
                        return code;
                    }
                    code = this.Transfer(0x05, type, data);
                    if (code != PlcStatusCode.NoError)
                    {
                        return code;
                    }
                }
                return PlcStatusCode.NoError;
            });
        }

        /// <summary>
        /// The size in bytes of one block: job 20 with the block's area code and number. A block
        /// the device does not hold (return code 0A) leaves the size null; a refused job leaves
        /// its status code (negative) in the size, as SiemensDevice.GetBlocksCore reads it.
        /// </summary>
        public PlcStatus ReadBlockSize(PlcOperand operand, out int? size)
        {
            int? result = null;
            PlcStatus status = this.Run(() =>
            {
                byte[] parameter = new byte[4];
                parameter[0] = 0x20;
                parameter[1] = ToAreaCode(operand.Type);
                BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(2), (ushort)operand.Number);
                byte[] answer;
                int refusal;
                PlcStatusCode code = this.Query(parameter, out answer, out refusal);
                if (code == PlcStatusCode.BlockNotFound)
                {
                    return PlcStatusCode.NoError;
                }
                if (code == PlcStatusCode.NoError && answer.Length < 2)
                {
                    code = PlcStatusCode.BadDataCount;
                }
                result = code == PlcStatusCode.NoError ? BinaryPrimitives.ReadUInt16BigEndian(answer) : (int)code;
                return code;
            });
            size = result;
            return status;
        }

        /// <summary>
        /// The numbers of the data blocks the device holds: job 21 with the area code of data
        /// blocks; the answer holds one number (2) after the other. The count stays -1 when the
        /// list is read (or no answer came); a device that refuses the job leaves its refusal code
        /// in it, which SiemensDevice.GetBlocksCore reports as not supported.
        /// </summary>
        public PlcStatus ReadBlockNumbers(List<ushort> numbers, out int count)
        {
            int result = -1;
            PlcStatus status = this.Run(() =>
            {
                byte[] answer;
                int refusal;
                PlcStatusCode code = this.Query(new byte[] { 0x21, ToAreaCode(PlcOperandType.DataBlock) }, out answer, out refusal);
                if (code != PlcStatusCode.NoError)
                {
                    result = refusal != 0 ? refusal : result;
                    return code;
                }
                for (int index = 0; index + 1 < answer.Length; index += 2)
                {
                    numbers.Add(BinaryPrimitives.ReadUInt16BigEndian(answer.AsSpan(index)));
                }
                return PlcStatusCode.NoError;
            });
            count = result;
            return status;
        }

        /// <summary>
        /// The identification, one job 22 per field (the field's number after the function): 1
        /// the time (8 bytes, as a DATE_AND_TIME value), then the texts 2 copyright, 3 name,
        /// 4 module name, 5 module serial, 6 module type, 7 memory card serial, 8 location and
        /// 9 plant id. A field is set only when its own read succeeds; the status is that of the
        /// last read.
        /// </summary>
        public PlcStatus ReadDeviceInfo(PlcDevice device, out IPlcDeviceInfo info)
        {
            SiemensDeviceInfo result = new SiemensDeviceInfo(device);
            Encoding text = Encoding.GetEncoding(28591);
            this.ReadInfoField(1, value => result.SetTime(PlcDateTime.GetDateTime(value)));
            this.ReadInfoField(2, value => result.SetCopyright(text.GetString(value)));
            this.ReadInfoField(3, value => result.SetName(text.GetString(value)));
            this.ReadInfoField(4, value => result.SetModuleName(text.GetString(value)));
            this.ReadInfoField(5, value => result.SetModuleSerial(text.GetString(value)));
            this.ReadInfoField(6, value => result.SetModuleType(text.GetString(value)));
            this.ReadInfoField(7, value => result.SetMemoryCardSerial(text.GetString(value)));
            this.ReadInfoField(8, value => result.SetLocation(text.GetString(value)));
            PlcStatus status = this.ReadInfoField(9, value => result.SetPlantId(text.GetString(value)));
            info = result;
            return status;
        }

        private PlcStatus ReadInfoField(byte field, Action<byte[]> store)
        {
            return this.Run(() =>
            {
                byte[] answer;
                int refusal;
                PlcStatusCode code = this.Query(new byte[] { 0x22, field }, out answer, out refusal);
                if (code == PlcStatusCode.NoError)
                {
                    store(answer);
                }
                return code;
            });
        }

        /// <summary>
        /// One job of the block and identification functions. Its answer data is laid out as a
        /// read answer's: return code, transport size (09, the length in bytes), length (2) and the
        /// bytes. The refusal is the error class and code of an answer that refuses the function
        /// (class * 256 + code), or else a return code other than FF.
        /// </summary>
        private PlcStatusCode Query(byte[] parameter, out byte[] answer, out int refusal)
        {
            answer = null;
            byte[][] reply = this.Exchange(parameter, Array.Empty<byte>(), out refusal);
            if (refusal != 0)
            {
                return PlcStatusCode.TypeNotSupported;
            }
            byte[] data = reply[1];
            if (data.Length < 1)
            {
                return PlcStatusCode.General;
            }
            if (data[0] != 0xFF)
            {
                refusal = data[0];
                return ToStatusCode(data[0]);
            }
            int length = data.Length < 4 ? -1 : BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(2));
            if (length < 0 || data.Length < 4 + length)
            {
                return PlcStatusCode.BadDataCount;
            }
            answer = new byte[length];
            Array.Copy(data, 4, answer, 0, length);
            return PlcStatusCode.NoError;
        }

        /// <summary>
        /// One read (04) or write (05) job for one item: specification 12 0A 10, transport size
        /// (01 bit, 02 byte), count, block number, area code and the 24-bit bit address.
        /// </summary>
        private PlcStatusCode Transfer(byte function, PlcType type, byte[] data)
        {
            PlcAddress address = type.Address;
            bool bit = type.TypeCode == PlcTypeCode.Bool && !type.IsArray;
            byte[] parameter = new byte[14];
            parameter[0] = function;
            parameter[1] = 1;
            parameter[2] = 0x12;
            parameter[3] = 0x0A;
            parameter[4] = 0x10;
            parameter[5] = (byte)(bit ? 0x01 : 0x02);
            BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(6), (ushort)(bit ? 1 : data.Length));
            BinaryPrimitives.WriteUInt16BigEndian(parameter.AsSpan(8), (ushort)(address.Operand.Type == PlcOperandType.DataBlock ? address.Operand.Number : 0));
            parameter[10] = ToAreaCode(address.Operand.Type);
            int bitAddress = address.ByteNumber * 8 + (bit ? Math.Max(0, address.BitNumber) : 0);
            parameter[11] = (byte)(bitAddress >> 16);
            parameter[12] = (byte)(bitAddress >> 8);
            parameter[13] = (byte)bitAddress;
            byte[] payload = Array.Empty<byte>();
            if (function == 0x05)
            {
                payload = new byte[4 + data.Length];
                payload[1] = (byte)(bit ? 0x03 : 0x04);
                BinaryPrimitives.WriteUInt16BigEndian(payload.AsSpan(2), (ushort)(bit ? 1 : data.Length * 8));
                Array.Copy(data, 0, payload, 4, data.Length);
            }
            byte[][] reply = this.Exchange(parameter, payload);
            byte[] answer = reply[1];
            if (answer.Length < 1)
            {
                return PlcStatusCode.General;
            }
            if (answer[0] != 0xFF)
            {
                return ToStatusCode(answer[0]);
            }
            if (function == 0x04)
            {
                int length = answer.Length < 4 ? 0 : BinaryPrimitives.ReadUInt16BigEndian(answer.AsSpan(2));
                // Transport sizes 3 and 4 count the length in bits, the others in bytes.
                if (answer[1] == 0x04)
                {
                    length /= 8;
                }
                if (length != data.Length || answer.Length < 4 + length)
                {
                    return PlcStatusCode.BadDataCount;
                }
                Array.Copy(answer, 4, data, 0, length);
            }
            return PlcStatusCode.NoError;
        }

        private static PlcStatusCode ToStatusCode(byte returnCode)
        {
            return returnCode == 0x0A ? PlcStatusCode.BlockNotFound : returnCode == 0x05 ? PlcStatusCode.RangeError : PlcStatusCode.BadDataType;
        }

        private static byte ToAreaCode(PlcOperandType type)
        {
            switch (type)
            {
                case PlcOperandType.DataBlock:
                    return 0x84;
                case PlcOperandType.Input:
                    return 0x81;
                case PlcOperandType.Output:
                    return 0x82;
                case PlcOperandType.Flag:
                    return 0x83;
                case PlcOperandType.Counter:
                    return 0x1C;
                case PlcOperandType.Timer:
                    return 0x1D;
                default:
                    return 0x80;
            }
        }

        /// <summary>
        /// A single bit travels as one byte; a bit array covers the bytes from its first bit to its
        /// last; any other type takes its own size.
        /// </summary>
        private static int GetByteCount(PlcType type)
        {
            if (type.TypeCode == PlcTypeCode.Bool && type.IsArray)
            {
                return (Math.Max(0, type.Address.BitNumber) + type.Length + 7) / 8;
            }
            return Math.Max(1, (type.SizeInBits + 7) / 8);
        }

        /// <summary>
        /// The bytes stand at the type's byte number in a buffer that the core's reader decodes, as
        /// the virtual device reads its memory. A single bit comes as 0 or 1.
        /// </summary>
        private static bool TryDecode(PlcType type, byte[] data, out object value)
        {
            if (type.TypeCode == PlcTypeCode.Bool && !type.IsArray)
            {
                value = data[0] != 0;
                return true;
            }
            value = new PlcDataReader(ToMemory(type, data)).ReadPlcValue(type);
            return value != null;
        }

        /// <summary>
        /// The core's writer encodes the value over the bytes in data, as the virtual device writes
        /// its memory; a string keeps the first byte it had. A value of the wrong type is refused
        /// as the virtual device refuses it.
        /// </summary>
        private static PlcStatusCode TryEncode(PlcType type, object value, byte[] data)
        {
            if (value == null)
            {
                return PlcStatusCode.TypeNotSupported;
            }
            if (type.TypeCode == PlcTypeCode.Bool && !type.IsArray)
            {
                data[0] = (byte)(Convert.ToBoolean(value) ? 1 : 0);
                return PlcStatusCode.NoError;
            }
            MemoryStream memory = ToMemory(type, data);
            byte first = data[0];
            try
            {
                new PlcWriter(memory).WriteValue(type, value);
            }
            catch (InvalidCastException)
            {
                return PlcStatusCode.BadDataType;
            }
            catch (ArgumentException)
            {
                return PlcStatusCode.RangeError;
            }
            Array.Copy(memory.GetBuffer(), type.Address.ByteNumber, data, 0, data.Length);
            if (type.TypeCode == PlcTypeCode.String && !type.IsArray)
            {
                data[0] = first;
            }
            return PlcStatusCode.NoError;
        }

        private static MemoryStream ToMemory(PlcType type, byte[] data)
        {
            MemoryStream memory = new MemoryStream();
            memory.SetLength(type.Address.ByteNumber + data.Length);
            Array.Copy(data, 0, memory.GetBuffer(), type.Address.ByteNumber, data.Length);
            return memory;
        }

        private byte[][] Exchange(byte[] parameter, byte[] data)
        {
            int error;
            byte[][] result = this.Exchange(parameter, data, out error);
            if (error != 0)
            {
                throw new IOException();
            }
            return result;
        }

        /// <summary>
        /// Sends one job (header 32 01, reserved, reference, parameter and data lengths) and reads
        /// its reply; returns the reply's parameter and data. The reply header adds the error class
        /// and code, returned in error (class * 256 + code).
        /// </summary>
        private byte[][] Exchange(byte[] parameter, byte[] data, out int error)
        {
            if (this.transport == null)
            {
                throw new InvalidOperationException();
            }
            this.pduReference = (this.pduReference + 1) & 0xFFFF;
            byte[] request = new byte[10 + parameter.Length + data.Length];
            request[0] = 0x32;
            request[1] = 0x01;
            BinaryPrimitives.WriteUInt16BigEndian(request.AsSpan(4), (ushort)this.pduReference);
            BinaryPrimitives.WriteUInt16BigEndian(request.AsSpan(6), (ushort)parameter.Length);
            BinaryPrimitives.WriteUInt16BigEndian(request.AsSpan(8), (ushort)data.Length);
            Array.Copy(parameter, 0, request, 10, parameter.Length);
            Array.Copy(data, 0, request, 10 + parameter.Length, data.Length);
            this.transport.Write(request, true);

            MemoryStream message = new MemoryStream();
            byte[] buffer = new byte[Math.Max(this.pduSize, 1024)];
            while (true)
            {
                KindedValue chunk = this.transport.Read(buffer);
                if (chunk.Kind() == ValueKind.Closed)
                {
                    throw new IOException();
                }
                message.Write(buffer, 0, chunk.Value());
                if (chunk.IsComplete())
                {
                    break;
                }
            }
            byte[] reply = message.ToArray();
            if (reply.Length < 12 || reply[0] != 0x32 || reply[1] != 0x03)
            {
                throw new IOException();
            }
            error = (reply[10] << 8) | reply[11];
            int parameterLength = BinaryPrimitives.ReadUInt16BigEndian(reply.AsSpan(6));
            int dataLength = BinaryPrimitives.ReadUInt16BigEndian(reply.AsSpan(8));
            byte[][] result = new byte[][] { new byte[parameterLength], new byte[dataLength] };
            Array.Copy(reply, 12, result[0], 0, parameterLength);
            Array.Copy(reply, 12 + parameterLength, result[1], 0, dataLength);
            return result;
        }

        /// <summary>
        /// Runs one call and turns its exceptions into a status: a socket failure gives SocketError
        /// with its code, a missing connection ReferenceNotOpen, any other failure General. A failed
        /// call drops the transport.
        /// </summary>
        private PlcStatus Run(Func<PlcStatusCode> call)
        {
            PlcStatus status = new PlcStatus();
            lock (this.SyncRoot)
            {
                try
                {
                    status.SetCode(call());
                }
                catch (Exception exception) when (!(exception is OutOfMemoryException))
                {
                    status.SetInnerException(exception);
                    SocketException socketException = (exception as SocketException) ?? (exception.InnerException as SocketException);
                    if (socketException != null)
                    {
                        status.SetSocketCode((int)socketException.SocketErrorCode);
                        status.SetCode(PlcStatusCode.SocketError);
                    }
                    else
                    {
                        status.SetCode(exception is InvalidOperationException ? PlcStatusCode.ReferenceNotOpen : PlcStatusCode.General);
                    }
                    this.CloseTransport();
                }
            }
            return status;
        }

        private void CloseTransport()
        {
            if (this.transport != null)
            {
                this.transport.Dispose();
                this.transport = null;
            }
            if (this.client != null)
            {
                this.client.Close();
                this.client = null;
            }
        }
    }
}
