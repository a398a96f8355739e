/*
 * Base for packets that carry a payload and a trailer as byte arrays, each of which can also be
 * read and written as text through one shared encoding. That encoding is chosen by resource name
 * in the static constructor. Derived classes supply the address family and raise the changed event
 * through RaiseChanged; the setters here never raise it. Handlers are added and removed with a
 * lock-free compare-and-swap loop.
 */
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace PlcAccess
{
    internal abstract class PacketBase
    {
        private byte[] payload;
        private byte[] trailer;
        private EventHandler changed;

        public abstract AddressFamily AddressFamily { get; }

        /// <summary>
        /// Set once per type. If the named encoding is not available, Encoding.GetEncoding throws
        /// and the type initializer fails.
        /// </summary>
        public static readonly Encoding TextEncoding;

        protected PacketBase() { }

        static PacketBase()
        {
            TextEncoding = Encoding.GetEncoding(StringResources.GetString(-1445223140));
        }

        /// <summary>
        /// Retries until the combined delegate is installed over an unchanged snapshot of the
        /// field.
        /// </summary>
        internal void AddChanged(EventHandler handler)
        {
            var eventHandler = changed;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                var eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, handler);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref changed, eventHandler3, eventHandler2);
            } while ((object)eventHandler != eventHandler2);
        }

        internal void RemoveChanged(EventHandler handler)
        {
            var eventHandler = changed;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                var eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, handler);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref changed, eventHandler3, eventHandler2);
            } while ((object)eventHandler != eventHandler2);
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that modifies it changes the packet's
        /// payload.
        /// </summary>
        public byte[] GetPayload() { return payload; }
        public void SetPayload(byte[] value) { payload = value; }

        /// <summary>
        /// Null payload gives null text, and null text clears the payload, so null round-trips in
        /// both directions.
        /// </summary>
        public string GetPayloadText()
        {
            if (payload == null)
                return null;
            return TextEncoding.GetString(payload);
        }

        public void SetPayloadText(string value)
        {
            if (value == null)
                payload = null;
            else
                payload = TextEncoding.GetBytes(value);
        }

        public byte[] GetTrailer() { return trailer; }
        public void SetTrailer(byte[] value) { trailer = value; }

        /// <summary>
        /// Decodes with the same shared encoding as the payload, under the same null rules.
        /// </summary>
        public string GetTrailerText()
        {
            if (trailer == null)
                return null;
            return TextEncoding.GetString(trailer);
        }

        public void SetTrailerText(string value)
        {
            if (value == null)
                trailer = null;
            else
                trailer = TextEncoding.GetBytes(value);
        }

        protected void OnChanged(EventArgs e)
        {
            changed?.Invoke(this, e);
        }

        /// <summary>
        /// Convenience for derived classes; it raises changed with EventArgs.Empty.
        /// </summary>
        protected void RaiseChanged()
        {
            OnChanged(EventArgs.Empty);
        }
    }
}
