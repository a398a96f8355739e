// Stand-in for the PLC (an S7 device reached by ISO-on-TCP on 127.0.0.1): a device, not rebuilt.
// The transport: RFC 1006 frames (03 00, big-endian total length) carrying COTP units, as the
// parts' own ISO-on-TCP classes build and parse them (001 Rfc1006Connection2 / Rfc1006Transport /
// IsoTpduHeader / FrameHeader, 002 FrameStream / FramedStream / FrameHeader / FrameCodec):
// a connection request (CR, 0xE0) answered by a connection confirm (CC, 0xD0), then data units
// (DT, 02 F0 80|00) whose payloads form one message up to the unit with the end flag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PlcStandIn
{
    /// <summary>
    /// The PLC stand-in: a TCP server on 127.0.0.1 serving an in-memory store of the PLC's areas.
    /// </summary>
    public sealed class PlcServer : IDisposable
    {
        /// <summary>The TPDU size exponent the stand-in accepts at most: 2^10 = 1024 bytes.</summary>
        private const int MaxTpduSizeExponent = 10;

        private readonly PlcMemory memory;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;
        private Thread acceptThread;

        /// <summary>Holds data blocks DB1 to DB10 of 1024 bytes each.</summary>
        public PlcServer()
            : this(null)
        {
        }

        /// <summary>Holds the given data blocks (number to size in bytes), or DB1 to DB10 of 1024 bytes when null.</summary>
        public PlcServer(IDictionary<int, int> dataBlocks)
        {
            this.memory = new PlcMemory(dataBlocks);
        }

        /// <summary>The port the stand-in listens on, once started.</summary>
        public int Port { get; private set; }

        /// <summary>
        /// Sets an identification text the stand-in reports (field 2 copyright, 3 name, 4 module
        /// name, 5 module serial, 6 module type, 7 memory card serial, 8 location, 9 plant id);
        /// null clears it. Field 1 is the stand-in's clock.
        /// </summary>
        public void SetIdentification(int field, string text)
        {
            this.memory.SetIdentification(field, text);
        }

        /// <summary>Starts listening on 127.0.0.1 at the port; 0 takes a free one.</summary>
        public void Start(int port)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            this.acceptThread = new Thread(this.AcceptLoop) { IsBackground = true, Name = "PlcStandIn" };
            this.acceptThread.Start();
        }

        /// <summary>Stops listening and closes every open connection.</summary>
        public void Stop()
        {
            if (this.listener == null)
            {
                return;
            }

            this.listener.Stop();
            this.listener = null;

            lock (this.clients)
            {
                foreach (TcpClient client in this.clients)
                {
                    client.Close();
                }

                this.clients.Clear();
            }

            this.acceptThread.Join();
        }

        public void Dispose()
        {
            this.Stop();
        }

        private void AcceptLoop()
        {
            TcpListener current = this.listener;

            while (true)
            {
                TcpClient client;

                try
                {
                    client = current.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                lock (this.clients)
                {
                    this.clients.Add(client);
                }

                new Thread(() => this.Serve(client)) { IsBackground = true, Name = "PlcStandIn connection" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                int tpduSize;

                if (!Confirm(stream, out tpduSize))
                {
                    return;
                }

                byte[] request;

                while ((request = ReadMessage(stream)) != null)
                {
                    byte[] response = this.memory.Handle(request);

                    if (response == null)
                    {
                        return;
                    }

                    WriteMessage(stream, response, tpduSize);
                }
            }
            catch (Exception exception)
            {
                // A closed stream ends the connection quietly; a message the stand-in cannot
                // take ends it too, and says why.
                if (!(exception is IOException || exception is SocketException || exception is ObjectDisposedException))
                {
                    Console.Error.WriteLine("PLC stand-in: connection closed: " + exception.Message);
                }
            }
            finally
            {
                lock (this.clients)
                {
                    this.clients.Remove(client);
                }

                client.Close();
            }
        }

        /// <summary>
        /// Reads the CR and answers it with a CC: destination reference = the CR's source reference
        /// (the parts check the echo), class 0, the TPDU size parameter 0xC0 (the parts refuse a CC
        /// without it, since they then assume 65531, more than their 8192 buffer) and the 0xC1 and
        /// 0xC2 selectors sent back as they came (the parts accept no other parameter codes).
        /// </summary>
        private static bool Confirm(Stream stream, out int tpduSize)
        {
            tpduSize = 0;
            byte[] cr = ReadFrame(stream);

            // CR: LI, E0, destination reference (2), source reference (2), class, parameters.
            if (cr == null || cr.Length < 7 || cr[1] != 0xE0)
            {
                return false;
            }

            int exponent = MaxTpduSizeExponent;
            byte[] calling = null;
            byte[] called = null;

            for (int offset = 7; offset + 2 <= cr.Length;)
            {
                int code = cr[offset];
                int length = cr[offset + 1];
                byte[] value = new byte[length];
                Array.Copy(cr, offset + 2, value, 0, length);
                offset += 2 + length;

                if (code == 0xC0)
                {
                    exponent = Math.Min(exponent, value[0]);
                }
                else if (code == 0xC1)
                {
                    calling = value;
                }
                else if (code == 0xC2)
                {
                    called = value;
                }
            }

            tpduSize = 1 << exponent;

            var cc = new List<byte> { 0, 0xD0, cr[4], cr[5], 0x00, 0x01, 0x00, 0xC0, 1, (byte)exponent };

            if (calling != null)
            {
                cc.Add(0xC1);
                cc.Add((byte)calling.Length);
                cc.AddRange(calling);
            }

            if (called != null)
            {
                cc.Add(0xC2);
                cc.Add((byte)called.Length);
                cc.AddRange(called);
            }

            // The length indicator counts the bytes after itself.
            cc[0] = (byte)(cc.Count - 1);
            WriteFrame(stream, cc.ToArray(), 0, cc.Count);
            return true;
        }

        /// <summary>
        /// Joins the payloads of DT units up to the one with the end flag (0x80 in byte 2). Returns
        /// null when the peer closes the stream or sends a disconnect request (0x80) or any other unit.
        /// </summary>
        private static byte[] ReadMessage(Stream stream)
        {
            var message = new MemoryStream();

            while (true)
            {
                byte[] tpdu = ReadFrame(stream);

                if (tpdu == null || tpdu.Length < 3 || tpdu[1] != 0xF0)
                {
                    return null;
                }

                message.Write(tpdu, 3, tpdu.Length - 3);

                if ((tpdu[2] & 0x80) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        /// <summary>
        /// Cuts the message into DT units of at most tpduSize - 3 payload bytes, as the parts do;
        /// only the last unit carries the end flag.
        /// </summary>
        private static void WriteMessage(Stream stream, byte[] message, int tpduSize)
        {
            int chunk = tpduSize - 3;
            int offset = 0;

            do
            {
                int count = Math.Min(chunk, message.Length - offset);
                bool last = offset + count == message.Length;
                var tpdu = new byte[3 + count];
                tpdu[0] = 2;
                tpdu[1] = 0xF0;
                tpdu[2] = last ? (byte)0x80 : (byte)0x00;
                Array.Copy(message, offset, tpdu, 3, count);
                WriteFrame(stream, tpdu, 0, tpdu.Length);
                offset += count;
            }
            while (offset < message.Length);
        }

        /// <summary>Reads one RFC 1006 frame and returns its COTP unit, or null at the end of the stream.</summary>
        private static byte[] ReadFrame(Stream stream)
        {
            var header = new byte[4];

            if (!ReadFully(stream, header) || header[0] != 3)
            {
                return null;
            }

            var tpdu = new byte[((header[2] << 8) | header[3]) - 4];
            return ReadFully(stream, tpdu) ? tpdu : null;
        }

        private static void WriteFrame(Stream stream, byte[] tpdu, int offset, int count)
        {
            var frame = new byte[4 + count];
            frame[0] = 3;
            frame[1] = 0;
            frame[2] = (byte)((4 + count) >> 8);
            frame[3] = (byte)(4 + count);
            Array.Copy(tpdu, offset, frame, 4, count);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;

            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);

                if (count <= 0)
                {
                    return false;
                }

                read += count;
            }

            return true;
        }
    }
}
