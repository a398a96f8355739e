/*
 * A list of T0 that is itself one PLC value holding a T0 array. The indexer yields plain elements,
 * and GetElement yields the matching V value object.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace PlcAccess
{
    internal interface IElementList<T0, V> : IPlcValue<T0[]>, IPlcValue, IChangeNotifier, IHasPlcType, IDescribable, IRelocatable<IPlcValue>, IRelocatable, ISupportInitialize, IPlcIndexable, IEnumerable, IEnumerable<T0> where V : IPlcValue<T0>
    {
        T0 this[int index] { get; }

        V GetElement(int index);
    }
}
