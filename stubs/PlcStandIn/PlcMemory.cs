// Stand-in for the PLC (an S7 device reached by ISO-on-TCP on 127.0.0.1): a device, not rebuilt.
// The store of the PLC's areas and the answers to the messages carried in the DT units: the
// communication set-up, read and write (one or many items each). Message layout:
//   header   32, kind (01 job, 03 answer), 00 00, reference (2), parameter length (2),
//            data length (2), and in an answer error class and error code (00 00)
//   set-up   parameter F0 00, calling (2), called (2), message size (2)
//   read     parameter 04, item count, items; answer data: per item return code, transport
//            size, length (2), bytes, a fill byte after an odd length except after the last
//   write    parameter 05, item count, items; data: per item 00, transport size, length (2),
//            bytes (fill byte as above); answer data: one return code per item
//   item     12 0A 10, transport size, count (2), data block number (2), area, address (3)
//   block size    parameter 20, area, block number (2); answer data: return code, 09, length
//                 (2), the block's size in bytes (2)
//   block list    parameter 21, area; answer data: return code, 09, length (2), the numbers of
//                 the blocks held (2 each, ascending)
//   identification parameter 22, field; answer data: return code, 09, length (2), the field:
//                 1 the clock (8 bytes, DATE_AND_TIME: BCD year, month, day, hour, minute,
//                 second, milliseconds in three digits, weekday), 2 to 9 texts (Latin-1): 2
//                 copyright, 3 name, 4 module name, 5 module serial, 6 module type, 7 memory
//                 card serial, 8 location, 9 plant id
// Areas: 81 inputs, 82 outputs, 83 flags, 84 data blocks, 1C counters, 1D timers. For inputs,
// outputs, flags and data blocks the address is byte * 8 + bit; for counters and timers it is
// the counter or timer number (2 bytes each), or that number * 8 with the count in bytes when the
// transport size is 02 (byte). Return codes: FF done, 0A area or data block not
// held (or identification field not set), 05 address out of range, 06 transport size not
// supported, 07 data length does not match.
using System;
using System.Collections.Generic;
using System.IO;

namespace PlcStandIn
{
    /// <summary>The in-memory areas of the stand-in PLC; written bytes are kept and read back.</summary>
    internal sealed class PlcMemory
    {
        private const byte Done = 0xFF;
        private const byte NotHeld = 0x0A;
        private const byte OutOfRange = 0x05;
        private const byte TypeNotSupported = 0x06;
        private const byte LengthMismatch = 0x07;

        private const byte Bit = 0x01;
        private const byte Counter = 0x1C;
        private const byte Timer = 0x1D;

        private readonly object sync = new object();
        private readonly Dictionary<int, byte[]> areas = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, byte[]> dataBlocks = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, string> identification = new Dictionary<int, string>();

        public PlcMemory(IDictionary<int, int> dataBlockSizes)
        {
            this.areas[0x81] = new byte[1024];
            this.areas[0x82] = new byte[1024];
            this.areas[0x83] = new byte[1024];
            this.areas[Counter] = new byte[256 * 2];
            this.areas[Timer] = new byte[256 * 2];

            if (dataBlockSizes == null)
            {
                for (int number = 1; number <= 10; number++)
                {
                    this.dataBlocks[number] = new byte[1024];
                }
            }
            else
            {
                foreach (KeyValuePair<int, int> block in dataBlockSizes)
                {
                    this.dataBlocks[block.Key] = new byte[block.Value];
                }
            }
        }

        /// <summary>Answers one job message; null for anything that is not a job (the connection is then closed).</summary>
        public byte[] Handle(byte[] request)
        {
            if (request.Length < 10 || request[0] != 0x32 || request[1] != 0x01)
            {
                return null;
            }

            int parameterLength = (request[6] << 8) | request[7];
            int dataLength = (request[8] << 8) | request[9];
            var parameter = new byte[parameterLength];
            var data = new byte[dataLength];
            Array.Copy(request, 10, parameter, 0, parameterLength);
            Array.Copy(request, 10 + parameterLength, data, 0, dataLength);

            byte[] answerParameter;
            byte[] answerData;
            byte errorClass = 0;
            byte errorCode = 0;

            lock (this.sync)
            {
                switch (parameterLength > 0 ? parameter[0] : -1)
                {
                    case 0xF0:
                        answerParameter = SetUp(parameter);
                        answerData = new byte[0];
                        break;
                    case 0x04:
                        answerParameter = new byte[] { 0x04, parameter[1] };
                        answerData = this.Read(parameter);
                        break;
                    case 0x05:
                        answerParameter = new byte[] { 0x05, parameter[1] };
                        answerData = this.Write(parameter, data);
                        break;
                    case 0x20:
                        answerParameter = new byte[] { 0x20 };
                        answerData = this.BlockSize(parameter);
                        break;
                    case 0x21:
                        answerParameter = new byte[] { 0x21 };
                        answerData = this.BlockList(parameter);
                        break;
                    case 0x22:
                        answerParameter = new byte[] { 0x22 };
                        answerData = this.Identification(parameter);
                        break;
                    default:
                        // A function the stand-in does not serve.
                        answerParameter = new byte[0];
                        answerData = new byte[0];
                        errorClass = 0x84;
                        errorCode = 0x04;
                        break;
                }
            }

            var answer = new byte[12 + answerParameter.Length + answerData.Length];
            answer[0] = 0x32;
            answer[1] = 0x03;
            answer[4] = request[4];
            answer[5] = request[5];
            answer[6] = (byte)(answerParameter.Length >> 8);
            answer[7] = (byte)answerParameter.Length;
            answer[8] = (byte)(answerData.Length >> 8);
            answer[9] = (byte)answerData.Length;
            answer[10] = errorClass;
            answer[11] = errorCode;
            Array.Copy(answerParameter, 0, answer, 12, answerParameter.Length);
            Array.Copy(answerData, 0, answer, 12 + answerParameter.Length, answerData.Length);
            return answer;
        }

        /// <summary>Sets identification field 2 to 9 (see the top of this file); null clears it.</summary>
        public void SetIdentification(int field, string text)
        {
            lock (this.sync)
            {
                if (text == null)
                {
                    this.identification.Remove(field);
                }
                else
                {
                    this.identification[field] = text;
                }
            }
        }

        private byte[] BlockSize(byte[] parameter)
        {
            byte[] block;

            if (parameter.Length < 4 || parameter[1] != 0x84 || !this.dataBlocks.TryGetValue((parameter[2] << 8) | parameter[3], out block))
            {
                return new byte[] { NotHeld, 0, 0, 0 };
            }

            return Answer(new byte[] { (byte)(block.Length >> 8), (byte)block.Length });
        }

        private byte[] BlockList(byte[] parameter)
        {
            if (parameter.Length < 2 || parameter[1] != 0x84)
            {
                return new byte[] { NotHeld, 0, 0, 0 };
            }

            var numbers = new List<int>(this.dataBlocks.Keys);
            numbers.Sort();
            var bytes = new byte[numbers.Count * 2];

            for (int i = 0; i < numbers.Count; i++)
            {
                bytes[i * 2] = (byte)(numbers[i] >> 8);
                bytes[i * 2 + 1] = (byte)numbers[i];
            }

            return Answer(bytes);
        }

        private byte[] Identification(byte[] parameter)
        {
            string text;

            if (parameter.Length >= 2 && parameter[1] == 1)
            {
                return Answer(Clock(DateTime.Now));
            }

            if (parameter.Length < 2 || !this.identification.TryGetValue(parameter[1], out text))
            {
                return new byte[] { NotHeld, 0, 0, 0 };
            }

            return Answer(System.Text.Encoding.GetEncoding(28591).GetBytes(text));
        }

        /// <summary>Return code FF, transport size 09 (length in bytes), length and the bytes.</summary>
        private static byte[] Answer(byte[] bytes)
        {
            var answer = new byte[4 + bytes.Length];
            answer[0] = Done;
            answer[1] = 0x09;
            answer[2] = (byte)(bytes.Length >> 8);
            answer[3] = (byte)bytes.Length;
            Array.Copy(bytes, 0, answer, 4, bytes.Length);
            return answer;
        }

        /// <summary>The clock as a DATE_AND_TIME value (the top of this file).</summary>
        private static byte[] Clock(DateTime now)
        {
            Func<int, byte> bcd = value => (byte)(((value / 10) << 4) | (value % 10));
            int milliseconds = now.Millisecond;
            return new byte[]
            {
                bcd(now.Year % 100), bcd(now.Month), bcd(now.Day), bcd(now.Hour), bcd(now.Minute), bcd(now.Second),
                bcd(milliseconds / 10), (byte)(((milliseconds % 10) << 4) | ((int)now.DayOfWeek + 1)),
            };
        }

        /// <summary>Echoes the set-up, with the message size cut to 960 bytes at most.</summary>
        private static byte[] SetUp(byte[] parameter)
        {
            var answer = (byte[])parameter.Clone();
            int size = Math.Min((parameter[6] << 8) | parameter[7], 960);
            answer[6] = (byte)(size >> 8);
            answer[7] = (byte)size;
            return answer;
        }

        private byte[] Read(byte[] parameter)
        {
            var answer = new MemoryStream();
            int count = parameter[1];

            for (int i = 0; i < count; i++)
            {
                Item item = new Item(parameter, 2 + i * 12);
                byte code = this.Locate(item, out byte[] area, out int offset, out int length);

                if (code != Done)
                {
                    answer.Write(new byte[] { code, 0, 0, 0 }, 0, 4);
                    continue;
                }

                var bytes = new byte[length];

                if (item.TransportSize == Bit)
                {
                    for (int bit = 0; bit < length; bit++)
                    {
                        int address = item.Address + bit;
                        bytes[bit] = (byte)((area[address >> 3] >> (address & 7)) & 1);
                    }
                }
                else
                {
                    Array.Copy(area, offset, bytes, 0, length);
                }

                // Transport size of the data: 03 bits and 04 bytes (length in bits), 09 counters
                // and timers (length in bytes).
                byte size = item.TransportSize == Bit ? (byte)0x03 : item.IsCounterOrTimer ? (byte)0x09 : (byte)0x04;
                int lengthField = size == 0x04 ? length * 8 : length;
                answer.Write(new byte[] { Done, size, (byte)(lengthField >> 8), (byte)lengthField }, 0, 4);
                answer.Write(bytes, 0, bytes.Length);

                if (length % 2 == 1 && i < count - 1)
                {
                    answer.WriteByte(0);
                }
            }

            return answer.ToArray();
        }

        private byte[] Write(byte[] parameter, byte[] data)
        {
            int count = parameter[1];
            var answer = new byte[count];
            int position = 0;

            for (int i = 0; i < count; i++)
            {
                Item item = new Item(parameter, 2 + i * 12);
                byte size = data[position + 1];
                int lengthField = (data[position + 2] << 8) | data[position + 3];

                // Lengths of transport sizes 04 and 05 are given in bits, the others in bytes
                // (03, one byte a bit).
                int length = size == 0x04 || size == 0x05 ? lengthField / 8 : lengthField;
                int start = position + 4;
                position = start + length + (length % 2 == 1 && i < count - 1 ? 1 : 0);

                byte code = this.Locate(item, out byte[] area, out int offset, out int expected);

                if (code == Done && expected != length)
                {
                    code = LengthMismatch;
                }

                if (code == Done)
                {
                    if (item.TransportSize == Bit)
                    {
                        for (int bit = 0; bit < length; bit++)
                        {
                            int address = item.Address + bit;
                            int mask = 1 << (address & 7);
                            area[address >> 3] = (byte)(data[start + bit] != 0 ? area[address >> 3] | mask : area[address >> 3] & ~mask);
                        }
                    }
                    else
                    {
                        Array.Copy(data, start, area, offset, length);
                    }
                }

                answer[i] = code;
            }

            return answer;
        }

        /// <summary>
        /// Finds the area of an item, its first byte and its length in bytes (in bits for a bit
        /// item), or the return code that refuses it.
        /// </summary>
        private byte Locate(Item item, out byte[] area, out int offset, out int length)
        {
            offset = 0;
            length = 0;

            if (item.Area == 0x84)
            {
                this.dataBlocks.TryGetValue(item.DataBlock, out area);
            }
            else
            {
                this.areas.TryGetValue(item.Area, out area);
            }

            if (area == null)
            {
                return NotHeld;
            }

            int elementSize = ElementSize(item.TransportSize);

            if (item.IsCounterOrTimer)
            {
                // Counted in counters or timers (transport size 1C or 1D), or in bytes from the
                // bit address number * 8 (transport size 02), as the parts' sessions send them.
                bool bytes = item.TransportSize == 0x02;
                offset = (bytes ? item.Address >> 3 : item.Address) * 2;
                length = bytes ? item.Count : item.Count * 2;
            }
            else if (item.TransportSize == Bit)
            {
                offset = item.Address >> 3;
                length = item.Count;

                return (item.Address + item.Count + 7) >> 3 <= area.Length ? Done : OutOfRange;
            }
            else if (elementSize == 0)
            {
                return TypeNotSupported;
            }
            else
            {
                offset = item.Address >> 3;
                length = item.Count * elementSize;
            }

            return offset + length <= area.Length ? Done : OutOfRange;
        }

        /// <summary>Bytes an element of a transport size takes; 0 for one the stand-in does not know.</summary>
        private static int ElementSize(byte transportSize)
        {
            switch (transportSize)
            {
                case 0x02: // byte
                case 0x03: // char
                    return 1;
                case 0x04: // word
                case 0x05: // int
                case Counter:
                case Timer:
                    return 2;
                case 0x06: // double word
                case 0x07: // double int
                case 0x08: // real
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>One item of a read or write parameter (12 bytes).</summary>
        private struct Item
        {
            public readonly byte TransportSize;
            public readonly int Count;
            public readonly int DataBlock;
            public readonly byte Area;
            public readonly int Address;

            public Item(byte[] parameter, int offset)
            {
                this.TransportSize = parameter[offset + 3];
                this.Count = (parameter[offset + 4] << 8) | parameter[offset + 5];
                this.DataBlock = (parameter[offset + 6] << 8) | parameter[offset + 7];
                this.Area = parameter[offset + 8];
                this.Address = (parameter[offset + 9] << 16) | (parameter[offset + 10] << 8) | parameter[offset + 11];
            }

            public bool IsCounterOrTimer
            {
                get { return this.Area == Counter || this.Area == Timer; }
            }
        }
    }
}
