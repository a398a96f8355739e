/*
 * A mutable list of NativeDevice items with plain Collection<T> behaviour.
 */
using System.Collections.ObjectModel;

internal sealed class ItemCollection2 : Collection<NativeDevice>
{
    public ItemCollection2()
    {
    }
}
