using System;
using System.Collections;
using System.Collections.Generic;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Base of an array value. The local buffer always has the length of the array type; the
    /// values given at construction are copied into it, as far as they fit.
    /// </summary>
    public abstract class PlcArray<T, TElement> : PlcValue<T[]>, IPlcArray, IEnumerable<T> where TElement : IPlcValue<T>
    {
        protected PlcArray(PlcArrayType type) : this(type, new T[0])
        {
        }

        protected PlcArray(PlcArrayType type, PlcName name) : this(type, name, new T[0])
        {
        }

        protected PlcArray(PlcArrayType type, T[] values) : base(type, CreateBuffer(type, values))
        {
        }

        protected PlcArray(PlcArrayType type, PlcName name, T[] values) : base(type, name, CreateBuffer(type, values))
        {
        }

        public int Length
        {
            get { return this.Value.Length; }
        }

        public T this[int index]
        {
            get { return this.Value[index]; }
            set { this.Value[index] = value; }
        }

        object IPlcArray.this[int index]
        {
            get { return this[index]; }
        }

        public TElement GetElement(int index)
        {
            ArgumentGuard.ValidateInRange<int>(index, nameof(index), 0, this.Length - 1);
            return this.GetElementCore(index);
        }

        IPlcValue IPlcArray.GetElement(int index)
        {
            return this.GetElement(index);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>) this.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        protected abstract TElement GetElementCore(int index);

        private static T[] CreateBuffer(PlcArrayType type, T[] values)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            ArgumentGuard.ValidateNotNull(values, nameof(values), false);
            var buffer = new T[type.Length];
            Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
            return buffer;
        }
    }
}
