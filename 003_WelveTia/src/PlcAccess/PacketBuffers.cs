using System;

namespace PlcAccess
{
    internal sealed class PacketBuffers
    {
        private int sessionId;

        private ReadOnlyMemory<byte>? requestBuffer;

        private ReadOnlyMemory<byte>? responseBuffer;

        public PacketBuffers()
        {
            sessionId = 1;
        }

        public ReadOnlyMemory<byte>? GetRequestBuffer()
        {
            return requestBuffer;
        }

        public void SetRequestBuffer(ReadOnlyMemory<byte>? value)
        {
            requestBuffer = value;
        }

        public ReadOnlyMemory<byte>? GetResponseBuffer()
        {
            return responseBuffer;
        }

        public void SetResponseBuffer(ReadOnlyMemory<byte>? value)
        {
            responseBuffer = value;
        }

        public int GetSessionId()
        {
            return sessionId;
        }

        public void SetSessionId(int value)
        {
            Guard2.EnsureInRange(value, StringResources.GetString(-1445218812), 0, 65535);
            sessionId = value;
        }
    }
}
